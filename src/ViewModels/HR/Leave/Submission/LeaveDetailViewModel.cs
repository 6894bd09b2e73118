/*
 * Drives the detail page of a single leave application. LoadItemDetails fetches it by the route's
 * DetailId, publishes it as LeaveModel and derives the button states, attachments and approval
 * details from it. From there the user can submit or delete a draft, while cancel, approve and
 * reject reach ProcessRequest. Outcomes are broadcast through MessagingCenter, and a subscription
 * to "SubmitLeaveDetailChanges" flags this page for refresh.
 */
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Leave;
using static DaltaLio.Models.HR.Leave.LeaveApplicationDtos;
using DaltaLio.Repository.HR;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.HR.Leave.Submission
{
    /// <summary>
    /// ViewModel for LeaveDetailModel view.
    /// </summary>
    public class LeaveDetailViewModel : DetailViewModel
    {
        protected readonly LeaveRepository _leaveRepository;
        private LeaveModel _leaveModel;

        /// <summary>
        /// Gets or sets LeaveModel item.
        /// </summary>
        public LeaveModel LeaveModel
        {
            get => _leaveModel;
            set => SetProperty(ref _leaveModel, value);
        }

        /// <summary>
        /// Gets the command to delete draft leave application.
        /// </summary>
        public ICommand DeleteDraftCommand => new Command(OnDeleteDraftLeave);

        /// <summary>
        /// Gets the command to submit draft leave application.
        /// </summary>
        public ICommand SubmitCommand => new Command(OnSubmitLeave);

        /// <summary>
        /// class constructor inherited by base constructor.
        /// </summary>
        public LeaveDetailViewModel(DetailApprovalRouteModel routeModel)
        {
            _routeModel = routeModel;
            _leaveRepository = new LeaveRepository();
            // Starts in the refreshing state; LeaveModel stays null until LoadItemDetails runs.
            IsRefreshing = true;

            // The handler ignores the payload. Any "SubmitLeaveDetailChanges" message from a
            // BaseViewModel with a LeaveModel argument just sets IsRefreshing, and that includes
            // this instance's own submit.
            MessagingCenter.Subscribe<BaseViewModel, LeaveModel>(
                this,
                "SubmitLeaveDetailChanges",
                (BaseViewModel sender, LeaveModel updatedModel) => IsRefreshing = true);
        }

        /// <summary>
        /// Loads item details.
        /// </summary>
        protected override async Task LoadItemDetails()
        {
            BaseResponse<LeaveModel> response = await _leaveRepository.GetLeaveApplicationDetails(_routeModel.DetailId);
            // The response and its Data must be non-null here. The calendar flag is stamped on
            // before the assignment below, so the first change notification already carries it.
            response.Data.IsViewFromCalendar = _routeModel.IsFromCalendar;
            LeaveModel = response.Data;
            // Must follow the assignment, since UpdateDetails reads LeaveModel.
            UpdateDetails();
            ApprovalDetailsModel = LeaveModel.GetApprovalDetails(IsForApproval);
        }

        protected void UpdateDetails()
        {
            // The flags are passed in this order: whether the leave can be cancelled, whether the
            // logged-in user is its current approver, and whether it is still a draft.
            UpdateButtons(
                    LeaveModel.IsCancellable,
                    LeaveModel.IsForCurrentUserApproval(_loggedInId),
                    LeaveModel.StatusCode == StatusEnum.ApprovalStatusEnum.DRAFT
                );
            ReloadFileItems(LeaveModel.AttachmentList, false);
        }

        private async void OnSubmitLeave()
        {
            // The DTO is built from LeaveModel before the busy check, so a second tap during a
            // submit builds one and then discards it.
            LeaveApplicationRequestDto requestDto = GetRequestDto();
            if (IsBusy)
                return;

            IsBusy = true;
            SubmitActions(ResourceClient<object>.Loading());
            try
            {
                BaseResponse<LeaveModel> response = await _leaveRepository.SubmitLeaveApplication(LeaveModel.Id, requestDto);
                // Sent before the success result is reported, so subscribers, this instance
                // included, get the returned model first.
                MessagingCenter.Send<BaseViewModel, LeaveModel>(this, "SubmitLeaveDetailChanges", response.Data);
                SubmitActions(ResourceClient<object>.Success(response.Data, response.Message));
                if (response.Success) IsRefreshing = true;
            }
            catch (Exception ex)
            {
                SubmitActions(ResourceClient<object>.Error(ex.Message));
            }

            // Reached both on success and after the catch, since every exception is caught above.
            IsBusy = false;
        }

        public async void OnDeleteDraftLeave()
        {
            // Without an Id there is no saved draft to delete, so nothing is asked or sent.
            if (LeaveModel.Id == null || LeaveModel.Id == "") return;

            var answer = await Application.Current.MainPage.DisplayAlert(StringConstants.DELETE_DRAFT_POPUP_TITLE, StringConstants.DELETE_APPLICATION_CONFIRMATION, "OK", "Cancel");
            if (!answer) return;

            // This check comes after the confirmation, so a busy view model drops a confirmed
            // delete without further notice.
            if (IsBusy) return;
            SubmitActions(ResourceClient<object>.Loading());

            IsBusy = true;
            try
            {
                BaseResponse<string> response = await _leaveRepository.DeleteDraftLeave(LeaveModel.Id);
                // Listeners get a fresh LeaveModel that carries only the Id, which is enough to
                // find the matching item.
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

        /// <summary>
        /// Process Request.
        /// </summary>
        protected override async Task<string> ProcessRequest(DetailActionEnum action)
        {
            // Stays empty for any action other than the three cases below.
            string message = "";

            switch (action)
            {
                case DetailActionEnum.CANCEL:
                    BaseResponse<LeaveModel> cancelResponse = await _leaveRepository.CancelLeaveApplication(_routeModel.DetailId);
                    // The status is read before LeaveModel is replaced. Cancelling an APPROVED
                    // leave marks the returned model IsPendingCancellation; cancelling a leave in
                    // any other status keeps the response as it is.
                    if (LeaveModel.StatusCode == StatusEnum.ApprovalStatusEnum.APPROVED)
                    {
                        cancelResponse.Data.IsPendingCancellation = true;
                    }
                    LeaveModel = cancelResponse.Data;
                    message = cancelResponse.Message;
                    MessagingCenter.Send<BaseViewModel, LeaveModel>(this, "UpdateLeaveDetailChanges", LeaveModel);
                    break;

                case DetailActionEnum.APPROVE:
                    BaseResponse<LeaveLiueModel> approveResponse = await _leaveRepository.ApproveApplication(_routeModel.ApprovalId, Remarks);
                    message = approveResponse.Message;
                    break;

                case DetailActionEnum.REJECT:
                    BaseResponse<LeaveLiueModel> rejectResponse = await _leaveRepository.RejectApplication(_routeModel.ApprovalId, Remarks);
                    message = rejectResponse.Message;
                    break;
            }

            // Every action, handled or not, flags a refresh. Only approve and reject also send the
            // ApprovalId under "UpdateLeaveApprovalDetailChanges".
            IsRefreshing = true;
            if (action != DetailActionEnum.CANCEL)
            {
                MessagingCenter.Send<BaseViewModel, string>(this, "UpdateLeaveApprovalDetailChanges", _routeModel.ApprovalId);
            }

            return message;
        }

        private LeaveApplicationRequestDto GetRequestDto()
        {
            // IsDraft false marks the request as a final submission, and a null AlertMessage is
            // sent as an empty string.
            return new LeaveApplicationRequestDto()
            {
                LeaveType = LeaveModel.LeaveType,
                HalfDay = LeaveModel.HalfDay,
                HalfDayType = LeaveModel.HalfDayType,
                LeaveStartDate = LeaveModel.LeaveStartDate,
                LeaveEndDate = LeaveModel.LeaveEndDate,
                AdditionalComment = LeaveModel.AdditionalComment,
                Reason = LeaveModel.Reason,
                ReliefStaff = LeaveModel.ReliefStaff,
                ClinicType = LeaveModel.ClinicType,
                Illness = LeaveModel.Illness,
                AlertMessage = LeaveModel.AlertMessage ?? "",
                SendAlert = LeaveModel.SendAlert,
                IsDraft = false,
                AttachmentList = LeaveModel.AttachmentList
            };
        }
    }
}
