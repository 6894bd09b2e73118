/*
 * Backs the page for creating or editing an overtime application. It keeps an editable list of
 * overtime rows, each keyed by a GuId. It loads the shift types and, when an application id is
 * given, the rows already saved under that id. It then sends the list to the repository either as
 * a draft or as a submission. Progress and results reach the page only through two callbacks:
 * GetDataActions for loading, and SubmitActions for save, submit and delete. Each receives a
 * loading, error or success ResourceClient. A non-empty application id switches every step to edit
 * mode, and MessagingCenter messages announce saved or deleted applications.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.Repository.HR;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.HR.Attendance.Create
{
    public class ApplyOvertimeViewModel : BaseViewModel
    {
        /// <summary>
        /// Rows shown on the page. AddItem, DeleteItem and the popup editor all match rows by GuId,
        /// so every row needs its own GuId.
        /// </summary>
        public ObservableCollection<OvertimeRequestModel> Requests { get; set; }
        public ObservableCollection<AttendanceShiftTypeModel> ShiftNameTypes { get; set; }
        private readonly AttendanceRepository _attendanceRepository;
        private readonly string _applicationId;
        /// <summary>
        /// Set by GetOvertimeDetails and read by OnLoadItem, which reports success only when the
        /// details did not fail.
        /// </summary>
        private bool _detailsLoadFailed;
        /// <summary>
        /// Receives the loading, error and success states of save, submit and delete. It is invoked
        /// without a null check, so the page must assign it before running any command.
        /// </summary>
        public Action<ResourceClient<object>> SubmitActions;
        public Action<ResourceClient<object>> GetDataActions;

        private bool _isDraft;
        public bool IsDraft
        {
            get { return _isDraft; }
            set { SetProperty(ref _isDraft, value); }
        }

        public ApplyOvertimeViewModel(string applicationId)
        {
            // Edit mode is on only for a non-null, non-empty id. For example, null or "" gives
            // false and "42" gives true.
            IsDraft = applicationId != null && applicationId.Length > 0;
            _attendanceRepository = new AttendanceRepository();
            ShiftNameTypes = new ObservableCollection<AttendanceShiftTypeModel>();
            Requests = new ObservableCollection<OvertimeRequestModel>();
            _applicationId = applicationId;
            // The list starts empty and stays empty until AddItem runs or GetOvertimeDetails loads
            // saved rows.
            IsEmpty = true;
        }

        public void AddItem(OvertimeRequestModel newRequestModel)
        {
            // A GuId that is not in the list appends the row. A known GuId replaces the old row at
            // its index, so the edited row keeps its position and the collection raises a replace
            // notification.
            OvertimeRequestModel existingItem = Requests.FirstOrDefault(x => x.GuId == newRequestModel.GuId);
            if(existingItem == null)
            {
                Requests.Add(newRequestModel);
            }
            else
            {
                int index = Requests.IndexOf(existingItem);
                if(index >= 0)
                {
                    Requests[index] = newRequestModel;
                }
            }
            // Both branches leave at least one row, so the list can no longer be empty.
            IsEmpty = false;
        }

        public void DeleteItem(string guid)
        {
            // An unknown guid leaves the list unchanged, but IsEmpty is still recomputed.
            OvertimeRequestModel itemToRemove = Requests.FirstOrDefault(x => x.GuId == guid);
            if(itemToRemove != null)
            {
                int index = Requests.IndexOf(itemToRemove);
                if(index >= 0 && index < Requests.Count)
                {
                    Requests.RemoveAt(index);
                }
            }
            IsEmpty = Requests.Count == 0;
        }

        /// <summary>
        /// Reports Loading first. A failure to load shift types is reported as an error, yet the
        /// finally block still loads the application details. Success is reported only when at
        /// least one shift type arrived and the details did not fail. If the shift list comes back
        /// empty without an exception, neither success nor an error is sent.
        /// </summary>
        public async void OnLoadItem()
        {
            GetDataActions.Invoke(ResourceClient<object>.Loading());
            try
            {
                try
                {
                    var shiftTypeResponse = await _attendanceRepository.GetShiftTypes();
                    ShiftNameTypes.AddRange(shiftTypeResponse.Data);
                }
                catch (Exception)
                {
                    GetDataActions.Invoke(ResourceClient<object>.Error("Unable to retrieve shift types needed for requesting overtime."));
                }
            }
            finally
            {
                await GetOvertimeDetails();
            }
            
            if(ShiftNameTypes.Count > 0 && !_detailsLoadFailed)
            {
                GetDataActions.Invoke(ResourceClient<object>.Success(null));
            }            
        }

        private async Task GetOvertimeDetails()
        {
            // Cleared on every call, so a failure from an earlier load cannot block success on a
            // later one. A new application returns early with the flag left false.
            _detailsLoadFailed = false;
            if (_applicationId == null || _applicationId == "") return;            
            try
            {
                var response = await _attendanceRepository.GetOvertimeDetails(_applicationId);
                AttendanceOvertimeModel overtimeDetails = response.Data;
                foreach (OvertimeRequestModel item in overtimeDetails.OvertimeList)
                {
                    // Rows from the server get fresh GuIds so AddItem and DeleteItem can find
                    // them. ShiftCode is copied from ShiftName because the popup editor preselects
                    // a shift by comparing ShiftId with ShiftCode.
                    item.GuId = Guid.NewGuid().ToString();
                    item.ShiftCode = item.ShiftName;
                }
                Requests.AddRange(overtimeDetails.OvertimeList);
                IsEmpty = Requests.Count == 0;
            }
            catch (Exception)
            {
                _detailsLoadFailed = true;
                GetDataActions.Invoke(ResourceClient<object>.Error("Unable to retrieve the overtime request details."));
            }
        }

        /// <summary>
        /// Each read of these properties builds a new Command instance.
        /// </summary>
        public ICommand SaveDraftCommand => new Command(OnSaveDraft);

        public ICommand DeleteDraftCommand => new Command(OnDeleteDraftOvertime);

        public ICommand SubmitCommand => new Command(OnSubmitShift);

        private void OnSaveDraft()
        {
            ProcessShiftRequest(true);
        }

        private void OnSubmitShift()
        {
            ProcessShiftRequest(false);
        }

        /// <summary>
        /// Rejects an empty list before the busy check, so a user who presses with no rows always
        /// gets an error. With an application id, the edit endpoint is called and its
        /// AttendanceOvertimeModel is broadcast under two message names. Without one, the apply
        /// endpoint is called and its AttendanceModel is broadcast under one name. Subscribers
        /// receive these only if they registered with the same sender and argument types.
        /// </summary>
        private async void ProcessShiftRequest(bool isDraft)
        {
            if(Requests.Count == 0)
            {
                SubmitActions.Invoke(ResourceClient<object>.Error("No request to apply!"));
                return;
            }

            // The list is copied so that later changes to Requests do not change what is sent. The
            // row objects themselves are shared with Requests.
            OvertimeListRequestDto requestDto = new OvertimeListRequestDto
            {
                OvertimeDetails = new List<OvertimeRequestModel>(Requests),
                IsDraft = isDraft
            };
            // A second press while a request is running returns silently, without any callback.
            if (IsBusy) return;
            IsBusy = true;
            SubmitActions.Invoke(ResourceClient<object>.Loading());
            try
            {
                if (_applicationId != null && _applicationId != "")
                {
                    var response = await _attendanceRepository.EditOvertimeRequest(_applicationId, requestDto);
                    var input = response.Data;
                    MessagingCenter.Send<BaseViewModel, AttendanceOvertimeModel>(this, "SubmitOTDetailChanges", input);
                    MessagingCenter.Send<BaseViewModel, AttendanceOvertimeModel>(this, "UpdateAttendanceDetailChanges", input);
                    SubmitActions.Invoke(ResourceClient<object>.Success(input, response.Message));
                }
                else
                {
                    var response = await _attendanceRepository.ApplyOvertime(requestDto);
                    var input = response.Data;
                    MessagingCenter.Send<BaseViewModel, AttendanceModel>(this, "SubmitOTDetailChanges", input);
                    SubmitActions.Invoke(ResourceClient<object>.Success(input, response.Message));
                }                
            }
            catch(Exception ex)
            {
                // Any failure, from either endpoint or from sending the messages, is reported with
                // the exception's message. Because the exception is caught here, the busy flag
                // below is always cleared.
                SubmitActions.Invoke(ResourceClient<object>.Error(ex.Message));
            }
            IsBusy = false;
        }

        /// <summary>
        /// Works only for an existing application, and only after the user confirms the alert. On
        /// success it broadcasts an AttendanceModel that carries only the Id. The success payload
        /// is the string "delete", which lets the page tell this result apart from a saved
        /// application.
        /// </summary>
        public async void OnDeleteDraftOvertime()
        {
            if (_applicationId == null || _applicationId == "") return;
            
            // Show confirmation popup before deleting draft
            bool confirmation = await Application.Current.MainPage.DisplayAlert(
                StringConstants.DELETE_DRAFT_POPUP_TITLE,
                StringConstants.DELETE_APPLICATION_CONFIRMATION,
                 "OK", "Cancel");
            if (!confirmation) return;

            // Deleting draft overtime request
            if (IsBusy) return;
            SubmitActions.Invoke(ResourceClient<object>.Loading());
            IsBusy = true;
            try
            {
                var response = await _attendanceRepository.DeleteDraftOvertime(_applicationId);
                MessagingCenter.Send<BaseViewModel, AttendanceModel>(this, "DeleteAttendanceDetailChanges", new AttendanceModel { Id = _applicationId });
                SubmitActions.Invoke(ResourceClient<object>.Success("delete", response.Message));
            }
            catch (Exception ex)
            {
                SubmitActions.Invoke(ResourceClient<object>.Error(ex.Message));
            }
            IsBusy = false;
        }
    }
}
