/*
 * Shows one claim application, whose id the constructor takes, and lets the user submit it or
 * delete it as a draft. OnLoadItem fetches the claim, sets IsDraft from its status, reloads
 * attachments through the FileViewModel base, then starts GetClaimType to build
 * ApprovalDetailsModel from the claim's type. Submit and delete report Loading, Success or Error
 * through SubmitActions and announce success over MessagingCenter. The view model also listens for
 * messages that replace ClaimModel or set IsRefreshing. IsFetching and IsBusy keep loads and
 * actions from overlapping.
 */
using DaltaLio.Models.Common;
using DaltaLio.Models.HR.Claim;
using DaltaLio.Repository.HR;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Compression;
using DaltaLio.ViewModels.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using static DaltaLio.Helpers.Enums.StatusEnum;
using DaltaLio.RestApiClient;
using DaltaLio.Views.HR.Claim.Create;
using DaltaLio.ViewModels.HR.Claim.Create;
using System.Windows.Input;
using Xamarin.Forms;
using DaltaLio.Models.HR.Leave;

namespace DaltaLio.ViewModels.HR.Claim.Submission
{
    public class ClaimSubmissionDetailViewModel : FileViewModel
    {
        #region public model variables
        private readonly ClaimRepository _claimRepository;
        private string ClaimId;
        private bool _isDraft;
        public bool IsDraft { get => _isDraft; set => SetProperty(ref _isDraft, value); }

        private ClaimModel claimModel;
        public ClaimModel ClaimModel { get => claimModel; set => SetProperty(ref claimModel, value); }

        private ApprovalDetailsModel approvalDetailsModel;
        public ApprovalDetailsModel ApprovalDetailsModel { get => approvalDetailsModel; set => SetProperty(ref approvalDetailsModel, value); }
        #endregion

        #region public commands
        public ICommand LoadItemCommand { get; }
        /// <summary>
        /// Each read of these properties builds a new Command instance.
        /// </summary>
        public ICommand SubmitClaimCommand { get => new Command(OnSubmitClaim); }
        public ICommand DeleteDraftCommand { get => new Command(OnDeleteDraftClaim); }
        #endregion

        public ClaimSubmissionDetailViewModel(string claimId)
        {
            ClaimId = claimId;
            FileItems = new ObservableCollection<AttachmentFile>();
            _claimRepository = new ClaimRepository();
            LoadItemCommand = new Command(OnLoadItem);
            IsRefreshing = true;
            // Both MessagingCenter handlers are registered at construction with this instance as
            // subscriber.
            AddUpdateClaimItemsListener();
        }

        private void AddUpdateClaimItemsListener()
        {
            // An ApplyClaimViewModel sending "UpdateClaimDetailChanges" replaces the shown claim
            // directly, without fetching it again.
            MessagingCenter.Subscribe<ApplyClaimViewModel, ClaimModel>(this, "UpdateClaimDetailChanges", (sender, updatedClaimModel) =>
            {
                ClaimModel = updatedClaimModel;
            });
            // Any BaseViewModel sending "SubmitClaimDetailChanges", including this one after a
            // successful submit, sets IsRefreshing to true.
            MessagingCenter.Subscribe<BaseViewModel>(this, "SubmitClaimDetailChanges", (sender) =>
            {
                IsRefreshing = true;
            });
        }

        private async void OnLoadItem()
        {
            // Returns only when a fetch is running and IsRefreshing is also set; both flags are
            // cleared at the end whether the request failed or not.
            if (IsFetching & IsRefreshing)
            {
                return;
            }
            IsFetching = true;
            try
            {
                BaseResponse<ClaimModel> claimResponse = await _claimRepository.GetClaimApplicationDetails(ClaimId);
                ClaimModel = claimResponse.Data;
                IsDraft = ClaimModel.StatusCode == ApprovalStatusEnum.DRAFT;
                ReloadFileItems(ClaimModel.AttachmentList, false);
                // GetClaimType is async void and not awaited, so ApprovalDetailsModel can be set
                // after this method has already cleared IsFetching.
                GetClaimType();
            }
            catch (Exception)
            {
            }
            IsFetching = false;
            IsRefreshing = false;
        }
        private async void GetClaimType()
        {
            try
            {
                BaseResponse<ClaimSummaryTypeModel> claimCategory = await _claimRepository.GetClaimTypeByID(ClaimModel.ClaimType);
                ApprovalDetailsModel = ClaimModel.GetApprovalDetails(false, claimCategory.Data);
            }
            catch (Exception)
            {
                // If the type lookup fails, approval details are still built, from an empty
                // ClaimSummaryTypeModel.
                ApprovalDetailsModel = ClaimModel.GetApprovalDetails(false, new ClaimSummaryTypeModel());
            }
        }
        /// <summary>
        /// Submits the current claim as a single non-draft request. SubmitActions receives Success
        /// with the server message even when claimResponse.Success is false; only the broadcast
        /// depends on that flag.
        /// </summary>
        private async void OnSubmitClaim()
        {
            ClaimApplicationRequestDto requestDto = GetRequestDto();
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            SubmitActions(ResourceClient<Object>.Loading());
            try
            {
                BaseResponse<ClaimModel> claimResponse = await _claimRepository.SubmitClaimApplication(ClaimModel.Id, requestDto);
                if (claimResponse.Success)
                {
                    MessagingCenter.Send<BaseViewModel>(this, "SubmitClaimDetailChanges");
                }
                SubmitActions(ResourceClient<Object>.Success(claimResponse.Data, claimResponse.Message));
            }
            catch (Exception ex)
            {
                SubmitActions(ResourceClient<Object>.Error(ex.Message));
            }
            IsBusy = false;
        }
        /// <summary>
        /// Needs a claim id and a confirmed alert before the IsBusy check. On success it broadcasts
        /// "DeleteClaimDetailChanges" with the returned string, and the Success result carries
        /// "delete" as its data.
        /// </summary>
        public async void OnDeleteDraftClaim()
        {
            if (ClaimModel.Id == null || ClaimModel.Id == "")
            {
                return;
            }
            if (!await App.Current.MainPage.DisplayAlert(StringConstants.DELETE_DRAFT_POPUP_TITLE, StringConstants.DELETE_APPLICATION_CONFIRMATION, "OK", "Cancel"))
            {
                return;
            }
            if (IsBusy)
            {
                return;
            }
            SubmitActions(ResourceClient<Object>.Loading());
            IsBusy = true;
            try
            {
                BaseResponse<string> claimResponse = await _claimRepository.DeleteClaimApplication(ClaimModel.Id);
                if (claimResponse.Success)
                {
                    MessagingCenter.Send<ClaimSubmissionDetailViewModel, string>(this, "DeleteClaimDetailChanges", claimResponse.Data);
                }
                SubmitActions(ResourceClient<Object>.Success("delete", claimResponse.Message));
            }
            catch (Exception ex)
            {
                SubmitActions(ResourceClient<Object>.Error(ex.Message));
            }
            IsBusy = false;
        }
        /// <summary>
        /// Wraps the backing field claimModel, the same object as ClaimModel, in a one-item list;
        /// IsDraft false marks the request as a final submission.
        /// </summary>
        private ClaimApplicationRequestDto GetRequestDto()
        {
            var singleRequestDto = new SingleClaimApplicationRequestDto(claimModel, false, null, claimModel.EmployeeClaimBatchControlId);
            var claimApplicationRequest = new ClaimApplicationRequestDto()
            {
                ClaimDetails = new List<SingleClaimApplicationRequestDto> { singleRequestDto },
                IsDraft = false
            };
            return claimApplicationRequest;
        }
    }
}
