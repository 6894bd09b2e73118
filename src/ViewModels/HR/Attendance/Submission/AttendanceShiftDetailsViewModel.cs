/*
 * Shows one change-shift request in detail and runs its actions: submitting or deleting a draft,
 * cancelling, approving and rejecting. The constructor stores the route, creates the repository
 * and subscribes to submit messages, then flags a load. LoadItemDetails fetches the request and
 * derives the buttons and approval details from it. ProcessRequest runs the chosen action through
 * the repository and returns the server's message. Submit and delete report progress through
 * SubmitActions and announce results on MessagingCenter. The overtime detail screen derives from
 * this class and reuses its constructor and its approve and reject handling.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.Views;
using DaltaLio.Repository.HR;

namespace DaltaLio.ViewModels.HR.Attendance.Submission
{
    public class AttendanceShiftDetailsViewModel : DetailViewModel
    {
        #region Fields
        /// <summary>
        /// Protected so that the overtime subclass calls its own endpoints through this same
        /// repository instance.
        /// </summary>
        protected readonly AttendanceRepository _attendanceRepository;
        private AttendanceShiftModel _attendanceModel;
        #endregion

        #region Properties
        public AttendanceShiftModel AttendanceModel
        {
            get => _attendanceModel;
            set => SetProperty(ref _attendanceModel, value);
        }
        #endregion

        #region Declare Command
        public ICommand DeleteDraftCommand => new Command(OnDeleteDraftChangeShift);
        public ICommand SubmitCommand => new Command(OnSubmitChangeShift);
        #endregion

        #region Constructor
        /// <summary>
        /// The route is stored first because LoadItemDetails and ProcessRequest read its detail and
        /// approval ids.
        /// </summary>
        public AttendanceShiftDetailsViewModel(DetailApprovalRouteModel routeModel)
        {
            _routeModel = routeModel;
            _attendanceRepository = new AttendanceRepository();
            IsForApproval = routeModel.IsForApproval;
            // Flags the first load. Later changes ask for a reload by setting this same flag.
            IsRefreshing = true;

            //Update the detail from the EditAttendanceViewModel
            MessagingCenter.Subscribe<BaseViewModel, AttendanceShiftModel>(this, "SubmitChangeShiftDetailChanges", (_, updatedModel) =>
            {
                // The updated model in the message is ignored, and the detail is fetched again
                // instead.
                IsRefreshing = true;
            });
        }
        #endregion

        #region Methods
        protected override async Task LoadItemDetails()
        {
            var response = await _attendanceRepository.GetShiftDetails(_routeModel.DetailId);
            // Set on the returned data before assignment, so the first property-changed
            // notification already carries the calendar flag.
            response.Data.IsViewFromCalendar = _routeModel.IsFromCalendar;
            AttendanceModel = response.Data;
            // Button state is derived from the loaded model, so it is recomputed on every reload.
            UpdateButtons(AttendanceModel.IsCancellable, AttendanceModel.CheckStatusIfForApproval(_loggedInId), AttendanceModel.StatusCode == StatusEnum.ApprovalStatusEnum.DRAFT);
            // IsForApproval comes from the route, as copied in the constructor.
            ApprovalDetailsModel = AttendanceModel.GetApprovalDetails(IsForApproval);
        }

        private async void OnSubmitChangeShift()
        {
            // Sends the model's current fields back with IsDraft set to false. The model must
            // already be loaded, because this runs before the busy check.
            var request = new ShiftRequestDto
            {
                Reason = AttendanceModel.Reason,
                AdditionalComment = AttendanceModel.AdditionalComment,
                ShiftDate = AttendanceModel.ShiftDate,
                ShiftName = AttendanceModel.ShiftName,
                Day = AttendanceModel.Day,
                IsDraft = false
            };

            // Blocks a second submit or delete while one is still in flight.
            if (IsBusy) return;
            IsBusy = true;
            SubmitActions.Invoke(ResourceClient<object>.Loading());

            try
            {
                var response = await _attendanceRepository.EditShiftRequest(AttendanceModel.Id, request);

                // This instance's own subscription catches this message and flags a reload. Other
                // listeners receive the server's updated model.
                MessagingCenter.Send<BaseViewModel, AttendanceShiftModel>(this, "SubmitChangeShiftDetailChanges", response.Data);
                SubmitActions.Invoke(ResourceClient<object>.Success(response, response.Message));
            }
            catch (Exception ex)
            {
                // Only the exception message reaches the view. IsBusy is reset below in either
                // case.
                SubmitActions.Invoke(ResourceClient<object>.Error(ex.Message));
            }

            IsBusy = false;
        }

        public async void OnDeleteDraftChangeShift()
        {
            // Without a stored id there is nothing to delete, and no prompt is shown.
            if (AttendanceModel.Id == null || AttendanceModel.Id == "") return;

            var response = await Application.Current.MainPage.DisplayAlert(StringConstants.DELETE_DRAFT_POPUP_TITLE, StringConstants.DELETE_APPLICATION_CONFIRMATION, "Ok", "Cancel");
            if (!response) return;

            // Checked only after the prompt. A second confirmation is therefore ignored while the
            // first delete is still running.
            if (IsBusy) return;
            SubmitActions.Invoke(ResourceClient<object>.Loading());
            IsBusy = true;

            try
            {
                var deleteResponse = await _attendanceRepository.DeleteDraftChangeShift(AttendanceModel.Id);

                // Only the id is sent, wrapped in a plain AttendanceModel, so listeners can find
                // the matching entry.
                MessagingCenter.Send<BaseViewModel, AttendanceModel>(this, "DeleteAttendanceDetailChanges", new AttendanceModel()
                {
                    Id = AttendanceModel.Id
                });
                // Success carries the string "delete" rather than the response object that submit
                // passes.
                SubmitActions.Invoke(ResourceClient<object>.Success("delete", deleteResponse.Message));
            }
            catch (Exception ex)
            {
                SubmitActions.Invoke(ResourceClient<object>.Error(ex.Message));
            }

            IsBusy = false;
        }

        protected override async Task<string> ProcessRequest(DetailActionEnum action)
        {
            // Stays empty for any action other than the three handled below.
            string message = "";
            switch (action)
            {
                case DetailActionEnum.CANCEL:
                    // Cancel goes by the detail id, while approve and reject go by the route's
                    // approval id together with the entered Remarks.
                    var attendanceResponse = await _attendanceRepository.CancelShiftRequest(_routeModel.DetailId);
                    AttendanceModel = attendanceResponse.Data;
                    message = attendanceResponse.Message;
                    // Sends the cancelled model returned by the server, not the one loaded
                    // earlier.
                    MessagingCenter.Send<BaseViewModel, AttendanceShiftModel>(this, "UpdateAttendanceDetailChanges", AttendanceModel);
                    break;
                case DetailActionEnum.APPROVE:
                    var approveResponse = await _attendanceRepository.ApproveApplication(_routeModel.ApprovalId, Remarks);
                    message = approveResponse.Message;
                    break;
                case DetailActionEnum.REJECT:
                    var rejectResponse = await _attendanceRepository.RejectApplication(_routeModel.ApprovalId, Remarks);
                    message = rejectResponse.Message;
                    break;
            }

            // Every action, including an unhandled one, ends by flagging a reload.
            IsRefreshing = true;

            // Approve, reject and any other non-cancel action also send the approval id on the
            // approval-list message. A cancel is reported only through the detail message above.
            if (action != DetailActionEnum.CANCEL) MessagingCenter.Send<BaseViewModel, string>(this, "UpdateAttendanceApprovalDetailChanges", _routeModel.ApprovalId);

            return message;
        }
        #endregion
    }
}
