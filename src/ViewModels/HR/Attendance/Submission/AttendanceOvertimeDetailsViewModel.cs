/*
 * Shows one overtime request in detail. It reuses the shift detail screen's setup and its approve
 * and reject handling, but loads, cancels, submits and deletes through the overtime endpoints. A
 * load fills AttendanceModel and derives the button states and approval panel from it. Submit and
 * draft deletion report progress through SubmitActions, first as loading and then as success or
 * error, and they announce results on MessagingCenter. This instance also subscribes to the submit
 * message, so its own submit flags a reload.
 */
using System;
using System.Collections.Generic;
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

namespace DaltaLio.ViewModels.HR.Attendance.Submission
{
    public class AttendanceOvertimeDetailsViewModel : AttendanceShiftDetailsViewModel
    {
        #region Fields
        private AttendanceOvertimeModel _attendanceModel;
        #endregion

        #region Properties
        /// <summary>
        /// Hides the base class's AttendanceModel of the same name, with its own backing field. The
        /// overtime methods below read and write only this property.
        /// </summary>
        public AttendanceOvertimeModel AttendanceModel
        {
            get => _attendanceModel;
            set => SetProperty(ref _attendanceModel, value);
        }
        #endregion

        #region Declare Command
        /// <summary>
        /// These hide the base commands. Each read of the property builds a new Command bound to
        /// the overtime handlers.
        /// </summary>
        public ICommand DeleteDraftCommand => new Command(OnDeleteDraftOT);
        public ICommand SubmitCommand => new Command(OnSubmitOT);
        #endregion

        #region Constructor
        /// <summary>
        /// The base constructor stores the route, creates the repository, copies IsForApproval and
        /// flags the first load. This constructor adds a second subscription so that an overtime
        /// submit also triggers a reload.
        /// </summary>
        public AttendanceOvertimeDetailsViewModel(DetailApprovalRouteModel routeModel) : base(routeModel)
        {
            //Update the detail from the EditAttendanceViewModel
            MessagingCenter.Subscribe<BaseViewModel, AttendanceOvertimeModel>(this, "SubmitOTDetailChanges", (_, updatedModel) =>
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
            var response = await _attendanceRepository.GetOvertimeDetails(_routeModel.DetailId);
            AttendanceModel = response.Data;
            // Button state comes from three inputs: whether the request can be cancelled, the
            // status check against the logged-in user's id, and whether the status is DRAFT. It is
            // recomputed on every reload.
            UpdateButtons(AttendanceModel.IsCancellable, AttendanceModel.CheckStatusIfForApproval(_loggedInId), AttendanceModel.StatusCode == StatusEnum.ApprovalStatusEnum.DRAFT);
            ApprovalDetailsModel = AttendanceModel.GetApprovalDetailsNew(IsForApproval);
        }

        protected override async Task<string> ProcessRequest(DetailActionEnum action)
        {
            // Only CANCEL is handled here. APPROVE and REJECT fall through to the base, which
            // calls the approval endpoints with the route's approval id, flags a reload and sends
            // the approval-list message.
            switch (action)
            {
                case DetailActionEnum.CANCEL:
                    return await Cancel();
                default:
                    return await base.ProcessRequest(action);
            }

            async Task<string> Cancel()
            {
                // Replaces the model with the one the server returns after cancelling, so the new
                // status is available before the reload.
                var response = await _attendanceRepository.CancelOvertimeRequest(_routeModel.DetailId);
                AttendanceModel = response.Data;
                IsRefreshing = true;
                // Unlike the base path, a cancel here sends only this detail message and no
                // approval-list message.
                MessagingCenter.Send<BaseViewModel, AttendanceOvertimeModel>(this, "UpdateAttendanceDetailChanges", AttendanceModel);
                return response.Message;
            }
        }

        private async void OnSubmitOT()
        {
            // The request is built before the busy check, so AttendanceModel must already be
            // loaded. The new List copies the references, so it holds the same
            // OvertimeRequestModel objects.
            var request = new OvertimeListRequestDto()
            {
                OvertimeDetails = new List<OvertimeRequestModel>(AttendanceModel.OvertimeList),
                IsDraft = false
            };
            // Blocks a second submit or delete while one is still in flight.
            if (IsBusy) return;
            IsBusy = true;
            SubmitActions.Invoke(ResourceClient<object>.Loading());

            try
            {
                var response = await _attendanceRepository.EditOvertimeRequest(AttendanceModel.Id, request);
                // This instance is subscribed to this message too, so the send flags its own
                // reload as well as informing other listeners.
                MessagingCenter.Send<BaseViewModel, AttendanceOvertimeModel>(this, "SubmitOTDetailChanges", response.Data);
                SubmitActions.Invoke(ResourceClient<object>.Success(response, response.Message));
            }
            catch (Exception ex)
            {
                // Failures surface only as the exception message. IsBusy is reset below in either
                // case.
                SubmitActions.Invoke(ResourceClient<object>.Error(ex.Message));
            }

            IsBusy = false;
        }

        public async void OnDeleteDraftOT()
        {
            // A model without an id has nothing stored to delete, so the method returns before
            // even showing the prompt.
            if (AttendanceModel.Id == null || AttendanceModel.Id == "") return;

            var response = await Application.Current.MainPage.DisplayAlert(StringConstants.DELETE_DRAFT_POPUP_TITLE, StringConstants.DELETE_APPLICATION_CONFIRMATION, "Ok", "Cancel");
            if (!response) return;

            // Checked only after the prompt. A second confirmation is therefore ignored while a
            // delete is still running.
            if (IsBusy) return;
            SubmitActions.Invoke(ResourceClient<object>.Loading());
            IsBusy = true;

            try
            {
                var deleteResponse = await _attendanceRepository.DeleteDraftOvertime(AttendanceModel.Id);

                // Listeners get a plain AttendanceModel that carries only the id. The shift and
                // timesheet screens send the same message name.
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
        #endregion
    }
}
