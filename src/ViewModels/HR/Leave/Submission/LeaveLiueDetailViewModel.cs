/*
 * Specialises the leave detail page for LeaveLiueModel applications. It hides the base LeaveModel
 * and both commands with versions that call the repository's Lieu methods. It also stores the same
 * loaded object in the base LeaveModel, so inherited code such as UpdateDetails keeps working.
 * Only cancel is handled here; approve and reject fall through to the base ProcessRequest.
 */
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Leave;
using static DaltaLio.Models.HR.Leave.LeaveApplicationDtos;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.HR.Leave.Submission
{
    /// <summary>
    /// ViewModel for LeaveSubmissionModel view.
    /// </summary>
    public class LeaveLiueDetailViewModel : LeaveDetailViewModel
    {
        /// <summary>
        /// Backs a LeaveModel property declared with new. Code typed as LeaveDetailViewModel still
        /// reads the base property, which is why LoadItemDetails sets both.
        /// </summary>
        private LeaveLiueModel _leaveModel;

        /// <summary>
        /// Gets or sets LeaveModel item.
        /// </summary>
        public new LeaveLiueModel LeaveModel
        {
            get => _leaveModel;
            set => SetProperty(ref _leaveModel, value);
        }

        /// <summary>
        /// Gets the command to delete draft leave application.
        /// </summary>
        public new ICommand DeleteDraftCommand => new Command(OnDeleteDraftLeave);

        /// <summary>
        /// Gets the command to submit draft leave application.
        /// </summary>
        public new ICommand SubmitCommand => new Command(OnSubmitLeave);

        /// <summary>
        /// class constructor inherited by base constructor.
        /// </summary>
        public LeaveLiueDetailViewModel(DetailApprovalRouteModel routeModel) : base(routeModel)
        {
            // MessagingCenter keys subscriptions by message, sender type and argument type. This
            // subscription therefore catches the LeaveLiueModel messages, including the one
            // OnSubmitLeave sends, which the base LeaveModel subscription does not receive.
            MessagingCenter.Subscribe<BaseViewModel, LeaveLiueModel>(
                this,
                "SubmitLeaveDetailChanges",
                (BaseViewModel sender, LeaveLiueModel updatedModel) => IsRefreshing = true);
        }

        /// <summary>
        /// Loads item details.
        /// </summary>
        protected override async Task LoadItemDetails()
        {
            BaseResponse<LeaveLiueModel> response = await _leaveRepository.GetLeaveLieuApplicationDetails(_routeModel.DetailId);
            response.Data.IsViewFromCalendar = _routeModel.IsFromCalendar;
            LeaveModel = response.Data;
            // Also stored in the base property, which UpdateDetails and the base ProcessRequest
            // read; this assignment must come before UpdateDetails.
            base.LeaveModel = response.Data;
            // Derived from the loaded status before the buttons are updated.
            IsDraft = LeaveModel.StatusCode == StatusEnum.ApprovalStatusEnum.DRAFT;
            UpdateDetails();
            ApprovalDetailsModel = LeaveModel.GetApprovalDetails(IsForApproval);
        }

        protected override async Task<string> ProcessRequest(DetailActionEnum action)
        {
            // Approve and reject go through the base ApprovalId calls, and that path also sends
            // the approval update message.
            if (action != DetailActionEnum.CANCEL)
            {
                return await base.ProcessRequest(action);
            }

            // Cancel uses the Lieu call. Unlike the base, it sets no pending-cancellation flag and
            // sends no approval message.
            BaseResponse<LeaveLiueModel> cancelResponse = await _leaveRepository.CancelLeaveLieuApplication(_routeModel.DetailId);
            LeaveModel = cancelResponse.Data;
            IsRefreshing = true;
            // Sent with a LeaveLiueModel argument, so it reaches only subscribers registered for
            // that type.
            MessagingCenter.Send<BaseViewModel, LeaveLiueModel>(this, "UpdateLeaveDetailChanges", LeaveModel);
            return cancelResponse.Message;
        }

        private async void OnSubmitLeave()
        {
            // Built before the busy check, as in the base submit.
            LeaveLieuApplicationRequestDto requestDto = GetRequestDto();

            if (IsBusy)
                return;

            IsBusy = true;
            SubmitActions(ResourceClient<object>.Loading());

            try
            {
                // A stream from the first file item is attached only when FileItems holds two or
                // more entries. With one entry or none, the DTO is sent without an attachment.
                if (this.FileItems.Count > 1)
                {
                    var imgSource = this.FileItems[0];
                    var stream = await imgSource.GetStream();
                    requestDto.Attachment = stream;
                }

                // There is no Success check here; the refresh comes from the message below, which
                // reaches this instance's own subscription.
                BaseResponse<LeaveLiueModel> response = await _leaveRepository.SubmitLeaveLieuApplication(LeaveModel.Id, requestDto);
                MessagingCenter.Send<BaseViewModel, LeaveLiueModel>(this, "SubmitLeaveDetailChanges", response.Data);
                SubmitActions(ResourceClient<object>.Success(response.Data, response.Message));
            }
            catch (Exception ex)
            {
                SubmitActions(ResourceClient<object>.Error(ex.Message));
            }

            IsBusy = false;
        }

        private async void OnDeleteDraftLeave()
        {
            if (LeaveModel.Id == null || LeaveModel.Id == "") return;

            var answer = await Application.Current.MainPage.DisplayAlert(StringConstants.DELETE_DRAFT_POPUP_TITLE, StringConstants.DELETE_APPLICATION_CONFIRMATION, "OK", "Cancel");
            if (!answer) return;

            if (IsBusy) return;
            SubmitActions(ResourceClient<object>.Loading());

            IsBusy = true;
            try
            {
                BaseResponse<string> response = await _leaveRepository.DeleteDraftLeaveInLeiu(LeaveModel.Id);
                // Sent with a plain LeaveModel holding just the Id, so it reaches the same
                // listeners as a base draft delete.
                MessagingCenter.Send<BaseViewModel, LeaveModel>(this, "DeleteLeaveDetailChanges", new LeaveModel()
                { Id = LeaveModel.Id });
                SubmitActions(ResourceClient<object>.Success("delete", response.Message));
            }
            catch (Exception ex)
            {
                SubmitActions(ResourceClient<object>.Error(ex.Message));
            }

            IsBusy = false;
        }

        private LeaveLieuApplicationRequestDto GetRequestDto()
        {
            // A missing WorkingDate is sent as the current local time.
            return new LeaveLieuApplicationRequestDto()
            {
                WorkingDate = LeaveModel.WorkingDate ?? DateTime.Now,
                ReplacementDay = LeaveModel.ReplacementDay,
                AdditionalComment = LeaveModel.AdditionalComment,
                Reason = LeaveModel.Reason,
                IsDraft = false
            };
        }
    }
}
