/*
 * Drives a claim-application form in which the user picks a category, then a claim type, then an
 * optional predefined benefit, and the picks are copied field by field into one ClaimModel held in
 * ClaimModelObj. Picking a category rebuilds the list of claim types and clears the dependent
 * choices. Picking a claim type filters the reasons and starts two server fetches, one for
 * approvers and one for benefits, which run without being awaited. When the route carries an
 * application id, OnLoadItems fetches the saved claim and setInitialData replays its values
 * through the same setters, so the dependent lists fill in the right order. Mileage and benefit
 * units are turned into amounts from the selected claim type's rate or the selected benefit's
 * price.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MvvmHelpers;
using DaltaLio.Repository;
using DaltaLio.Repository.HR;
using DaltaLio.RestApiClient;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Leave;
using DaltaLio.Services;
using System.Web;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.HR.Claim;
using DaltaLio.Models.HR.EmpProjectTimesheet;
using DaltaLio.Models.Common;
using Newtonsoft.Json;
using DaltaLio.Helpers;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.ViewModels.HR.Claim.Create
{
    public class ApplyClaimAccordionViewModel : FileViewModel

    {
        /// <summary>
        /// Created once in the constructor and used for the details, benefit and approver requests.
        /// </summary>
        public readonly ClaimRepository claimRepository;
        /// <summary>
        /// Set to true by every selection setter and by each ClaimModelObj assignment. This
        /// includes the assignments made in the constructor and while a draft is loaded.
        /// </summary>
        public bool hasChanges = false;

        /// <summary>
        /// Id from the route. OnLoadItems fetches a saved claim only when this is non-empty.
        /// </summary>
        private string _claimApplicationId = "";
        /// <summary>
        /// Claim type from the route. setInitialData falls back to it when the draft's own claim
        /// type has no match in ClaimTypeItems.
        /// </summary>
        private string _tempClaimType = "";
        /// <summary>
        /// Benefit code carried from setInitialData into GetBenefitByClaimType. It is non-empty
        /// only while a draft's claim type is being selected.
        /// </summary>
        private string _pendingBenefitCode = "";
        /// <summary>
        /// Callbacks for the hosting view. GetDataActions reports loading and completion of the
        /// approver fetch, and OnItemSourceChange signals that ClaimTypeItems was rebuilt.
        /// </summary>
        public Action<ResourceClient<object>> SubmitActions;
        public Action<ResourceClient<object>> GetDataActions;
        public Action<ResourceClient<object>> OnItemSourceChange;

        public System.Windows.Input.ICommand LoadItemsCommand { get; }

        private bool _isMultiple;
        public bool IsMultiple
        {
            get => _isMultiple;
            set
            {
                SetProperty(ref _isMultiple, value);
            }
        }

        private bool _isMedical;
        public bool IsMedical
        {
            get => _isMedical;
            set
            {
                SetProperty(ref _isMedical, value);
            }
        }

        private bool _isMileage;
        public bool IsMileage
        {
            get => _isMileage;
            set
            {
                SetProperty(ref _isMileage, value);
            }
        }

        /// <summary>
        /// Each value is copied into ClaimModelObj.Mileage. It also sets TempAmount when the
        /// selected type uses a non-zero unit rate, so 12 with UOMRate 0.6 gives 7.2.
        /// </summary>
        private int _mileage;
        public int Mileage
        {
            get => _mileage;
            set
            {
                // ClaimModelObj is read here without a null check, so it must already exist. The
                // constructor creates it first.
                SetProperty(ref _mileage, value);
                var dto = ClaimModelObj;
                dto.Mileage = value;
                if (SelectedClaimType != null && SelectedClaimType.IsUseUOMRate && SelectedClaimType.UOMRate != 0)
                {
                    ClaimModelObj.TempAmount = (value * SelectedClaimType.UOMRate);
                }
            }
        }

        /// <summary>
        /// Units of the selected benefit. When the claim type uses predefined benefits, Amount
        /// becomes units times the benefit price, so 3 units of a 50 benefit gives 150.
        /// </summary>
        private decimal _predefinedBenefitUnit;
        public decimal PredefinedBenefitUnit
        {
            get => _predefinedBenefitUnit;
            set
            {
                SetProperty(ref _predefinedBenefitUnit, value);
                ClaimModelObj.PredefinedBenefitItemUnit = value;
                if (ClaimModelObj != null && SelectedClaimType != null && SelectedClaimType.ESSPredefinedBenefits && SelectedBenefit != null)
                {
                    ClaimModelObj.Amount = (value * (SelectedBenefit != null ? SelectedBenefit.Amount : 0));
                }
            }
        }

        private bool _isExpanded;
        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                SetProperty(ref _isExpanded, value);
            }
        }

        private ApprovalDetailsModel _approvalDetailsModel;
        public ApprovalDetailsModel ApprovalDetailsModel
        {
            get => _approvalDetailsModel;
            set
            {
                SetProperty(ref _approvalDetailsModel, value);
            }
        }

        private ObservableCollection<ApplyTextfield> _formFields;
        public ObservableCollection<ApplyTextfield> FormFields
        {
            get => _formFields;
            set
            {
                SetProperty(ref _formFields, value);
            }
        }

        /// <summary>
        /// Choosing a category rebuilds ClaimTypeItems from that category, then resets the claim
        /// type, approvers and benefits.
        /// </summary>
        private ClaimSummaryCategoryModel _selectedClaimCategory;
        public ClaimSummaryCategoryModel SelectedClaimCategory
        {
            get => _selectedClaimCategory;
            set
            {
                SetProperty(ref _selectedClaimCategory, value);
                hasChanges = true;
                ClaimModelObj.ClaimCategory = _selectedClaimCategory?.CategoryName ?? "";
                // The match is by reference against ClaimCategoryItems. A value that is not in
                // that collection, null included, leaves ClaimTypeItems unchanged.
                var reason = ClaimCategoryItems.Where(p => p == value).FirstOrDefault();
                if (reason != null)
                {
                    // Types with HideESS set are dropped. Types with the same ClaimName are
                    // collapsed into the first one in list order, so each name appears once.
                    ClaimTypeItems = new ObservableCollection<ClaimSummaryTypeModel>((from x in reason.ClaimTypeList.Where(x => !x.HideESS)
                                                                                   group x by x.ClaimName
                              into g
                                                                                   select g.First()).ToList());
                }
                // Invoked without a null check, so the view must assign OnItemSourceChange before
                // any category is set, including during draft loading.
                OnItemSourceChange.Invoke(ResourceClient<object>.Success(null));
                OnPropertyChanged(nameof(SelectedClaimCategory));
                // Resetting to null re-runs the claim-type setter, which blanks ClaimType and
                // ClaimName on the model. Both fetch methods return at once when the type is null,
                // so the two Clear calls below are what empty the old approvers and benefits.
                SelectedClaimType = null;

                GroupApprovers.Clear();
                BenefitItems.Clear();
            }
        }

        private ClaimSummaryTypeModel _selectedClaimType;
        public ClaimSummaryTypeModel SelectedClaimType
        {
            get => _selectedClaimType;
            set
            {
                SetProperty(ref _selectedClaimType, value);
                hasChanges = true;
                // Reasons are filtered from the full list by the type's Code. With a null
                // selection, only reasons whose ClaimTypeCode is null remain.
                ReasonItems = new ObservableCollection<ClaimReason>(
                    AllReasonItems.Where(x => x.ClaimTypeCode == _selectedClaimType?.Code).ToList());
                ClaimModelObj.ClaimType = _selectedClaimType?.ClaimType ?? "";
                ClaimModelObj.ClaimName = _selectedClaimType?.ClaimName ?? "";
                // The amount field is locked for predefined-benefit types. GetBenefitByClaimType
                // unlocks it again if that type returns no benefits.
                DisableAmount = _selectedClaimType?.ESSPredefinedBenefits ?? false;
                OnPropertyChanged(nameof(SelectedClaimType));
                // Both calls are async void and are not awaited, so the two requests run at the
                // same time. Each runs synchronously up to its first await, which lets
                // GetBenefitByClaimType read _pendingBenefitCode before setInitialData clears it.
                GetApproverByClaimType();
                GetBenefitByClaimType();
            }
        }

        /// <summary>
        /// Stores the benefit's code and price on the model. For predefined-benefit types it
        /// recomputes Amount as price times the units already entered, so a 50 benefit with 3 units
        /// gives 150.
        /// </summary>
        private PredefinedBenefitItem _selectedBenefit;
        public PredefinedBenefitItem SelectedBenefit
        {
            get => _selectedBenefit;
            set
            {
                SetProperty(ref _selectedBenefit, value);
                hasChanges = true;
                ClaimModelObj.PredefinedBenefitItem = _selectedBenefit?.Code ?? "";
                ClaimModelObj.BenefitAmount = _selectedBenefit?.Amount ?? 0;
                OnPropertyChanged(nameof(SelectedBenefit));
                if (ClaimModelObj != null && SelectedClaimType != null && SelectedClaimType.ESSPredefinedBenefits)
                {
                    ClaimModelObj.Amount = ((value?.Amount ?? 0) * (ClaimModelObj != null ? ClaimModelObj.PredefinedBenefitItemUnit : 0));
                }
            }
        }

        /// <summary>
        /// Copies the choice to the model and retitles the amount field. "Normal" shows "Receipt
        /// Amount", and any other value, such as "Advance", shows "Budget Amount".
        /// </summary>
        private string _disburseType;
        public string DisburseType
        {
            get => _disburseType;
            set
            {
                SetProperty(ref _disburseType, value);
                hasChanges = true;
                ClaimModelObj.DisburseType = value;
                ClaimAmountTitle = value == "Normal" ? "Receipt Amount" : "Budget Amount";
                OnPropertyChanged(nameof(DisburseType));
            }
        }

        private ClinicModel _selectedClinic;
        public ClinicModel SelectedClinic
        {
            get => _selectedClinic;
            set
            {
                // The reference comparison means reselecting the same clinic neither marks changes
                // nor rewrites the model. The illness, reason and project setters below use the
                // same guard.
                if (_selectedClinic != value)
                {
                    SetProperty(ref _selectedClinic, value);
                    hasChanges = true;
                    ClaimModelObj.ClinicType = _selectedClinic?.Code ?? "";
                    OnPropertyChanged(nameof(SelectedClinic));
                }
            }
        }

        private IllnessModel _selectedIllness;
        public IllnessModel SelectedIllness
        {
            get => _selectedIllness;
            set
            {
                if (_selectedIllness != value)
                {
                    SetProperty(ref _selectedIllness, value);
                    hasChanges = true;
                    OnPropertyChanged(nameof(SelectedIllness));
                    ClaimModelObj.Illness = _selectedIllness?.Code ?? "";
                }
            }
        }

        private ClaimReason _selectedReason;
        public ClaimReason SelectedReason
        {
            get => _selectedReason;
            set
            {
                if (_selectedReason != value)
                {
                    SetProperty(ref _selectedReason, value);
                    hasChanges = true;
                    ClaimModelObj.ClaimReason = _selectedReason?.Code ?? "";
                    OnPropertyChanged(nameof(SelectedReason));
                }
            }
        }

        private TimeSheetProjectTypeModel _selectedProj;
        public TimeSheetProjectTypeModel SelectedProj
        {
            get => _selectedProj;
            set
            {
                if (_selectedProj != value)
                {
                    SetProperty(ref _selectedProj, value);
                    hasChanges = true;
                    ClaimModelObj.Project = _selectedProj?.Code ?? "";
                    OnPropertyChanged(nameof(SelectedProj));
                }
            }
        }

        /// <summary>
        /// Plain assignment with no equality check. Each set raises the change notification and
        /// sets hasChanges, and any previous model is simply replaced.
        /// </summary>
        private ClaimModel _claimModel;
        public ClaimModel ClaimModelObj
        {
            get => _claimModel;
            set
            {
                _claimModel = value;
                hasChanges = true;
                OnPropertyChanged(nameof(ClaimModelObj));
            }
        }

        private ObservableCollection<string> _disburseTypes;
        public ObservableCollection<string> DisburseTypes
        {
            get => _disburseTypes;
            set
            {
                SetProperty(ref _disburseTypes, value);
            }
        }

        private ObservableCollection<ClaimSummaryCategoryModel> _claimCategoryItems;
        public ObservableCollection<ClaimSummaryCategoryModel> ClaimCategoryItems
        {
            get => _claimCategoryItems;
            set
            {
                SetProperty(ref _claimCategoryItems, value);
            }
        }

        private ObservableCollection<ClaimSummaryTypeModel> _claimTypeItems;
        public ObservableCollection<ClaimSummaryTypeModel> ClaimTypeItems
        {
            get => _claimTypeItems;
            set
            {
                SetProperty(ref _claimTypeItems, value);
            }
        }

        private ObservableCollection<PredefinedBenefitItem> _benefitItems;
        public ObservableCollection<PredefinedBenefitItem> BenefitItems
        {
            get => _benefitItems;
            set
            {
                SetProperty(ref _benefitItems, value);
            }
        }

        private ObservableCollection<ClinicModel> _clinicItems;
        public ObservableCollection<ClinicModel> ClinicItems
        {
            get => _clinicItems;
            set
            {
                SetProperty(ref _clinicItems, value);
            }
        }

        private ObservableCollection<IllnessModel> _illnessItems;
        public ObservableCollection<IllnessModel> IllnessItems
        {
            get => _illnessItems;
            set
            {
                SetProperty(ref _illnessItems, value);
            }
        }

        /// <summary>
        /// Every reason received from the route. ReasonItems is the subset shown for the current
        /// claim type, and draft reasons are matched here, not in the subset.
        /// </summary>
        private ObservableCollection<ClaimReason> _allReasonItems;
        public ObservableCollection<ClaimReason> AllReasonItems
        {
            get => _allReasonItems;
            set
            {
                SetProperty(ref _allReasonItems, value);
            }
        }

        private ObservableCollection<ClaimReason> _reasonItems;
        public ObservableCollection<ClaimReason> ReasonItems
        {
            get => _reasonItems;
            set
            {
                SetProperty(ref _reasonItems, value);
            }
        }

        private ObservableCollection<TimeSheetProjectTypeModel> _projectItems;
        public ObservableCollection<TimeSheetProjectTypeModel> ProjectItems
        {
            get => _projectItems;
            set
            {
                SetProperty(ref _projectItems, value);
            }
        }

        private string _amountTitle;
        public string ClaimAmountTitle
        {
            get => _amountTitle;
            set
            {
                SetProperty(ref _amountTitle, value);
            }
        }

        private bool _disableAmount;
        public bool DisableAmount
        {
            get => _disableAmount;
            set
            {
                SetProperty(ref _disableAmount, value);
            }
        }

        /// <summary>
        /// One entry per approver group returned for the current claim type. Each entry's
        /// SelectedUserApprover holds the chosen person.
        /// </summary>
        public ObservableCollection<UserDefineGroupApprover> GroupApprovers { get; set; }

        /// <summary>
        /// A new list copied from Constants.Countries, so adding to or removing from it does not
        /// change the shared constant.
        /// </summary>
        public List<string> Countries = new List<string>(Constants.Countries);

        public ApplyClaimAccordionViewModel(ClaimAccordionRouteModel routeModel)
        {
            _claimApplicationId = routeModel.claimApplicationId;

            // These collections are created before anything below can reach the category setter,
            // which clears GroupApprovers and BenefitItems.
            ClaimTypeItems = new ObservableCollection<ClaimSummaryTypeModel>();
            BenefitItems = new ObservableCollection<PredefinedBenefitItem>();
            GroupApprovers = new ObservableCollection<UserDefineGroupApprover>();

            ClaimCategoryItems = routeModel.Categories;
            ClinicItems = routeModel.Clinics;
            IllnessItems = routeModel.Illnesses;
            AllReasonItems = routeModel.Reasons;
            // ReasonItems starts as the same instance as AllReasonItems. It stays that way until a
            // claim type is selected and a filtered copy replaces it.
            ReasonItems = routeModel.Reasons;
            ProjectItems = routeModel.Projects;

            _tempClaimType = routeModel.claimType;
            IsMultiple = routeModel.isMultipleClaim;
            claimRepository = new ClaimRepository();

            // The model must exist before DisburseType is assigned below, because that setter
            // writes DisburseType onto the model.
            ClaimModelObj = new ClaimModel();
            ClaimModelObj.ClaimDate = DateTime.Now;
            ClaimModelObj.EmployeeClaimBatchControlId = routeModel.batchId;

            DisburseTypes = new ObservableCollection<string> { "Normal", "Advance" };
            DisburseType = DisburseTypes[0];
            ClaimAmountTitle = "Receipt Amount";
            FileItems = new ObservableCollection<AttachmentFile>();
            IsMedical = true;
            IsMileage = true;
        }

        /// <summary>
        /// FileItems is emptied before the base handling runs, so the rebuilt AttachmentList
        /// reflects only what the base call leaves in FileItems.
        /// </summary>
        public override void UpdateAttachments(AttachmentFile file)
        {
            FileItems.Clear();
            base.UpdateAttachments(file);
            ClaimModelObj.AttachmentList = new AttachmentHelper().GetAttachmentsByDto(FileItems);
        }

        /// <summary>
        /// After the base removal, AttachmentList is rebuilt from FileItems so the model matches
        /// what the view shows.
        /// </summary>
        public override void OnRemoveAttachment(AttachmentFile file)
        {
            base.OnRemoveAttachment(file);
            ClaimModelObj.AttachmentList = new AttachmentHelper().GetAttachmentsByDto(FileItems);
        }

        /// <summary>
        /// Copies a fetched draft into the form. The draft becomes ClaimModelObj, and its coded
        /// fields are then matched to list items and pushed through the selection setters, so
        /// dependent lists fill in order: category, then type, then benefit.
        /// </summary>
        private void setInitialData(ClaimModel draftModel)
        {
            // From here on, draftModel and ClaimModelObj are the same object, so changes made
            // through either one show up in both.
            ClaimModelObj = draftModel;
            // 1900-01-01 is treated as "no date" and replaced with the current time. The same rule
            // is applied to ToDate and FromDate below.
            if (draftModel.OvertimeDate == new DateTime(1900, 1, 1))
            {
                ClaimModelObj.OvertimeDate = DateTime.Now;
            }

            if (draftModel.ToDate == new DateTime(1900, 1, 1))
            {
                ClaimModelObj.ToDate = DateTime.Now;
            }

            if (draftModel.FromDate == new DateTime(1900, 1, 1))
            {
                ClaimModelObj.FromDate = DateTime.Now;
            }

            if (draftModel.AttachmentList != null && draftModel.AttachmentList.Count > 0)
            {
                ReloadFileItems(draftModel.AttachmentList, true);
            }

            if (draftModel.DisburseType != null && draftModel.DisburseType != "")
            {
                DisburseType = draftModel.DisburseType;
            }
            // The editable amount is taken from the field that matches the disburse type. An
            // "Advance" draft with a BudgetAmount of 500 shows 500, and any other type shows
            // Amount.
            draftModel.TempAmount = DisburseType == "Advance" ? draftModel.BudgetAmount : draftModel.Amount;

            // Dropdown init
            var draftClaimType = draftModel.ClaimType;
            // Categories are matched case-insensitively on either ClaimCategoryName or
            // ClaimCategory. Setting the category is what fills ClaimTypeItems, and the claim-type
            // lookup below depends on that.
            var category = ClaimCategoryItems.Where(p => p.CategoryName.ToLower() == draftModel.ClaimCategoryName.ToLower()
                                                        || p.CategoryName.ToLower() == draftModel.ClaimCategory.ToLower()).FirstOrDefault();
            if (category != null)
            {
                SelectedClaimCategory = category;
            }
            // Set just before the claim type is selected, so the benefit fetch started by that
            // setter can preselect the draft's benefit once its list arrives.
            _pendingBenefitCode = draftModel.PredefinedBenefitItem ?? "";
            var claimType = ClaimTypeItems.Where(p => p.ClaimType.ToLower() == draftClaimType.ToLower()).FirstOrDefault();
            if (claimType != null)
            {
                SelectedClaimType = claimType;
            }
            else
            {
                var tempclaimType = ClaimTypeItems.Where(p => p.ClaimType.ToLower() == _tempClaimType.ToLower()).FirstOrDefault();
                if (tempclaimType != null)
                {
                    SelectedClaimType = tempclaimType;
                }
            }
            // Cleared after the selection, so later claim-type changes made by the user do not
            // reapply the draft's benefit.
            _pendingBenefitCode = "";
            if (draftModel.ClinicType != null && draftModel.ClinicType != "")
            {
                var clinic = ClinicItems.Where(p => p.Code.ToLower() == draftModel.ClinicType.ToLower()).FirstOrDefault();
                if (clinic != null)
                {
                    SelectedClinic = clinic;
                }
            }
            if (draftModel.Illness != null && draftModel.Illness != "")
            {
                var illness = IllnessItems.Where(p => p.Code.ToLower() == draftModel.Illness.ToLower()).FirstOrDefault();
                if (illness != null)
                {
                    SelectedIllness = illness;
                }
            }
            if (draftModel.ClaimReason != null && draftModel.ClaimReason != "")
            {
                // The lookup uses AllReasonItems, so a reason is found even when it is not in the
                // filtered ReasonItems.
                var reason = AllReasonItems.Where(p => p.Code.ToLower() == draftModel.ClaimReason.ToLower()).FirstOrDefault();
                if (reason != null)
                {
                    SelectedReason = reason;
                }
            }
            if (draftModel.ProjectCode != null && draftModel.ProjectCode != "")
            {
                // The guard tests ProjectCode, but the match is made on the draft's Project value.
                var project = ProjectItems.Where(p => p.Code.ToLower() == draftModel.Project.ToLower()).FirstOrDefault();
                if (project != null)
                {
                    SelectedProj = project;
                }
            }
        }

        /// <summary>
        /// Fetches the saved application when an id was routed and then loads it into the form. Any
        /// exception is discarded, and IsFetching is reset in finally whether or not the fetch
        /// succeeded.
        /// </summary>
        public async void OnLoadItems()
        {
            // While this flag is true, GetApproverByClaimType does not report Loading, so only
            // this outer load shows as fetching.
            IsFetching = true;
            try
            {
                if (_claimApplicationId != null && _claimApplicationId != "")
                {
                    BaseResponse<ClaimModel> response = await claimRepository.GetClaimApplicationDetails(_claimApplicationId);
                    if (response != null)
                    {
                        setInitialData(response.Data);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsFetching = false;
            }
        }

        /// <summary>
        /// Replaces BenefitItems with the benefits for the selected claim type, preselecting any
        /// benefit code captured from a draft. Failures are swallowed and leave the list as it was
        /// after clearing.
        /// </summary>
        public async void GetBenefitByClaimType()
        {
            if (SelectedClaimType == null)
            {
                return;
            }
            // The pending code is read and cleared before the first await. This means only the
            // fetch started during draft loading sees it.
            var pendingBenefitCode = _pendingBenefitCode;
            _pendingBenefitCode = "";
            try
            {
                BenefitItems.Clear();
                // Builds an encoded query, so a claim type of "MED" becomes "claimType=MED". A
                // null type is sent as an empty value.
                var queryString = HttpUtility.ParseQueryString(string.Empty);
                queryString["claimType"] = SelectedClaimType?.ClaimType ?? "";
                BaseResponse<List<PredefinedBenefitItem>> response = await claimRepository.GetBenefits(queryString.ToString());
                if (response != null && response.Data != null)
                {
                    BenefitItems.AddRange(response.Data);
                }

                if (pendingBenefitCode != "")
                {
                    var benefit = BenefitItems.Where(p => p.Code.ToLower() == pendingBenefitCode.ToLower()).FirstOrDefault();
                    if (benefit != null)
                    {
                        SelectedBenefit = benefit;
                    }
                }

                // With no benefits to choose from, the amount must be typed in, so the lock set by
                // the claim-type setter is lifted.
                if (BenefitItems.Count == 0)
                {
                    DisableAmount = false;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Loads the approver groups for the selected claim type and preselects people already
        /// recorded on the model. A null type returns before the try, so no Loading or Success
        /// callback is raised in that case.
        /// </summary>
        public async void GetApproverByClaimType()
        {
            if (SelectedClaimType == null)
            {
                return;
            }
            if (!IsFetching)
            {
                GetDataActions?.Invoke(ResourceClient<object>.Loading());
            }
            try
            {
                var queryString = HttpUtility.ParseQueryString(string.Empty);
                queryString["moduleType"] = SelectedClaimType?.ClaimType ?? "";
                BaseResponse<List<UserDefineGroupApprover>> response = await claimRepository.GetUserDefinedApprovers(queryString.ToString());
                // A null response leaves GroupApprovers untouched. A response whose Data is null
                // fails in the loop, and that exception is swallowed by the catch below.
                if (response != null)
                {
                    GroupApprovers.Clear();
                    // Ensures the list exists so the lookup below can run for a new claim, which
                    // has no recorded approvers.
                    ClaimModelObj.Approvers = ClaimModelObj.Approvers ?? new List<UserApproverDto>();
                    foreach (var groupApprover in response.Data)
                    {
                        {
                            // A saved approver is matched to a group by VerifierGroupCode, and
                            // then to a person in that group by EmployeeCode against the
                            // approver's Code.
                            var selectedGrpCode = ClaimModelObj.Approvers!.FirstOrDefault(p => p.VerifierGroupCode == groupApprover.Code);
                            if (selectedGrpCode != null)
                            {
                                groupApprover.SelectedUserApprover = groupApprover.ApproverList.FirstOrDefault(p => p.Code == selectedGrpCode.EmployeeCode);
                            }
                        }
                        GroupApprovers.Add(groupApprover);
                    }
                    return;
                }
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                // Runs after the success path, after the null-response return and after a caught
                // exception, so the view always leaves its loading state.
                GetDataActions?.Invoke(ResourceClient<object>.Success(""));
            }
        }

        /// <summary>
        /// Produces one DTO per approver group in display order, built from each group's current
        /// selection, for use when the claim is submitted.
        /// </summary>
        public List<UserApproverDto> GetSelectedUserApprovers()
        {
            List<UserApproverDto> userApprovers = new List<UserApproverDto>();
            foreach (var groupApprover in GroupApprovers)
            {
                userApprovers.Add(new UserApproverDto(groupApprover));
            }
            return userApprovers;
        }
    }
}
