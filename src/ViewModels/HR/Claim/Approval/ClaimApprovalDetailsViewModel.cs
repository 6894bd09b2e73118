/*
 * Loads one claim application for review and lets the current user reject, approve or push it back
 * with remarks. OnLoadItem fetches the claim by DocId, decides whether it awaits this user's
 * approval and refreshes the attachment list. It then starts GetClaimType, which builds
 * ApprovalDetailsModel from the claim and its claim type. The three decision commands share one
 * sequence: guard on IsBusy, report Loading through SubmitActions, call the repository with
 * ClaimApprovalStatusId and Remarks, broadcast the change, and report either success or the
 * exception message.
 */
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Claim;
using DaltaLio.Repository.HR;
using DaltaLio.RestApiClient;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Constants = DaltaLio.Helpers.Constants.Constants;
using DaltaLio.ViewModels.Common;
using SessionManager = DaltaLio.Helpers.Utilities.SessionManager;
using DaltaLio.Models.Common.Query;

namespace DaltaLio.ViewModels.HR.Claim.Approval
{
    public class ClaimApprovalDetailsViewModel : FileViewModel
    {
        string loggedInId = "";
        private readonly ClaimRepository claimRepository;
        /// <summary>
        /// DocId is used to fetch the claim. ClaimApprovalStatusId is passed to the reject, approve
        /// and push-back calls and carried in the broadcast message.
        /// </summary>
        string DocId = "";
        string ClaimApprovalStatusId = "";
        /// <summary>
        /// The owning view must assign this before any decision command runs, because it is invoked
        /// without a null check to report Loading, Success and Error.
        /// </summary>
        public Action<ResourceClient<object>> SubmitActions;

        private ClaimApprovalStatusModel _claimApprovalStatusModel;
        public ClaimApprovalStatusModel ClaimApprovalStatusModel
        {
            get => _claimApprovalStatusModel;
            set => SetProperty(ref _claimApprovalStatusModel, value);
        }

        private ClaimModel _claimModel;
        public ClaimModel ClaimModel
        {
            get => _claimModel;
            set => SetProperty(ref _claimModel, value);
        }
        private ApprovalDetailsModel approvalDetailsModel;

        public ApprovalDetailsModel ApprovalDetailsModel
        {
            get => approvalDetailsModel;
            set => SetProperty(ref approvalDetailsModel, value);
        }

        private bool isForApproval;

        public bool IsForApproval
        {
            get => isForApproval;
            set => SetProperty(ref isForApproval, value);
        }

        /// <summary>
        /// Starts as an empty string, so a decision sent without typed remarks passes an empty
        /// string rather than null.
        /// </summary>
        private string remarks = "";
        public string Remarks
        {
            get => remarks;
            set => SetProperty(ref remarks, value);
        }

        public ICommand LoadItemCommand { get; }

        public ICommand RejectApplicationCommand => new Command(OnRejectApplicationCommand);
        public ICommand ApproveApplicationCommand => new Command(OnApproveApplicationCommand);
        public ICommand PushBackCommand => new Command(OnPushBackApplicationCommand);

        public ClaimApprovalDetailsViewModel(string docId, string claimApprovalStatusId)
        {
            DocId = docId;
            ClaimApprovalStatusId = claimApprovalStatusId;
            FileItems = new System.Collections.ObjectModel.ObservableCollection<AttachmentFile>();
            claimRepository = new ClaimRepository();
            LoadItemCommand = new Command(OnLoadItem);
            IsRefreshing = true;
        }
        private async void OnLoadItem()
        {
            // Returns only while a fetch is running and IsRefreshing is set together.
            if (IsFetching && IsRefreshing)
                return;
            IsFetching = true;

            // In demo mode no request is made, and only the flags are reset.
            if (!Constants.DEMO_GRADE)
            {
                try
                {
                    BaseResponse<ClaimModel> response = await claimRepository.GetClaimApplicationDetails(DocId);

                    ClaimModel = response.Data;
                    // The user can act only when the claim's own status check matches the
                    // session's personal id and the claim is not a draft. A draft therefore always
                    // gives false.
                    IsForApproval = response.Data.
                        CheckStatusIfForApproval(SessionManager.
                        GetCurrentUserPersonalId) && ClaimModel.StatusCode != Helpers.Enums.StatusEnum.ApprovalStatusEnum.DRAFT;

                    ReloadFileItems(ClaimModel.AttachmentList);

                    // This runs after IsForApproval is set because GetClaimType passes that value
                    // on. It is not awaited, so OnLoadItem clears its flags before the claim type
                    // arrives.
                    GetClaimType();
                }
                catch (Exception ex)
                {

                }
            }
            IsFetching = false;
            IsRefreshing = false;
        }

        /// <summary>
        /// Builds ApprovalDetailsModel from ClaimModel and the claim type looked up by
        /// ClaimModel.ClaimType. If the lookup throws, details are still built, but with approval
        /// turned off and an empty claim type.
        /// </summary>
        private async void GetClaimType()
        {
            try
            {
                BaseResponse<ClaimSummaryTypeModel> response = await claimRepository.GetClaimTypeByID(ClaimModel.ClaimType);

                ApprovalDetailsModel = ClaimModel.GetApprovalDetails(IsForApproval, response.Data);

            }
            catch (Exception ex)
            {
                ApprovalDetailsModel = ClaimModel.GetApprovalDetails(false, new ClaimSummaryTypeModel());
                return;
            }
        }

        private async void OnRejectApplicationCommand()
        {
            if (IsBusy) return;
            IsBusy = true;
            SubmitActions(ResourceClient<object>.Loading());
            try
            {
                BaseResponse<ClaimModel> response = await claimRepository.
                    RejectApplication(ClaimApprovalStatusId, Remarks);
                // Setting IsRefreshing marks the page for reload after the decision. The message
                // carries ClaimApprovalStatusId so that subscribers to
                // UpdateClaimApprovalDetailChanges know which approval entry changed.
                IsRefreshing = true;
                MessagingCenter.Send<BaseViewModel, string>(this,
                    "UpdateClaimApprovalDetailChanges", ClaimApprovalStatusId);
                // Success carries no data, only the server's message.
                SubmitActions(
                    ResourceClient<object>.Success(null, response.Message));
            }
            catch (Exception ex)
            {
                // The exception message goes straight to the view, and IsBusy is cleared below in
                // either case.
                SubmitActions(
                    ResourceClient<object>.Error(ex.Message));
            }
            IsBusy = false;
        }

        private async void OnApproveApplicationCommand()
        {
            if (IsBusy) return;
            IsBusy = true;
            SubmitActions(ResourceClient<object>.Loading());
            try
            {
                BaseResponse<ClaimModel> response = await claimRepository.
                    ApproveApplication(ClaimApprovalStatusId, Remarks);
                IsRefreshing = true;
                MessagingCenter.Send<BaseViewModel, string>(this,
                    "UpdateClaimApprovalDetailChanges", ClaimApprovalStatusId);
                SubmitActions(
                    ResourceClient<object>.Success(null, response.Message));
            }
            catch (Exception ex)
            {
                SubmitActions(
                    ResourceClient<object>.Error(ex.Message));
            }
            IsBusy = false;
        }

        /// <summary>
        /// Follows the same sequence as approve and reject, but calls PushBackApplication.
        /// </summary>
        private async void OnPushBackApplicationCommand()
        {
            if (IsBusy) return;
            IsBusy = true;
            SubmitActions(ResourceClient<object>.Loading());
            try
            {
                BaseResponse<ClaimModel> response = await claimRepository.
                    PushBackApplication(ClaimApprovalStatusId, Remarks);
                IsRefreshing = true;
                MessagingCenter.Send<BaseViewModel, string>(this,
                    "UpdateClaimApprovalDetailChanges", ClaimApprovalStatusId);
                SubmitActions(
                    ResourceClient<object>.Success(null, response.Message));
            }
            catch (Exception ex)
            {
                SubmitActions(
                    ResourceClient<object>.Error(ex.Message));
            }
            IsBusy = false;
        }

    }
}
