/*
 * Backs the page for creating or editing a project timesheet for one application date. Each row
 * holds a from and to time and a project, and rows are keyed by a GuId. It loads the project list
 * and, when an application id is given, the rows saved under that id. It then sends the rows as a
 * draft or a submission through the repository, and reports states through GetDataActions and
 * SubmitActions. Setting ApplicationDate moves every row onto the new date while keeping its clock
 * times. Rows marked IsNextDay end on the following day. SetSelectedProject and UpdateDateTime
 * rewrite a single row, and put it back at its index so the bound list refreshes.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.Models.HR.EmpProjectTimesheet;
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
    public class ApplyProjectTimesheetViewModel : BaseViewModel
    {
        
        /// <summary>
        /// The initializer matters. The constructor sets ApplicationDate before it assigns
        /// Requests, and that setter reads Requests through UpdateApplicationDate. Without an
        /// initial collection, construction would throw a NullReferenceException.
        /// </summary>
        private ObservableCollection<TimesheetItemModel> _requests = new ObservableCollection<TimesheetItemModel>();
        public ObservableCollection<TimeSheetProjectTypeModel> _projectlist = new ObservableCollection<TimeSheetProjectTypeModel>();
        private readonly AttendanceRepository _attendanceRepository;
        private readonly string _applicationId;
        private DateTime _applicationDate;
        private bool _isDraft;
        /// <summary>
        /// Set by GetProjectTimeSheetDetails and read by OnLoadItem to decide whether to report
        /// success.
        /// </summary>
        private bool _detailsLoadFailed;
        private TimeSpan _totalTime;
        public Action<ResourceClient<object>> SubmitActions;
        public Action<ResourceClient<object>> GetDataActions;
        public DateTime ApplicationDate
        {
            get { return _applicationDate; }
            // UpdateApplicationDate runs on every set, whether or not the date changed, so all
            // rows are re-dated each time.
            set { SetProperty(ref _applicationDate, value); UpdateApplicationDate(); }
        }

        public ObservableCollection<TimesheetItemModel> Requests
        {
            get => _requests; 
            set => SetProperty(ref _requests, value);
        }

        public ObservableCollection<TimeSheetProjectTypeModel> ProjectList
        {
            get => _projectlist;
            set => SetProperty(ref _projectlist, value);
        }

        public bool IsDraft
        {
            get { return _isDraft; }
            set { SetProperty(ref _isDraft, value); }
        }

        public TimeSpan TotalTime
        {
            get { return _totalTime; }
            set { SetProperty(ref _totalTime, value); }
        }

        public ApplyProjectTimesheetViewModel(string applicationId)
        {
            // Edit mode is on only for a non-null, non-empty application id.
            IsDraft = applicationId != null && applicationId.Length > 0;
            _attendanceRepository = new AttendanceRepository();
            _applicationId = applicationId;
            ApplicationDate = DateTime.Now;
            Requests = new ObservableCollection<TimesheetItemModel>();          
            ProjectList = new ObservableCollection<TimeSheetProjectTypeModel>();       
            IsEmpty = true;
        }
              
        /// <summary>
        /// A new GuId appends the row. A known GuId replaces the row at the same index.
        /// </summary>
        public void AddItem(TimesheetItemModel model)
        {
            TimesheetItemModel existingItem = Requests.FirstOrDefault(x => x.GuId == model.GuId);
            if (existingItem == null)
            {
                Requests.Add(model);
            }
            else
            {
                int index = Requests.IndexOf(existingItem);
                if (index >= 0)
                {
                    Requests[index] = model;
                }
            }
            IsEmpty = false;
        }

        /// <summary>
        /// Removes the first row whose GuId matches. An unknown guid leaves the list unchanged.
        /// </summary>
        public void DeleteItem(string guid)
        {
            TimesheetItemModel itemToRemove = Requests.FirstOrDefault(x => x.GuId == guid);
            if (itemToRemove != null)
            {
                int index = Requests.IndexOf(itemToRemove);
                if (index >= 0 && index < Requests.Count)
                {
                    Requests.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Rebuilds each row's times on ApplicationDate, keeping hour, minute and second but not
        /// milliseconds. For example, with ApplicationDate on 14 March, a row from 09:00 to 17:00
        /// becomes 14 March 09:00 to 14 March 17:00. A next-day row from 22:00 to 02:00 ends on 15
        /// March at 02:00. Rows are changed in place, not replaced.
        /// </summary>
        public void UpdateApplicationDate()
        {            
            if (Requests.Count > 0)
            {
                foreach (var item in Requests)
                {
                    var IsNextDay = item.IsNextDay;
                    var daysInMonth = DateTime.DaysInMonth(ApplicationDate.Year, ApplicationDate.Month);
                    item.FromDateTime = new DateTime(ApplicationDate.Year, ApplicationDate.Month,
                        ApplicationDate.Day, item.FromDateTime.Hour, item.FromDateTime.Minute, item.FromDateTime.Second);
                    if (IsNextDay)
                    {                        
                        // The month-end branch is needed because building a DateTime with a day
                        // past the end of the month throws ArgumentOutOfRangeException. For
                        // example, 31 January plus one gives day 32, which is greater than 31, so
                        // the next branch is taken.
                        if (ApplicationDate.Day + 1 > daysInMonth)
                        {                            
                            // AddDays handles the month and year rollover, so 31 December becomes
                            // 1 January of the next year. The day is then always the first.
                            var nextDay = ApplicationDate.AddDays(1);
                            item.ToDateTime = new DateTime(nextDay.Year, nextDay.Month,
                            1, item.ToDateTime.Hour, item.ToDateTime.Minute, item.ToDateTime.Second);
                        }
                        else
                        {                                                        
                            item.ToDateTime = new DateTime(ApplicationDate.Year, ApplicationDate.Month,
                            ApplicationDate.Day + 1, item.ToDateTime.Hour, item.ToDateTime.Minute, item.ToDateTime.Second);
                        }                        
                    }
                    else
                    {                      
                        item.ToDateTime = new DateTime(ApplicationDate.Year, ApplicationDate.Month,
                            ApplicationDate.Day, item.ToDateTime.Hour, item.ToDateTime.Minute, item.ToDateTime.Second);                        
                    }
                }                
            }
        }

        /// <summary>
        /// Replaces the matching row with a new object that carries only GuId, FromDateTime,
        /// ToDateTime, ProjectId and ProjectName from the model. Any other field, such as IsNextDay
        /// or ProjectTimesheetId, takes the new object's defaults. An unknown GuId does nothing.
        /// </summary>
        public void UpdateDateTime(TimesheetItemModel model)
        {
            TimesheetItemModel existingItem = Requests.FirstOrDefault(x => x.GuId == model.GuId);
            if (existingItem != null)
            {
                int index = Requests.IndexOf(existingItem);
                if (index >= 0)
                {
                    TimesheetItemModel timesheetItem = new TimesheetItemModel
                    {
                        GuId = model.GuId,
                        FromDateTime = model.FromDateTime,
                        ToDateTime = model.ToDateTime,
                        ProjectId = model.ProjectId,
                        ProjectName = model.ProjectName
                    };
                    Requests[index] = timesheetItem;
                }
            }
        }

        /// <summary>
        /// Does nothing when the project list is empty, when projectId is 0 or when guid is null or
        /// empty. If projectId is not in the list, the row takes the Name and Id of a newly
        /// constructed TimeSheetProjectTypeModel. Every row must have a non-null GuId, because
        /// Equals is called on each one.
        /// </summary>
        public void SetSelectedProject(string guid, int projectId)
        {
            if(ProjectList.Count > 0)
            {
                TimeSheetProjectTypeModel currentProject = new TimeSheetProjectTypeModel();                
                if(projectId != 0)
                {
                    TimeSheetProjectTypeModel project = ProjectList.FirstOrDefault(x => x.Id.Equals(projectId));
                    if (project != null)
                    {
                        currentProject = project;
                    }
                    if (!string.IsNullOrEmpty(guid))
                    {
                        List<TimesheetItemModel> timesheetItems = Requests.Where(x => x.GuId.Equals(guid)).ToList();
                        if (timesheetItems.Count > 0)
                        {
                            timesheetItems[0].ProjectName = currentProject.Name;
                            timesheetItems[0].ProjectId = currentProject.Id;
                            int index = Requests.IndexOf(timesheetItems[0]);
                            if (index >= 0)
                            {
                                // The same object is assigned back at its index so the collection
                                // raises a replace notification and the row is redrawn.
                                Requests[index] = timesheetItems[0];
                            }
                        }
                    }
                }                
            }
        }

        /// <summary>
        /// Same flow as the overtime page. A project-list failure is reported, but the saved
        /// details still load in the finally block. Success needs at least one project and details
        /// that did not fail.
        /// </summary>
        public async void OnLoadItem()
        {
            GetDataActions.Invoke(ResourceClient<object>.Loading());

            try
            {
                try
                {
                    var timesheetTypeResponse = await _attendanceRepository.GetProjectList();
                    ProjectList.AddRange(timesheetTypeResponse.Data);
                }
                catch (Exception)
                {
                    GetDataActions.Invoke(ResourceClient<object>.Error("Unable to retrieve project lists needed for requesting time sheet."));
                }
            }
            finally
            {
                // Details load after the project list because each loaded row looks up its project
                // name in ProjectList.
                await GetProjectTimeSheetDetails();
            }

            if (ProjectList.Count > 0 && !_detailsLoadFailed)
            {
                GetDataActions.Invoke(ResourceClient<object>.Success(null));
            }            
        }

        private async Task GetProjectTimeSheetDetails()
        {
            _detailsLoadFailed = false;
            if (string.IsNullOrEmpty(_applicationId)) return;           
            try
            {
                var response = await _attendanceRepository.GetTimeSheetDetails(_applicationId);
                var timesheetDetails = response.Data;
                // An empty Items list adds nothing, but IsEmpty and the hours message below still
                // run.
                if(timesheetDetails.Items.Count > 0)
                {
                    foreach(var data in timesheetDetails.Items)
                    {
                        data.GuId = Guid.NewGuid().ToString();
                        // _applicationId must be numeric here. Otherwise the conversion throws and
                        // the outer catch reports an error instead of loading the details.
                        data.ProjectTimesheetId = Convert.ToInt32(_applicationId);
                        // When the list is not empty, an item whose ProjectId is not in it gets an
                        // empty project name.
                        data.ProjectName = (ProjectList.Count == 0) ? "" : ProjectList.FirstOrDefault(x => x.Id == data.ProjectId)?.Name ?? "";                       
                    }
                    Requests.AddRange(timesheetDetails.Items);
                }                
                IsEmpty = Requests.Count == 0;
                // Broadcast with this view model as sender and no argument. It is sent only when
                // the details load without an exception.
                MessagingCenter.Send(this, "UpdateTimesheetHours");
            }
            catch (Exception)
            {
                _detailsLoadFailed = true;
                GetDataActions.Invoke(ResourceClient<object>.Error("Unable to retrieve time sheet details."));
            }
        }

        public ICommand SaveDraftCommand => new Command(OnSaveDraft);

        public ICommand DeleteDraftCommand => new Command(OnDeleteDraftTimeSheet);

        public ICommand SubmitCommand => new Command(OnSubmitShift);

        private void OnSaveDraft()
        {
            ProcessTimesheetRequest(true);
        }

        private void OnSubmitShift()
        {
            ProcessTimesheetRequest(false);
        }

        private async void ProcessTimesheetRequest(bool isDraft)
        {
            // The empty-list check comes before the busy check, so pressing with no rows always
            // reports an error.
            if (Requests.Count == 0)            
            {
                SubmitActions.Invoke(ResourceClient<object>.Error("No request to apply!"));
                return;
            }
            // The list is a copy of Requests, but it holds the same row objects.
            TimesheeteRequestDto requestDto = new TimesheeteRequestDto
            {
                ProjectItems = new List<TimesheetItemModel>(Requests),
                IsDraft = isDraft
            };
            if (IsBusy) return;
            IsBusy = true;
            SubmitActions.Invoke(ResourceClient<object>.Loading());
            try
            {
                if (!string.IsNullOrEmpty(_applicationId))
                {
                    // Because the rows are shared, this also sets ProjectTimesheetId on the rows
                    // shown on the page. A non-numeric id makes int.Parse throw a FormatException,
                    // which the catch below reports.
                    foreach (var item in requestDto.ProjectItems)
                    {
                        item.ProjectTimesheetId = int.Parse(_applicationId);
                    }
                    var response = await _attendanceRepository.EditTimesheetRequest(_applicationId, requestDto);
                    var input = response.Data;
                    // The edit path broadcasts a ProjectTimeSheetModel under two names. The
                    // new-application path below broadcasts an AttendanceModel under only the
                    // update name. Subscribers must register with the matching argument type.
                    MessagingCenter.Send<BaseViewModel, ProjectTimeSheetModel>(this, "SubmitTimesheetDetailChanges", input);
                    MessagingCenter.Send<BaseViewModel, ProjectTimeSheetModel>(this, "UpdateAttendanceDetailChanges", input);
                    SubmitActions.Invoke(ResourceClient<object>.Success(input, response.Message));
                }
                else
                {
                    var response = await _attendanceRepository.ApplyTimesheet(requestDto);
                    var input = response.Data;
                    MessagingCenter.Send<BaseViewModel, AttendanceModel>(this, "UpdateAttendanceDetailChanges", input);
                    SubmitActions.Invoke(ResourceClient<object>.Success(input, response.Message));
                }
            }
            catch (Exception ex)
            {
                // Failures are reported with the exception's message. Because the exception is
                // caught, IsBusy is always cleared afterwards.
                SubmitActions.Invoke(ResourceClient<object>.Error(ex.Message));
            }
            IsBusy = false;
        }

        /// <summary>
        /// Works only for an existing application, and only after the user confirms. On success it
        /// broadcasts an AttendanceModel that holds only the Id, and reports the string "delete" as
        /// its payload.
        /// </summary>
        public async void OnDeleteDraftTimeSheet()
        {
            if (string.IsNullOrEmpty(_applicationId)) return;
            // Show confirmation popup before deleting draft
            bool confirmation = await Application.Current.MainPage.DisplayAlert(
                StringConstants.DELETE_DRAFT_POPUP_TITLE,
                StringConstants.DELETE_APPLICATION_CONFIRMATION,
                 "Ok", "Cancel");
            if (!confirmation) return;

            // Deleting draft timesheet request
            if (IsBusy) return;
            SubmitActions.Invoke(ResourceClient<object>.Loading());
            IsBusy = true;
            try
            {
                var response = await _attendanceRepository.DeleteDraftProjectTimeSheet(_applicationId);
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
