/*
 * Collects the fields of a new calendar activity and sends it as a draft or a final submission.
 * The constructor preloads reminder choices and the current user as an attendee, puts both dates
 * on the chosen day and picks default times. Dates and times are held separately and combined only
 * for display and for the request. ProcessCreateActivity validates, calls the repository, reports
 * through SubmitActions and broadcasts the saved details over MessagingCenter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Utilities;
using DaltaLio.Models.Common;
using DaltaLio.Models.General.Calendar;
using static DaltaLio.Models.General.Calendar.CalendarActivityDtos;
using DaltaLio.Repository;
using DaltaLio.Repository.General;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.General.Calendar
{
    public class CreateCalendarActivityViewModel : BaseViewModel
    {
        private readonly AuthRepository _authRepository;
        private readonly CalendarRepository _calendarRepository;

        private string _activityId;
        
        private bool _isSendAlert;
        private string _location;
        private string _remarks;
        private string _subject;

        /// <summary>
        /// Receives Loading, Success and Error results; it must be set before a save command runs.
        /// </summary>
        public Action<ResourceClient<object>> SubmitActions;
        private DateTime _displayEndDateTime;
        private DateTime _displayStartDateTime;
        private DateTime _endDate;
        private TimeSpan _endDateTime;
        private DateTime _startDate;
        private TimeSpan _startDateTime;

        public CreateCalendarActivityViewModel(DateTime selectedDate)
        {
            _calendarRepository = new CalendarRepository();
            _authRepository = new AuthRepository();
            
            Reminders = new ObservableCollection<CalendarReminderModel>(_calendarRepository.GetCalendarReminders());
            SelectedReminders = new ObservableCollection<CalendarReminderModel>();

            Attendees = new ObservableCollection<EmployeeDetailsModel>();
            var user = SessionManager.GetCurrentUser;

            // Attendees begins with the signed-in user when one exists, otherwise empty.
            if (user != null) user.Apply(currentUser => Attendees.Add(currentUser));

            // StartDate is set before EndDate, and SetTime runs last because it reads both dates
            // and may push them forward.
            StartDate = selectedDate;
            EndDate = selectedDate;
            SetTime();
        }

        public ObservableCollection<CalendarReminderModel> Reminders { get; set; }
        public ObservableCollection<EmployeeDetailsModel> Attendees { get; set; }
        public ObservableCollection<CalendarReminderModel> SelectedReminders { get; set; }

        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                SetProperty(ref _startDate, value);
                // Keeps the end date from falling before the start date; moving the start earlier
                // leaves the end alone.
                if (EndDate < value) EndDate = value;
            }
        }

        public DateTime EndDate
        {
            get => _endDate;
            set => SetProperty(ref _endDate, value);
        }

        public TimeSpan StartDateTime
        {
            get => _startDateTime;
            set
            {
                SetProperty(ref _startDateTime, value);
                // The display value is rebuilt only when the time changes, using StartDate as it
                // is at that moment; changing StartDate alone does not update it.
                DisplayStartDateTime = new DateTime(StartDate.Year, StartDate.Month, StartDate.Day) + _startDateTime;
            }
        }

        public TimeSpan EndDateTime
        {
            get => _endDateTime;
            set
            {
                SetProperty(ref _endDateTime, value);
                DisplayEndDateTime = new DateTime(EndDate.Year, EndDate.Month, EndDate.Day) + _endDateTime;
            }
        }

        public DateTime DisplayStartDateTime
        {
            get => _displayStartDateTime;
            set => SetProperty(ref _displayStartDateTime, value);
        }

        public DateTime DisplayEndDateTime
        {
            get => _displayEndDateTime;
            set => SetProperty(ref _displayEndDateTime, value);
        }

        public string Subject
        {
            get => _subject;
            set => SetProperty(ref _subject, value);
        }

        public string Remarks
        {
            get => _remarks;
            set => SetProperty(ref _remarks, value);
        }

        public string Location
        {
            get => _location;
            set => SetProperty(ref _location, value);
        }

        public bool IsSendAlert
        {
            get => _isSendAlert;
            set => SetProperty(ref _isSendAlert, value);
        }

        /// <summary>
        /// Each read of these properties creates a new Command around the same handler.
        /// </summary>
        public ICommand SaveDraftCommand => new Command(OnSaveDraft);
        public ICommand SubmitCommand => new Command(OnSubmitActivity);

        /// <summary>
        /// Default times: at 14:35 the start is 15:00 and the end 16:00. At 23:15 the start moves
        /// to 00:00 on the next day, which also drags EndDate along through StartDate's setter,
        /// giving an end of 01:00. At 22:10 the start is 23:00 and the end date moves one day for
        /// an end of 00:00.
        /// </summary>
        private void SetTime()
        {
            try
            { 
            if (DateTime.Now.Hour == 23)
            {
                StartDate = StartDate.AddDays(1);
                StartDateTime = new TimeSpan(0, 0, 0);
            }
            else
            {
                StartDateTime = new TimeSpan(DateTime.Now.Hour, 0, 0).Add(TimeSpan.FromHours(1));
            }

            if (StartDateTime.Hours == 23)
            {
                EndDate = EndDate.AddDays(1);
                EndDateTime = new TimeSpan(0, 0, 0);
            }
            else
            {
                EndDateTime = StartDateTime.Add(TimeSpan.FromHours(1));
            }
            }
            catch (Exception)
            {
            }
        }

        public void UpdateAttendees(List<EmployeeDetailsModel> employees)
        {
            Attendees.Clear();
            Attendees.AddRange(employees);
            // IsEmpty is recomputed here only; RemoveAttendee leaves it as it was.
            IsEmpty = Attendees.Count == 0;
        }

        public void RemoveAttendee(EmployeeDetailsModel attendee)
        {
            Attendees.Remove(attendee);
        }

        private void OnSaveDraft()
        {
            ProcessCreateActivity(true);
        }

        private void OnSubmitActivity()
        {
            ProcessCreateActivity(false);
        }

        private async void ProcessCreateActivity(bool isDraft)
        {
            var requestDto = GetRequestDto(isDraft);

            // Checks run in a fixed order: Subject and Location must be non-empty, then the
            // combined start must not be after the combined end; both fail before the IsBusy
            // check, so errors are shown even while a save is running.
            if (requestDto.Subject == null || requestDto.Subject == "" || requestDto.MeetingLocation == null ||
                requestDto.MeetingLocation == "")
            {
                SubmitActions.Invoke(ResourceClient<object>.Error("Please fill out all required fields."));
                return;
            }

            if (requestDto.StartDate > requestDto.EndDate)
            {
                SubmitActions.Invoke(ResourceClient<object>.Error("Invalid date and time duration."));
                return;
            }

            // Drops repeat taps while a save is in flight.
            if (IsBusy) return;

            IsBusy = true;
            SubmitActions.Invoke(ResourceClient<object>.Loading());

            try
            {
                var result = await _calendarRepository.SubmitCalendarActivity(requestDto);
                SubmitActions.Invoke(ResourceClient<object>.Success(result.Data, result.Message));
                // The sender type is given as BaseViewModel, so only subscribers registered with
                // that sender type and CalendarActivityDetailsModel receive the update.
                MessagingCenter.Send<BaseViewModel, CalendarActivityDetailsModel>(this, "UpdateCalendarDetailChanges", result.Data);
            }
            catch (Exception e)
            {
                SubmitActions.Invoke(ResourceClient<object>.Error(e.Message));
            }

            // Reset after the try/catch, so it is cleared on both success and error.
            IsBusy = false;
        }

        private CalendarActivityRequestDto GetRequestDto(bool isDraft)
        {
            // Joins each date with its time of day: StartDate on the 5th plus 15:00 gives 15:00 on
            // the 5th.
            var startDate = new DateTime(StartDate.Year, StartDate.Month, StartDate.Day) + StartDateTime;
            var endDate = new DateTime(EndDate.Year, EndDate.Month, EndDate.Day) + EndDateTime;
            var attendees = new List<string>();

            // Attendees are sent by their Code only.
            foreach (var employeeDetailsModel in Attendees) attendees.Add(employeeDetailsModel.Code);

            // RemindBefore uses only the first selected reminder's Value, or "0" when none is
            // chosen.
            return new CalendarActivityRequestDto
            {
                StartDate = startDate,
                EndDate = endDate,
                Remarks = Remarks,
                IsSent = IsSendAlert,
                IsDraft = isDraft,
                Subject = Subject,
                MeetingLocation = Location,
                RemindBefore = SelectedReminders.Count != 0 ? SelectedReminders[0].Value.ToString() ?? "" : "0",
                Attendees = attendees
            };
        }
    }
}
