/*
 * Shows one project timesheet in detail and runs its actions: submitting or deleting a draft,
 * cancelling, approving and rejecting. The constructor stores the route and flags a load.
 * LoadItemDetails fetches the project list and the timesheet, then builds the approval panel from
 * both. Submit and delete report progress through SubmitActions and announce results on
 * MessagingCenter. ProcessRequest runs the chosen action and returns a message. This instance also
 * subscribes to the submit message, so its own submit flags a reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.Repository.HR;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.Views;
using DaltaLio.Models.HR.EmpProjectTimesheet;

namespace DaltaLio.ViewModels.HR.Attendance.Submission
{
    public class AttendanceTimeSheetDetailsViewModel : DetailViewModel
    {
        #region Fields
        protected readonly AttendanceRepository _attendanceRepository;
        private ProjectTimeSheetModel _attendanceModel;
        #endregion

        #region Properties
        public ProjectTimeSheetModel AttendanceModel
        {
            get => _attendanceModel;
            set => SetProperty(ref _attendanceModel, value);
        }
        #endregion

        #region Declare Command
        public ICommand DeleteDraftCommand => new Command(OnDeleteDraftTimesheet);
        public ICommand SubmitCommand => new Command(OnSubmitTimesheet);
        #endregion

        #region Constructor
        public AttendanceTimeSheetDetailsViewModel(DetailApprovalRouteModel routeModel)
        {
            _routeModel = routeModel;
            _attendanceRepository = new AttendanceRepository();
            IsForApproval = routeModel.IsForApproval;
            // Flags the first load. Later changes ask for a reload by setting this same flag.
            IsRefreshing = true;

            //Update the detail from the EditViewModel
            MessagingCenter.Subscribe<BaseViewModel>(this, "SubmitTimesheetDetailChanges", (_) =>
            {
                // The message carries no data, so the handler only flags a reload.
                IsRefreshing = true;
            });
        }
        #endregion

        #region Methods
        protected override async Task LoadItemDetails()
        {
            // The two fetches are awaited one after the other. A failure in either stops the load
            // before AttendanceModel is set.
            var projects = await _attendanceRepository.GetProjectList();
            var response = await _attendanceRepository.GetTimeSheetDetails(_routeModel.DetailId);
            // Both values are set on the data before assignment, so bindings see them with the
            // first change notification.
            response.Data.IsViewFromCalendar = _routeModel.IsFromCalendar;
            // Status is filled from ApprovalStatus on every load.
            response.Data.Status = response.Data.ApprovalStatus;
            AttendanceModel = response.Data;
            // Button state is recomputed from the loaded model, so it follows the status after
            // each reload.
            UpdateButtons(AttendanceModel.IsCancellable, AttendanceModel.CheckStatusIfForApproval(_loggedInId), AttendanceModel.StatusCode == StatusEnum.ApprovalStatusEnum.DRAFT);
            // The fetched project list is passed in together with the approval flag to build the
            // approval details.
            ApprovalDetailsModel = AttendanceModel.GetProjectTimesheetApprovalDetails(IsForApproval, projects.Data);
        }

        private async void OnSubmitTimesheet()
        {
            // The new List copies the references, so it holds the same TimesheetItemModel objects
            // as AttendanceModel.Items. The id stamped on them below therefore also changes the
            // loaded items.
            var request = new TimesheeteRequestDto()
            {
                ProjectItems = new List<TimesheetItemModel>(AttendanceModel.Items),
                IsDraft = false
            };

            // Blocks a second submit or delete while one is still in flight.
            if (IsBusy) return;
            IsBusy = true;
            SubmitActions.Invoke(ResourceClient<object>.Loading());

            try
            {
                foreach (var item in request.ProjectItems)
                {
                    // Each item gets the timesheet id parsed as an int, so an Id of "42" becomes
                    // 42. A non-numeric id throws here, inside the try, and is reported as an
                    // error before any request is sent.
                    item.ProjectTimesheetId = int.Parse(AttendanceModel.Id);
                }
                var response = await _attendanceRepository.EditTimesheetRequest(AttendanceModel.Id, request);
                // This instance's own subscription catches this message and flags a reload.
                MessagingCenter.Send<BaseViewModel>(this, "SubmitTimesheetDetailChanges");
                SubmitActions.Invoke(ResourceClient<object>.Success(response, response.Message));
            }
            catch (Exception ex)
            {
                SubmitActions.Invoke(ResourceClient<object>.Error(ex.Message));
            }

            IsBusy = false;
        }

        public async void OnDeleteDraftTimesheet()
        {
            // Without a stored id there is nothing to delete, and no prompt is shown.
            if (string.IsNullOrEmpty(AttendanceModel.Id)) return;

            var response = await Application.Current.MainPage.DisplayAlert(StringConstants.DELETE_DRAFT_POPUP_TITLE, StringConstants.DELETE_APPLICATION_CONFIRMATION, "Ok", "Cancel");
            if (!response) return;

            // Checked only after the prompt. A second confirmation is therefore ignored while the
            // first delete is still running.
            if (IsBusy) return;
            SubmitActions.Invoke(ResourceClient<object>.Loading());
            IsBusy = true;

            try
            {
                var deleteResponse = await _attendanceRepository.DeleteDraftProjectTimeSheet(AttendanceModel.Id);
                
                // Only the id is sent, wrapped in a plain AttendanceModel, under the same message
                // name that the shift and overtime screens use.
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
                    // The cancel response is not read. The message is fixed text, and the model
                    // sent below is the one loaded before the cancel.
                    await _attendanceRepository.CancelProjectTimesheetRequest(_routeModel.DetailId);
                    message = "Request successfully cancelled.";
                    MessagingCenter.Send<BaseViewModel, ProjectTimeSheetModel>(this, "UpdateAttendanceDetailChanges", AttendanceModel);
                    break;
                case DetailActionEnum.APPROVE:
                    // Approve and reject go by the route's approval id together with the entered
                    // Remarks.
                    var approveResponse = await _attendanceRepository.ApproveApplication(_routeModel.ApprovalId, Remarks);
                    message = approveResponse.Message;
                    break;
                case DetailActionEnum.REJECT:
                    var rejectResponse = await _attendanceRepository.RejectApplication(_routeModel.ApprovalId, Remarks);
                    message = rejectResponse.Message;
                    break;
            }

            // Every action ends by reloading the detail; approvals and rejections also tell the
            // approver list, as the shift screen does.
            IsRefreshing = true;
            if (action != DetailActionEnum.CANCEL) MessagingCenter.Send<BaseViewModel, string>(this, "UpdateAttendanceApprovalDetailChanges", _routeModel.ApprovalId);

            return message;
        }
        #endregion
    }
}
