/*
 * Drives a form that requests a shift change, either as a new application or as an edit of the
 * draft whose application id was passed to the constructor. OnLoadItem fetches the selectable
 * shifts from AttendanceRepository and then lets GetShiftDetails fill the form from the saved
 * draft, so the shift list is in place before a draft's shift is matched against it. Saving as
 * draft and submitting both go through ProcessShiftRequest, which copies the chosen shift and day
 * type into RequestDto and then either edits the draft or creates a new application. Progress
 * reaches the view through the SubmitActions and GetDataActions callbacks, and successful changes
 * are also broadcast through MessagingCenter under named messages.
 */
using DaltaLio.Models.HR.Attendance;
using DaltaLio.Repository.HR;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using DaltaLio.Models.Dtos;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers;

namespace DaltaLio.ViewModels.HR.Attendance.Create
{
    public class ApplyChangeShiftViewModel : BaseViewModel
    { 
        #region Resource Client
        /// <summary>
        /// Receives save, submit and delete progress: each operation sends Loading first, then
        /// Success or Error. It is invoked without a null check, so a handler must be attached
        /// before any command runs.
        /// </summary>
        public Action<ResourceClient<object>> SubmitActions;
        /// <summary>
        /// Receives load progress from OnLoadItem and GetShiftDetails; it is also invoked without a
        /// null check.
        /// </summary>
        public Action<ResourceClient<object>> GetDataActions;
        #endregion

        #region Public Fields
        public ObservableCollection<AttendanceShiftTypeModel> ShiftNameTypes { get; set; }
        public ObservableCollection<AttendanceShiftDayTypeModel> ShiftDayTypes { get; set; }

        ShiftRequestDto _requestDto;
        public ShiftRequestDto RequestDto 
        {
            get => _requestDto;
            set
            {
                SetProperty(ref _requestDto, value);
            }
        }

        AttendanceShiftTypeModel _shiftTypeModel;
        public AttendanceShiftTypeModel ShiftTypeModel
        {
            get => _shiftTypeModel;
            set
            {
                SetProperty(ref _shiftTypeModel, value);
            }
        }

        AttendanceShiftDayTypeModel _shiftDayTypeModel;
        public AttendanceShiftDayTypeModel ShiftDayTypeModel
        {
            get => _shiftDayTypeModel;
            set
            {
                SetProperty(ref _shiftDayTypeModel, value);
            }
        }

        /// <summary>
        /// True when an application id was given, meaning an existing draft is being edited. The
        /// draft flag sent to the server comes from the command used, not from this property.
        /// </summary>
        bool _isDraft;
        public bool IsDraft
        {
            get => _isDraft;
            set
            {
                SetProperty(ref _isDraft, value);
            }
        }
        #endregion

        #region Command
        public ICommand SaveDraftCommand => new Xamarin.Forms.Command(OnSaveDraft);
        public ICommand DeleteDraftCommand => new Xamarin.Forms.Command(OnDeleteDraftChangeShift);
        public ICommand SubmitCommand => new Xamarin.Forms.Command(OnSubmitShift);
        #endregion

        #region private Properties
        readonly AttendanceRepository _attendanceRepository;
        /// <summary>
        /// Null and empty both mean "new application"; every branch in this class tests for both.
        /// </summary>
        readonly string _applicationId = "";
        #endregion

        public ApplyChangeShiftViewModel(string applicationId)
        {
            // For example, null or "" gives false, and any non-empty id gives true.
            IsDraft = (applicationId != null && applicationId.Length > 0);
            ShiftNameTypes = new ObservableCollection<AttendanceShiftTypeModel>();
            ShiftDayTypes = AttendanceShiftDayTypeModel.GetShiftTypes();
            // Defaults to the first day type so that ProcessShiftRequest has a Code to read even
            // if the user never picks one.
            ShiftDayTypeModel = ShiftDayTypes[0];
            // A new request starts at the current date and time and is replaced whole if a draft
            // loads.
            RequestDto = new ShiftRequestDto() { ShiftDate = DateTime.Now };
            _attendanceRepository = new AttendanceRepository();
            _applicationId = applicationId;
        }

        #region Commands
        void OnSaveDraft()
        {
            ProcessShiftRequest(true);
        }

        void OnSubmitShift()
        {
            ProcessShiftRequest(false);
        }
        #endregion

        #region Load Item
        public async void OnLoadItem()
        {
            GetDataActions(ResourceClient<object>.Loading());
            try
            {
                var shiftTypes = await _attendanceRepository.GetShiftTypes();
                ShiftNameTypes.AddRange(shiftTypes.Data);
                // An empty shift list from the server makes this index throw, and the catch
                // reports it as an error.
                ShiftTypeModel = ShiftNameTypes[0];
            }
            catch (Exception)
            {
                GetDataActions(ResourceClient<object>.Error("Unable to retrieve shift types needed for requesting change shift."));
            }
            finally
            {
                // The draft is loaded in finally so that it still runs when the shift types fail
                // to load; the shift match then simply finds nothing.
                await GetShiftDetails();
            }
            GetDataActions(ResourceClient<object>.Success(null, string.Empty));
        }

        async Task GetShiftDetails()
        {
            if (_applicationId == null || _applicationId == "")
            {
                return;
            }
            try
            {
                // Any failure here is reported as an error, leaving the fresh request with today's
                // date and empty text.
                var shiftResponse = await _attendanceRepository.GetShiftDetails(_applicationId);
                var shiftModel = shiftResponse.Data;
                // Only these three fields come from the draft; IsDraft, ShiftName and Day are
                // filled in at save time from the selections.
                RequestDto = new ShiftRequestDto { Reason = shiftModel.Reason, AdditionalComment = shiftModel.AdditionalComment, ShiftDate = shiftModel.ShiftDate };

                // The draft's ShiftName is matched against ShiftId; if nothing matches, the first
                // shift chosen in OnLoadItem stays selected.
                var shiftType = ShiftNameTypes.FirstOrDefault(x => x.ShiftId == shiftModel.ShiftName);
                if (shiftType != null)
                {
                    ShiftTypeModel = shiftType;
                }

                var shiftDayType = ShiftDayTypes.FirstOrDefault(x => x.Code == shiftModel.Day);
                if (shiftDayType != null)
                {
                    ShiftDayTypeModel = shiftDayType;
                }
            }
            catch (Exception)
            {
                GetDataActions(ResourceClient<object>.Error("Unable to retrieve details of the change shift draft."));
            }
        }
        #endregion

        #region Apply
        private async void ProcessShiftRequest(bool isDraft)
        {
            // Stops a second tap from starting another request while one is in flight.
            if (IsBusy)
                return;
            
            IsBusy = true;
            SubmitActions(ResourceClient<object>.Loading());
            try
            {
                RequestDto.IsDraft = isDraft;
                // If shift types never loaded, ShiftTypeModel is null here; the exception is
                // caught and reported through SubmitActions.
                RequestDto.ShiftName = ShiftTypeModel.ShiftId;
                RequestDto.Day = _shiftDayTypeModel.Code;

                // The edit path broadcasts an AttendanceShiftModel and the create path an
                // AttendanceModel under the same message name, so each subscriber receives only
                // the payload type it registered for.
                if (_applicationId != null && _applicationId != "")
                {
                    var response = await _attendanceRepository.EditShiftRequest(_applicationId, RequestDto);
                    MessagingCenter.Send<BaseViewModel, AttendanceShiftModel>(this, "SubmitChangeShiftDetailChanges", response.Data);
                    MessagingCenter.Send<BaseViewModel, AttendanceShiftModel>(this, "UpdateAttendanceDetailChanges", response.Data);
                    SubmitActions(ResourceClient<object>.Success(response.Data, response.Message));
                    // Needed because the return below skips the reset at the end of the method.
                    IsBusy = false;
                    return;
                }
                var requestResponse = await _attendanceRepository.ApplyChangeShift(RequestDto);
                MessagingCenter.Send<BaseViewModel, AttendanceModel>(this, "SubmitChangeShiftDetailChanges", requestResponse.Data);
                MessagingCenter.Send<BaseViewModel, AttendanceModel>(this, "CreateAttendanceChanges", requestResponse.Data);
                SubmitActions(ResourceClient<object>.Success(requestResponse.Data, requestResponse.Message));
            }
            catch (Exception ex)
            {
                SubmitActions(ResourceClient<object>.Error(ex.Message));
            }
            IsBusy = false;
        }
        #endregion

        #region Delete Draft
        public async void OnDeleteDraftChangeShift()
        {
            if (_applicationId == null || _applicationId == "")
                return;

            // Confirmation is asked before the busy check, so a dialog can appear while another
            // request is running and then be ignored.
            var confirm = await Application.Current.MainPage.DisplayAlert(StringConstants.DELETE_DRAFT_POPUP_TITLE, 
                StringConstants.DELETE_APPLICATION_CONFIRMATION, "OK", "Cancel");
            if (!confirm)
                return;

            if (IsBusy)
                return;

            SubmitActions(ResourceClient<object>.Loading());
            IsBusy = true;
            try
            {
                var response = await _attendanceRepository.DeleteDraftChangeShift(_applicationId);
                // Receivers get only the id, wrapped in a new AttendanceModel, to find and remove
                // the entry.
                MessagingCenter.Send<BaseViewModel, AttendanceModel>(this, "DeleteAttendanceDetailChanges", new AttendanceModel { Id = _applicationId });
                // The literal "delete" as Success data lets the view tell a deletion apart from a
                // save.
                SubmitActions(ResourceClient<object>.Success("delete", response.Message));
            }
            catch (Exception e)
            {
                SubmitActions(ResourceClient<object>.Error(e.Message));
            }
            IsBusy = false;
        }
        #endregion
    }
}
