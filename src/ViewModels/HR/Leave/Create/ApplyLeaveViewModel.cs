/*
 * Backs a screen for applying for leave or editing a saved draft, holding the form state and
 * calling LeaveRepository for lookups, duration and submission. OnLoadItem fills the half-day
 * choices and leave types, then loads any draft, clinics and illnesses. Changing the dates, type
 * or half-day flag asks the server for the duration again, and changing the type fetches that
 * type's reasons. Results reach the view through the SubmitActions and GetDataActions callbacks,
 * which must be assigned before loading or submitting. Saving a draft and submitting share one
 * path that validates, builds a request DTO, creates or updates depending on the application id,
 * and broadcasts the result through MessagingCenter.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models;
using DaltaLio.Models.Common;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Filter;
using DaltaLio.Models.HR.Claim;
using DaltaLio.Models.HR.Leave;
using static DaltaLio.Models.HR.Leave.LeaveApplicationDtos;
using DaltaLio.Repository.HR;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using BaseViewModel = DaltaLio.ViewModels.Common.BaseViewModel;
using MvvmHelpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.HR.Leave.Create
{
    /// <summary>
    /// FileItems, IsBusy and ReloadFileItems are inherited, and the attachment list feeds both the
    /// mandatory-attachment check and the request DTO.
    /// </summary>
    public class ApplyLeaveViewModel : FileViewModel
    {
        private readonly LeaveRepository _leaveRepository;

        public ObservableCollection<LeaveSummaryTypeModel> LeaveTypes { get; set; }
        public ObservableCollection<FilterModel> HalfDayTypes { get; set; }
        public ObservableCollection<LeaveReasonModel> LeaveReasons { get; set; }
        /// <summary>
        /// Holds the fetched reasons for the current leave type, while LeaveReasons is what the
        /// picker shows: either a copy of these or only the emergency option.
        /// </summary>
        public ObservableCollection<LeaveReasonModel> NonEmergencyLeaveReasons { get; set; }
        public ObservableCollection<ClinicModel> Clinics { get; set; }
        public ObservableCollection<IllnessModel> Illnesses { get; set; }

        private DateTime _leaveStartDate;
        private DateTime _leaveEndDate;
        private decimal _durationTaken;
        private LeaveSummaryTypeModel _leaveType;
        private FilterModel _halfDayType;
        private bool _isNotEmergencyLeave;
        private LeaveReasonModel _leaveReason;
        private string _leaveReasonWarningMsg;
        private bool _showLeaveReasonWarningMsg;
        private ClinicModel _selectedClinic;
        private IllnessModel _selectedIllness;
        /// <summary>
        /// These draft fields keep values read from a saved application so they can be matched once
        /// the clinic, illness and reason lists arrive, since those load separately.
        /// </summary>
        private string _draftIllness = "";
        private string _draftClinic = "";
        private string _leaveApplicationId = "";
        private string _draftReason = "";
        /// <summary>
        /// Incremented on every duration request, so that only the most recent request may write
        /// DurationTaken.
        /// </summary>
        private int _durationRequestId;

        private string _reason = "";
        public string Reason
        {
            get { return _reason; }
            set { SetProperty(ref _reason, value); }
        }

        public DateTime LeaveStartDate
        {
            get { return _leaveStartDate; }
            set
            {
                SetProperty(ref _leaveStartDate, value);
                // Keeps the end date from falling before the start date, and assigning
                // LeaveEndDate also starts its own duration recompute.
                if (value > LeaveEndDate)
                    LeaveEndDate = value;

                // The start date decides whether the type's emergency window applies, so the
                // reason list is rebuilt on every change.
                UpdateLeaveReason();
                ComputeDurationTaken();
            }
        }

        public DateTime LeaveEndDate
        {
            get { return _leaveEndDate; }
            set
            {
                SetProperty(ref _leaveEndDate, value);
                ComputeDurationTaken();
            }
        }

        public decimal DurationTaken
        {
            get { return _durationTaken; }
            set
            {
                SetProperty(ref _durationTaken, value);
                // A half day can be offered only for a duration of at most one day; for example, a
                // duration of 2 turns both half-day flags off, and 1 with AllowHalfDay turns
                // IsHalfDayAllowed on.
                IsHalfDayAllowed = _durationTaken <= 1 && LeaveType != null && LeaveType.AllowHalfDay;
                IsHalfDayIndicatorAllowed = IsHalfDayAllowed && IsHalfDay && _durationTaken <= 1 && LeaveType != null && LeaveType.AMPMIndication;
            }
        }

        public LeaveSummaryTypeModel LeaveType
        {
            get { return _leaveType; }
            set
            {
                // Reassigning the same type does nothing, so no reasons are refetched and the
                // half-day flag is kept.
                if (value != _leaveType)
                {
                    SetProperty(ref _leaveType, value);
                    // Resetting the half-day flag starts a recompute of its own; the request
                    // counter makes the later call on the next lines the one whose result is kept.
                    IsHalfDay = false;
                    LeaveReason = null;
                    GetLeaveReasons();
                    ComputeDurationTaken();
                }
            }
        }

        public FilterModel HalfDayType
        {
            get { return _halfDayType; }
            set { SetProperty(ref _halfDayType, value); }
        }

        public bool IsNotEmergencyLeave
        {
            get { return _isNotEmergencyLeave; }
            set { SetProperty(ref _isNotEmergencyLeave, value); }
        }

        public LeaveReasonModel LeaveReason
        {
            get { return _leaveReason; }
            set { SetProperty(ref _leaveReason, value); }
        }

        public string LeaveReasonWarningMsg
        {
            get { return _leaveReasonWarningMsg; }
            set { SetProperty(ref _leaveReasonWarningMsg, value); }
        }

        public bool ShowLeaveReasonWarningMsg
        {
            get { return _showLeaveReasonWarningMsg; }
            set { SetProperty(ref _showLeaveReasonWarningMsg, value); }
        }

        public ClinicModel SelectedClinic
        {
            get { return _selectedClinic; }
            set { SetProperty(ref _selectedClinic, value); }
        }

        public IllnessModel SelectedIllness
        {
            get { return _selectedIllness; }
            set { SetProperty(ref _selectedIllness, value); }
        }

        private string _additionalComment = "";
        public string AdditionalComment
        {
            get { return _additionalComment; }
            set { SetProperty(ref _additionalComment, value); }
        }

        private bool _hasReliefStaff;
        public bool HasReliefStaff
        {
            get { return _hasReliefStaff; }
            set { SetProperty(ref _hasReliefStaff, value); }
        }

        private string _reliefStaff = "";
        public string ReliefStaff
        {
            get { return _reliefStaff; }
            set
            {
                // HasReliefStaff is derived from the text before it is stored, so null and empty
                // both count as having no relief staff.
                HasReliefStaff = value!="" && value!=null;
                SetProperty(ref _reliefStaff, value);
            }
        }

        private EmployeeDetailsModel reliefStaffModel;
        public EmployeeDetailsModel ReliefStaffModel
        {
            get { return reliefStaffModel; }
            set
            {
                // Picking an employee copies their name into ReliefStaff, which is the value sent
                // in the request; a null pick clears it.
                ReliefStaff = value == null ? "" : value.Name;
                 SetProperty(ref reliefStaffModel, value);
            }
        }

        bool sendAlert = false;
        public bool SendAlert
        {
            get { return sendAlert; }
            set { SetProperty(ref sendAlert, value); }
        }

        string alertMessage = "";
        public string AlertMessage
        {
            get { return alertMessage; }
            set { SetProperty(ref alertMessage, value); }

        }

        private bool _isHalfDay;
        public bool IsHalfDay
        {
            get { return _isHalfDay; }
            set
            {
                SetProperty(ref _isHalfDay, value);
                ComputeDurationTaken();
            }

        }

        private bool _isHalfDayAllowed;
        public bool IsHalfDayAllowed
        {
            get { return _isHalfDayAllowed; }
            set { SetProperty(ref _isHalfDayAllowed, value); }

        }

        private bool _isHalfDayIndicatorAllowed;
        public bool IsHalfDayIndicatorAllowed
        {
            get { return _isHalfDayIndicatorAllowed; }
            set { SetProperty(ref _isHalfDayIndicatorAllowed, value); }
        }

        private bool _isDraft;
        public bool IsDraft
        {
            get { return _isDraft; }
            set { SetProperty(ref _isDraft, value); }
        }

        /// <summary>
        /// Each read of these properties builds a new Command instance.
        /// </summary>
        public ICommand SaveDraftCommand => new Command(OnSaveDraft);
        public ICommand DeleteDraftCommand => new Command(OnDeleteDraftLeave);
        public ICommand SubmitLeaveCommand => new Command(OnSubmitLeave);
        public ICommand ToggleHalfDayCommand => new Command(() =>
        {
            IsHalfDay = !IsHalfDay;
        });

        /// <summary>
        /// Both callbacks are invoked without null checks, so the view must set them before
        /// loading, validating or submitting.
        /// </summary>
        public Action<ResourceClient<object>> SubmitActions;
        public Action<ResourceClient<object>> GetDataActions;

        public ApplyLeaveViewModel(string leaveApplicationId)
        {
            _leaveApplicationId = leaveApplicationId;
            // A non-empty id means an existing application is being edited, which later switches
            // submission to the update call and enables draft deletion.
            IsDraft = leaveApplicationId!=null && leaveApplicationId.Length > 0;

            _leaveRepository = new LeaveRepository();

            FileItems = new ObservableCollection<AttachmentFile>();
            LeaveTypes = new ObservableCollection<LeaveSummaryTypeModel>();
            LeaveReasons = new ObservableCollection<LeaveReasonModel>();
            NonEmergencyLeaveReasons = new ObservableCollection<LeaveReasonModel>();

            Clinics = new ObservableCollection<ClinicModel>();
            Illnesses = new ObservableCollection<IllnessModel>();
            HalfDayTypes = new ObservableCollection<FilterModel>();

            // LeaveType is still null here, so building the duration query throws inside the try
            // and the local day-count fallback is used.
            LeaveStartDate = DateTime.Today;
            LeaveEndDate = DateTime.Today;
        }

        private async void ComputeDurationTaken()
        {
            // Captures this call's number before awaiting, so a newer call started meanwhile can
            // be detected afterwards.
            var requestId = ++_durationRequestId;
            decimal duration = 0;
            // When the end is before the start, no request is made and the duration stays 0, which
            // validation later rejects.
            if (LeaveEndDate >= LeaveStartDate)
            {
                try
                {
                    var response = await _leaveRepository.GetLeaveDuration(GetQueryParams());
                    duration = response.Data;
                } catch(Exception) { 
                    // Any failure, including building the query, falls back to counting inclusive
                    // days: from the 1st to the 3rd gives 3 days, or 1.5 with a half day.
                    duration = (IsHalfDay ? 0.5m : 1) * ((LeaveEndDate - _leaveStartDate).Days + 1);
                }
            }

            // A slower response from an earlier change must not overwrite the result of a later
            // one, so stale results are dropped.
            if (requestId != _durationRequestId)
                return;

            DurationTaken = duration;
        }

        private bool CheckIfValidFields()
        {
            // This count excludes the end day: a start equal to the end gives 0, and from the 1st
            // to the 3rd gives 2 (1 with a half day).
            var days = (IsHalfDay ? 0.5 : 1) * LeaveEndDate.Subtract(LeaveStartDate).Days;

            // Checks run in order, and only the first failing check is reported through
            // SubmitActions.
            if (days < 0)
            {
                SubmitActions(ResourceClient<object>.Error("Invalid date duration."));
                return false;
            }

            if (LeaveType == null)
            {
                SubmitActions(ResourceClient<object>.Error("Please select a Leave Type."));
                return false;
            }

            if (LeaveType.AMPMIndication && IsHalfDayIndicatorAllowed && HalfDayType == null)
            {
                SubmitActions(ResourceClient<object>.Error("Please select a half day type."));
                return false;
            }

            // Compares the count computed above, not DurationTaken, against the remaining balance
            // of the selected type.
            if (days > LeaveType.Balance)
            {
                SubmitActions(ResourceClient<object>.Error("Exceeds on Leave remaining balance."));
                return false;
            }

            // A reason is required either when the type demands one or when the start date falls
            // in the emergency window, where the only option is "Emergency Leave".
            if ((LeaveType.ReasonIsMandatory || !IsNotEmergencyLeave) && LeaveReason == null)
            {
                SubmitActions(ResourceClient<object>.Error("Please select a reason."));
                return false;
            }

            if(LeaveType.AdditionalCommentsIsMandatory && AdditionalComment == "")
            {
                SubmitActions(ResourceClient<object>.Error("Please add a comment."));
                return false;
            }

            if(LeaveType.AttachIsMandatory && FileItems.Count == 0)
            {
                SubmitActions(ResourceClient<object>.Error("Please add an attachment"));
                return false;
            }

            // Only the date parts are compared, so leave starting earlier today still counts as
            // today and passes.
            if (!LeaveType.AllowBackDatedLeave && LeaveStartDate.Date<DateTime.Now.Date)
            {
                SubmitActions(ResourceClient<object>.Error("Leave date before current date is not allowed for this leave type."));
                return false;
            }

            // Catches a zero duration from the server or from a date range that was never
            // computed.
            if (DurationTaken == 0)
            {
                SubmitActions(ResourceClient<object>.Error("Leave duration is required."));
                return false;
            }

            return true;
        }

        private LeaveApplicationRequestDto GetRequestDto(bool isDraft) {
            // Also writes the Reason property as a side effect, so it mirrors the selected
            // reason's name or is empty.
            Reason = LeaveReason == null ? "" : LeaveReason.Name;
            // The AM and PM keys are "0" and "1", parsed to an int; the half-day type is sent only
            // when IsHalfDay is set and as 0 otherwise.
            var halfDayType = HalfDayType == null ? 0 : Int32.Parse(HalfDayType?.FilterKey);

            LeaveApplicationRequestDto requestDto =
                new LeaveApplicationRequestDto()
                {
                    LeaveType = LeaveType?.LeaveType??"",
                    HalfDay = IsHalfDay,
                    HalfDayType = IsHalfDay ? halfDayType : 0,
                    LeaveStartDate = LeaveStartDate,
                    LeaveEndDate = LeaveEndDate,
                    AdditionalComment = AdditionalComment,
                    Duration = DurationTaken,
                    Reason = Reason,
                    ClinicType = SelectedClinic!=null && SelectedClinic.Code!= null ? SelectedClinic.Code : "",
                    Illness = SelectedIllness != null && SelectedIllness.Code != null ? SelectedIllness.Code : "",
                    ReliefStaff = ReliefStaff,
                    AlertMessage=AlertMessage,
                    SendAlert=SendAlert,
                    IsDraft = isDraft,
                    AttachmentList = new AttachmentHelper().GetAttachmentsByDto(FileItems),
                };

            return requestDto;
        }

        private void OnSaveDraft() {
            ProcessApplyLeave(true);
        }

        private void OnSubmitLeave() {
            ProcessApplyLeave(false);
        }

        /*Other Methods*/
        public async void OnLoadItem()
        {
            // The view is told loading has started before anything is fetched.
            GetDataActions(ResourceClient<object>.Loading());

            try
            {
                ////HALF-DAY TYPES
                HalfDayTypes.Clear();
                // Half-day choices are fixed locally rather than fetched, and AM is preselected.
                HalfDayTypes.AddRange(new List<FilterModel>
                {
                    new FilterModel{FilterTitle="AM",FilterKey="0"},
                    new FilterModel{FilterTitle="PM",FilterKey="1"},
                });
                HalfDayType = HalfDayTypes[0];

                var leaveTypes = await _leaveRepository.GetLeaveTypes();
                LeaveTypes.Clear();
                // Duplicate leave names are collapsed, keeping the first entry for each name.
                LeaveTypes.AddRange(
                    leaveTypes.Data.GroupBy(t => t.LeaveName).Select(g => g.First()).ToList()
                );

                // Selecting the first type runs its setter, which fetches reasons and recomputes
                // the duration.
                if(LeaveTypes.Count > 0)
                    LeaveType = LeaveTypes[0];

                GetDataActions(ResourceClient<object>.Success(null,""));

            }
            catch (Exception ex)
            {
                GetDataActions(ResourceClient<object>.Error(ex.Message));
            }
            finally
            {
                // Runs even when loading types failed. The draft is awaited first so its clinic
                // and illness codes are stored before these two loaders start, as they are not
                // awaited and preselect from those codes.
                await GetLeaveDetails();
                GetLeaveClinics();
                GetLeaveIllnesses();
            }
        }

        public async void GetLeaveReasons()
        {
            try
            {
                var leaveReasons = await _leaveRepository.GetLeaveReasons(LeaveType == null ? "" : LeaveType.LeaveType);

                NonEmergencyLeaveReasons.Clear();

                // When a mandatory-reason type has no reasons on the server, a "No Reason"
                // placeholder is added so a reason can still be selected.
                if (leaveReasons.Data.Count == 0 && LeaveType!=null && LeaveType.ReasonIsMandatory) {
                    NonEmergencyLeaveReasons.Add(new LeaveReasonModel()
                    {
                        Name = "No Reason"
                    });
                }
                else {
                    // Reasons with the same name are collapsed, keeping the first.
                    NonEmergencyLeaveReasons.AddRange(
                   leaveReasons.Data.GroupBy(g => g.Name).Select(g => g.First()).ToList()
                    );
                }

                // Rebuilds the visible list from the fresh reasons; a failed fetch is ignored and
                // leaves the earlier lists in place.
                UpdateLeaveReason();
            }
            catch (Exception ex)
            {

            }
        }

        private void UpdateLeaveReason()
        {
            LeaveReasons.Clear();
            if (LeaveType!= null && LeaveType.AllowEmergencyLeave)
            {
                // The comparison includes the current time: with DaysBeforeLeaveStart 3 on the
                // 10th at noon, a start on the 12th is emergency leave, and one on the 14th is
                // not.
                if (LeaveStartDate <= DateTime.Now.AddDays(LeaveType.DaysBeforeLeaveStart))
                {
                    LeaveReasons.Add(new LeaveReasonModel { Name = "Emergency Leave" });
                    IsNotEmergencyLeave = false;
                }
                else
                {
                    LeaveReasons.AddRange(NonEmergencyLeaveReasons);
                    IsNotEmergencyLeave = true;
                }
            }
            else
            {
                LeaveReasons.AddRange(NonEmergencyLeaveReasons);
                IsNotEmergencyLeave = true;
            }

            // The saved draft reason is selected when present; otherwise the first available
            // reason is auto-selected, replacing any earlier choice.
            if (LeaveReasons.Count > 0)
                LeaveReason = LeaveReasons.FirstOrDefault(x => x.Name == _draftReason) ?? LeaveReasons[0];

            if (LeaveType != null)
            {
                // The message text is set for every non-null type but shown only when the type
                // allows emergency leave.
                ShowLeaveReasonWarningMsg = LeaveType.AllowEmergencyLeave;
                LeaveReasonWarningMsg = "Emergency Leave up to " + LeaveType.DaysBeforeLeaveStart.ToString() + " days from today";
            }
        }

        public async void GetLeaveClinics()
        {
            try
            {
                var leaveClinics = await _leaveRepository.GetLeaveClinics();
                Clinics.Clear();
                Clinics.AddRange(leaveClinics.Data); 

                if(_draftClinic!=null || _draftClinic!="")
                {
                    if(Clinics.Count>0)
                        SelectedClinic = Clinics.Where(x => x.Code == _draftClinic).FirstOrDefault();
                }
            }
            catch (Exception ex)
            {

            }
        }

        public async void GetLeaveIllnesses()
        {
            try
            {
                var leaveIllnesses = await _leaveRepository.GetLeaveIllness();
                Illnesses.Clear();
                Illnesses.AddRange(leaveIllnesses.Data);

                if (_draftIllness != null || _draftIllness != "")
                {
                    if (Illnesses.Count > 0)
                        SelectedIllness = Illnesses.Where(x => x.Code == _draftIllness).FirstOrDefault();
                }

            }
            catch (Exception ex)
            {

            }
        }

        private async Task GetLeaveDetails()
        {
            // Creating a new application has no saved details to load.
            if (_leaveApplicationId == null || _leaveApplicationId == "")
                return;

            try
            {
                var response = await _leaveRepository.GetLeaveApplicationDetails(_leaveApplicationId);
                var _leaveDetails = response.Data;

                /*Update VM*/
                AdditionalComment = _leaveDetails.AdditionalComment;
                ReliefStaff = _leaveDetails.ReliefStaff;

                // Setting the start date can push the end date forward, so it is restored first
                // and the saved end date then overwrites it.
                if(_leaveDetails.LeaveStartDate != null)
                    LeaveStartDate = (DateTime)_leaveDetails.LeaveStartDate;

                if (_leaveDetails.LeaveEndDate != null)
                    LeaveEndDate = (DateTime)_leaveDetails.LeaveEndDate;

                // Stored before the type is set so that the reason list rebuilt after the type's
                // reasons are fetched selects the saved reason.
                _draftReason = _leaveDetails.Reason;
                var leaveType = LeaveTypes.Where(x => x.LeaveType == _leaveDetails.LeaveType).FirstOrDefault();
                if (leaveType != null)
                    LeaveType = leaveType;

                // Matches against the current list directly, which covers the case where the type
                // did not change and so no reasons were refetched.
                var leaveReason = LeaveReasons.Where(x => x.Name == _leaveDetails.Reason).FirstOrDefault();
                if (leaveReason != null)
                    LeaveReason = leaveReason;

                // Must follow the type assignment, because the LeaveType setter resets IsHalfDay
                // to false.
                IsHalfDay = _leaveDetails.HalfDay;
                HalfDayType =  HalfDayTypes.PreselectFirst(_leaveDetails.HalfDayType.ToString()?? "");

                // Only stored here; GetLeaveClinics and GetLeaveIllnesses, started after this
                // method completes, use them for preselection.
                _draftClinic = _leaveDetails.ClinicType;
                _draftIllness = _leaveDetails.Illness;

                ReloadFileItems(_leaveDetails.AttachmentList, true);

            }
            catch (Exception ex)
            {
                GetDataActions(ResourceClient<object>.Error(ex.Message));
            }
        }

        private async void ProcessApplyLeave(bool isDraft)
        {
            // Validation runs before the busy check, so errors are still reported while a request
            // is in flight.
            if (!CheckIfValidFields())
                return;

            // Blocks a second tap from sending a duplicate submission.
            if (IsBusy)
                return;

            IsBusy = true;
            var request = GetRequestDto(isDraft);

            SubmitActions(ResourceClient<object>.Loading());
            try
            {
                BaseResponse<LeaveModel> res;
                // An existing id updates that application; otherwise a new one is created, whether
                // saved as draft or submitted.
                if (_leaveApplicationId != null && _leaveApplicationId != "")
                {
                    res = await _leaveRepository.SubmitLeaveApplication(_leaveApplicationId, request);
                }
                else {
                    res = await _leaveRepository.ApplyLeave(request);
                }

                // Fills a missing leave name from the selected type so listeners receive a
                // displayable record.
                if (res.Data.LeaveName == null)
                    res.Data.LeaveName = LeaveType.LeaveName;

                // Both messages carry the same record to any subscriber registered on
                // BaseViewModel.
                MessagingCenter.Send<BaseViewModel, LeaveModel>(this, "UpdateLeaveDetailChanges", res.Data);
                MessagingCenter.Send<BaseViewModel, LeaveModel>(this, "SubmitLeaveDetailChanges", res.Data);
                SubmitActions(ResourceClient<object>.Success(res.Data, res.Message));
            }
            catch (Exception ex)
            {
                SubmitActions(ResourceClient<object>.Error(ex.Message));
            }
            // Reached after both success and a caught error, which lets the next submission
            // through.
            IsBusy = false;
        }

        public async void OnDeleteDraftLeave()
        {
            // Only a saved draft can be deleted.
            if (_leaveApplicationId == null || _leaveApplicationId == "")
                return;

            // The user confirms before the busy check, and cancelling leaves everything unchanged.
            var result = await Application.Current.MainPage.DisplayAlert(StringConstants.DELETE_DRAFT_POPUP_TITLE, StringConstants.DELETE_APPLICATION_CONFIRMATION, "OK", "Cancel");
            if (!result)
                return;

            if (IsBusy)
                return;

            SubmitActions(ResourceClient<object>.Loading());
            IsBusy = true;

            try
            {
                var response = await _leaveRepository.DeleteDraftLeave(_leaveApplicationId);
                // Subscribers receive only the id of the deleted application.
                MessagingCenter.Send<BaseViewModel, LeaveModel>(this, "DeleteLeaveDetailChanges", new LeaveModel() { Id = _leaveApplicationId });

                // The "delete" payload lets the view tell a deletion apart from a submission
                // result.
                SubmitActions(ResourceClient<object>.Success("delete", response.Message));
            }
            catch (Exception ex)
            {
                SubmitActions(ResourceClient<object>.Error(ex.Message));
            }
            IsBusy = false;
        }

        private string GetQueryParams()
        {
            // Reads LeaveType.Code without a null check, so it throws while no type is selected;
            // the caller's catch turns that into the local estimate.
            var queryModel = new QueryModel()
            {
                StartDate = LeaveStartDate,
                EndDate = LeaveEndDate,
                LeaveTypeCode = LeaveType.Code,
                IsHalfDay = IsHalfDay
            };

            return queryModel.GetQueryString();
        }
    }
}
