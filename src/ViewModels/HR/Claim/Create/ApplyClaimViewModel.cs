/*
 * Drives the claim application form: it checks and sends the claims entered in a list of accordion
 * views, as a draft or as a submission, and deletes an existing draft. Each accordion view's vm
 * holds one claim, and checking, request building and change detection all walk accordionViews in
 * list order. A non-empty application id from the constructor sends submissions to the update call
 * and enables delete; without one, new claims are applied. Outcomes go back through the
 * SubmitActions callback as Loading, Success or Error, and MessagingCenter messages tell other
 * subscribers about changes. SubmitActions must be assigned before OnLoadItems or any command
 * runs, because it is called without a null check.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Utilities;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Claim;
using DaltaLio.Repository.HR;
using DaltaLio.ViewModels.Common;
using Xamarin.Forms;
using DaltaLio.RestApiClient;
using Stormlion.ImageCropper;
using DaltaLio.Models.HR.EmpProjectTimesheet;
using DaltaLio.Views.HR.Claim.Create;

namespace DaltaLio.ViewModels.HR.Claim.Create
{
    public class ApplyClaimViewModel : BaseViewModel
    {
        #region Commands
        /// <summary>
        /// Each read of these properties builds a new Command that wraps one of the private
        /// handlers below.
        /// </summary>
        public ICommand DeleteDraftCommand => new Command(OnDeleteDraftClaim);
        public ICommand SaveDraftCommand => new Command(OnSaveDraft);
        public ICommand SubmitClaimCommand => new Command(OnSubmitClaim);
        #endregion

        #region Variables
        private readonly ClaimRepository _claimRepository;
        public readonly AttendanceRepository _attendanceRepository;
        /// <summary>
        /// Set only by the constructor; a non-empty value selects the update path in
        /// ProcessApplyClaim and is required by OnDeleteDraftClaim.
        /// </summary>
        private string _claimApplicationId;
        /// <summary>
        /// Copied into every single-claim request; it is 0 when the constructor gets no batch id.
        /// </summary>
        private int _claimBatchId;
        /// <summary>
        /// Filled from outside this class; an empty list makes the update path throw on
        /// ClaimDetails[0], which the catch reports as an Error.
        /// </summary>
        public List<ApplyClaimAccordionView> accordionViews;
        public Action<ResourceClient<dynamic>> SubmitActions;
        private ObservableCollection<ClaimModel> _claims;
        private bool _isDraft;
        private int _selectedExpandedSection;

        public ObservableCollection<ClaimModel> Claims
        {
            get => _claims;
            set => SetProperty(ref _claims, value);
        }

        public bool IsDraft
        {
            get => _isDraft;
            set => SetProperty(ref _isDraft, value);
        }

        public int SelectedExpandedSection
        {
            get => _selectedExpandedSection;
            set => SetProperty(ref _selectedExpandedSection, value);
        }

        /// <summary>
        /// OnLoadItems assigns new collections to these fields instead of adding to them, so a
        /// reader holding an earlier reference keeps the empty list and should read them after the
        /// "SendApplyAccordion" success.
        /// </summary>
        public ObservableCollection<ClaimSummaryCategoryModel> ClaimCategoryItems = new ObservableCollection<ClaimSummaryCategoryModel>();
        public ObservableCollection<ClinicModel> ClinicItems = new ObservableCollection<ClinicModel>();
        public ObservableCollection<IllnessModel> IllnessItems = new ObservableCollection<IllnessModel>();
        public ObservableCollection<ClaimReason> ReasonItems = new ObservableCollection<ClaimReason>();
        public ObservableCollection<UserDefineGroupApprover> GroupApprovers = new ObservableCollection<UserDefineGroupApprover>();
        public ObservableCollection<TimeSheetProjectTypeModel> Projects = new ObservableCollection<TimeSheetProjectTypeModel>();
        #endregion

        #region ViewModel Constructor
        public ApplyClaimViewModel(string claimApplicationId = null, string claimType = "", int batchId = 0)
        {
            _claimApplicationId = claimApplicationId;
            // Example: null gives false, "" gives false, and "42" gives true.
            IsDraft = claimApplicationId != null && claimApplicationId.Length > 0 ? true : false;
            accordionViews = new List<ApplyClaimAccordionView>();
            _claimRepository = new ClaimRepository();
            _attendanceRepository = new AttendanceRepository();
            _claimBatchId = batchId;
        }
        #endregion

        #region LoadItems
        private void OnSaveDraft() => ProcessApplyClaim(true);
        private void OnSubmitClaim() => ProcessApplyClaim(false);

        /// <summary>
        /// Loads the lookups one after another, each only when its response is non-null; an
        /// exception stops the remaining loads and is swallowed, and the finally block still
        /// reports Success, so a failed load looks the same to the receiver.
        /// </summary>
        public async void OnLoadItems()
        {
            try
            {
                var claimSummaryList = await _claimRepository.GetClaimSummaryList();
                if (claimSummaryList != null)
                {
                    // Keeps one entry per CategoryName, the first one seen, in order of first
                    // appearance: items with categories A, A, B yield the first A and B.
                    ClaimCategoryItems = new ObservableCollection<ClaimSummaryCategoryModel>(
                        claimSummaryList.Data.GroupBy(x => x.CategoryName)
                        .Select(x => x.First())
                        .ToList()
                    );
                }

                var clinicListResponse = await _claimRepository.GetClinicList();
                if (clinicListResponse != null)
                {
                    // Distinct uses ClinicModel's own equality, which is reference equality unless
                    // the model overrides it; the same holds for IllnessModel below.
                    ClinicItems = new ObservableCollection<ClinicModel>(clinicListResponse.Data.Distinct());
                }

                var illnessListResponse = await _claimRepository.GetIllnessList();
                if (illnessListResponse != null)
                {
                    IllnessItems = new ObservableCollection<IllnessModel>(illnessListResponse.Data.Distinct());
                }

                var reasonListResponse = await _claimRepository.GetClaimReasonList();
                if (reasonListResponse != null)
                {
                    ReasonItems = new ObservableCollection<ClaimReason>(reasonListResponse.Data.Results);
                }

                var projectListResponse = await _attendanceRepository.GetProjectList();
                if (projectListResponse != null)
                {
                    Projects = new ObservableCollection<TimeSheetProjectTypeModel>(projectListResponse.Data);
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // "SendApplyAccordion" acts as a ready signal with a null payload rather than as a
                // user message.
                SubmitActions(ResourceClient<dynamic>.Success(null, "SendApplyAccordion"));
            }

        }
        #endregion

        #region MethodCalls
        /// <summary>
        /// Steps run in a fixed order: checking, which reports its own error, then building the
        /// request, then the busy guard, then Loading. IsBusy is cleared after the try/catch, so
        /// both a reply and a caught exception release it.
        /// </summary>
        private async void ProcessApplyClaim(bool isDraft)
        {
            if (!RequiredFieldsNotEmpty(isDraft))
                return;

            ClaimApplicationRequestDto requestDto = GetRequestDto(isDraft);

            if (IsBusy == true)
                return;
            IsBusy = true;

            SubmitActions(ResourceClient<dynamic>.Loading());
            try
            {
                // Only a non-empty id takes the update path here, as in the delete path and
                // IsDraft, which also treat "" as no id.
                if (!string.IsNullOrEmpty(_claimApplicationId))
                {
                    var response = await _claimRepository.SubmitClaimApplication(_claimApplicationId, requestDto: requestDto);

                    if (response.Success == true)
                    {
                        //update
                        response.Data.TempAmount = requestDto.ClaimDetails[0].TempAmount;
                        // MessagingCenter matches subscribers by sender type, so this message
                        // reaches those subscribed on BaseViewModel, while the next one, sent as
                        // ApplyClaimViewModel with the updated model, reaches a different set.
                        MessagingCenter.Send(this as BaseViewModel, "SubmitClaimDetailChanges");

                        MessagingCenter.Send(this, "UpdateClaimDetailChanges", response.Data);
                    }

                    // Success is reported whether or not response.Success is true; the server
                    // message comes along for display.
                    SubmitActions(ResourceClient<dynamic>.Success(response.Data, response.Message));


                }
                // Save Draft and Submit Claim
                else
                {
                    var response = await _claimRepository.ApplyClaim(requestDto: requestDto);
                    // One created claim gets the entered ClaimName and a "CreateClaimChanges"
                    // message with no payload; several send the whole list with
                    // "CreateMultipleClaimChanges"; an empty list sends no message and reports
                    // Success with a null claim.
                    List<ClaimModel> claims = response.Data;
                    //send new claim to cliam list to add new claim
                    if (claims.Count == 1)
                    {
                        claims[0].ClaimName = requestDto.ClaimDetails[0].ClaimName;
                        MessagingCenter.Send(this as BaseViewModel, "CreateClaimChanges");
                    }
                    else if(claims.Count > 1) 
                    {
                        MessagingCenter.Send(this as BaseViewModel, "CreateMultipleClaimChanges", response.Data);
                    }

                    ClaimModel claim = claims.Count > 0 ? claims[0] : null;
                    SubmitActions(ResourceClient<dynamic>.Success(claim, response.Message));
                }
            }
            catch (Exception e)
            {
                SubmitActions(ResourceClient<dynamic>.Error(e.Message));
            }

            IsBusy = false;
        }

        /// <summary>
        /// Returns at once without an id, then asks for confirmation before the busy check, so a
        /// second tap during a delete can still open the dialog; Loading is reported before IsBusy
        /// is set.
        /// </summary>
        public async void OnDeleteDraftClaim()
        {
            if (_claimApplicationId == null || _claimApplicationId == "")
                return;

            bool response = await Application.Current.MainPage.DisplayAlert(StringConstants.DELETE_DRAFT_POPUP_TITLE, StringConstants.DELETE_APPLICATION_CONFIRMATION, "OK", "Cancel");

            if (response == false)
                return;

            if (IsBusy == true)
                return;

            SubmitActions(ResourceClient<dynamic>.Loading());
            IsBusy = true;

            try
            {
                var deleteResponse = await _claimRepository.DeleteClaimApplication(_claimApplicationId);

                if (deleteResponse.Success == true)
                    MessagingCenter.Send(this, "DeleteClaimDetailChanges", deleteResponse.Data);

                // The string "delete" is the Success payload here, not a claim model.
                SubmitActions(ResourceClient<dynamic>.Success("delete", deleteResponse.Message));
            }
            catch (Exception e)
            {
                SubmitActions(ResourceClient<dynamic>.Error(e.Message));
            }

            IsBusy = false;
        }
        /// <summary>
        /// Builds one request item per accordion view, in list order, and splits TempAmount by
        /// DisburseType: with TempAmount 150 and "Normal" the item gets Amount 150 and BudgetAmount
        /// 0, and any other value, compared exactly, gives Amount 0 and BudgetAmount 150.
        /// </summary>
        private ClaimApplicationRequestDto GetRequestDto(bool isDraft)
        {
            List<SingleClaimApplicationRequestDto> singleClaimList = new List<SingleClaimApplicationRequestDto>();

            foreach (ApplyClaimAccordionView accordionView in accordionViews)
            {
                var claimSingle = new SingleClaimApplicationRequestDto(accordionView.vm.ClaimModelObj, isDraft, 
                                                                    accordionView.vm.SelectedClaimType, _claimBatchId);

                claimSingle.Approvers = accordionView.vm.GetSelectedUserApprovers();
                claimSingle.Amount = accordionView.vm.DisburseType == "Normal" ? claimSingle.TempAmount : 0;
                claimSingle.BudgetAmount = accordionView.vm.DisburseType != "Normal" ? claimSingle.TempAmount : 0;

                singleClaimList.Add(claimSingle);
            }

            ClaimApplicationRequestDto requestDto = new ClaimApplicationRequestDto
            {
                ClaimDetails = singleClaimList,
                IsDraft = isDraft
            };

            return requestDto;
        }
        /// <summary>
        /// Checks each accordion in list order and stops at the first failed rule, reporting a
        /// single Error; drafts skip only the zero-amount and verifier checks.
        /// </summary>
        private bool RequiredFieldsNotEmpty(bool isDraft)
        {
            foreach (ApplyClaimAccordionView accordionView in accordionViews)
            {
                var claimModelObj = accordionView.vm.ClaimModelObj;
                var selectedClaimType = accordionView.vm.SelectedClaimType;
                List<UserApproverDto> approvers = accordionView.vm.GetSelectedUserApprovers();

                if (claimModelObj.ClaimCategory == null || claimModelObj.ClaimCategory == "")
                {
                    SubmitActions(ResourceClient<dynamic>.Error("Please select a Claim Category."));
                    return false;
                }
                if (selectedClaimType == null)
                {
                    SubmitActions(ResourceClient<dynamic>.Error("Please select a Claim Type."));
                    return false;
                }

                // Needs AttachmentList to be non-null whenever the claim type makes an attachment
                // mandatory.
                if (selectedClaimType.AttachIsMandatory && claimModelObj.AttachmentList.Count == 0)
                {
                    SubmitActions(ResourceClient<dynamic>.Error("Please add an attachment"));
                    return false;
                }

                // Checks the TempAmount that is sent. An amount equal to the maximum
                // passes.
                if (selectedClaimType.UseMaximumAmountPerSubmission && claimModelObj.TempAmount > selectedClaimType.MaximumAmountPerSubmission)
                {
                    SubmitActions(ResourceClient<dynamic>.Error("Amount should not exceed " + selectedClaimType.MaximumAmountPerSubmission));
                    return false;
                }

                //check require fields per claim type
                if ((selectedClaimType.ReasonIsMandatory && claimModelObj.ClaimReason == "") ||
                    (selectedClaimType.AdditionalCommentsIsMandatory && claimModelObj.ReasonsOrComments == "") ||
                    (selectedClaimType.isPredifinedBenefitRequired && claimModelObj.PredefinedBenefitItem == "") ||
                    (selectedClaimType.isProjectCodeRequired && claimModelObj.ProjectCode == "") ||
                    (selectedClaimType.isLocationFromRequired && claimModelObj.LocationFrom == "") ||
                    (selectedClaimType.isLocationToRequired && claimModelObj.LocationTo == "") ||
                    (selectedClaimType.IsReceiptNumberRequired && claimModelObj.ReceiptNumber == ""))
                {
                    SubmitActions(ResourceClient<dynamic>.Error("Please fill up required fields."));
                    return false;
                }

                if (!isDraft)
                {
                    // Only exactly zero is rejected here; TempAmount is not checked for being
                    // below zero.
                    if (claimModelObj.TempAmount == 0)
                    {
                        SubmitActions(ResourceClient<dynamic>.Error("Please input a valid Amount."));
                        return false;
                    }
                    // The selected-approver list only decides whether this check runs; the check
                    // then scans claimModelObj.Approvers for any entry whose EmployeeCode is null
                    // or "".
                    if (approvers != null)
                    {
                        if (claimModelObj.Approvers.Where(x => x.EmployeeCode == "" || x.EmployeeCode == null).ToList().Count > 0)
                        {
                            SubmitActions(ResourceClient<dynamic>.Error("Please input all Verifier(s)."));
                            return false;
                        }
                    }
                }

            }

            return true;
        }

        /// <summary>
        /// True as soon as any accordion vm reports hasChanges; an empty list gives false.
        /// </summary>
        public bool CheckIfHasChanges()
        {
            foreach (ApplyClaimAccordionView accordionView in accordionViews)
            {
                if (accordionView.vm.hasChanges)
                    return true;
            }
            return false;
        }

        #endregion
    }
}
