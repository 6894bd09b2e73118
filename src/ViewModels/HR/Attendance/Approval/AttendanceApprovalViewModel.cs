/*
 * Lists pending attendance approvals one page at a time and lets the user approve or reject each
 * one. The constructor stores the start date through the base list model and fills three module
 * filters, all selected, so the first fetch asks for every module. GetItems builds the query from
 * the current page, the date range and SelectedFilters, preferring the filter page's choice when
 * it has entries. Approve and reject both run ProcessRequest inside SubmitRunner, which calls the
 * repository and then drops the handled row from Items.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Filter;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.RestApiClient;
using DaltaLio.Repository.HR;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace DaltaLio.ViewModels.HR.Attendance.Approval
{
    public class AttendanceApprovalViewModel : ListViewModel<AttendanceApprovalStatusModel>
    {
        private readonly AttendanceRepository _attendanceRepository;
        /// <summary>
        /// The full set of module filters offered to the user; SetUpFilters fills it once.
        /// </summary>
        private ObservableCollection<FilterModel> _filters;
        public ObservableCollection<FilterModel> Filters
        {
            get => _filters;
            set => SetProperty(ref _filters, value);
        }
        /// <summary>
        /// The modules sent as AttendanceModules in the query string. It starts as the same
        /// collection as Filters, so all three are sent until a non-empty choice from the filter
        /// page replaces it.
        /// </summary>
        private ObservableCollection<FilterModel> _selectedFilters;
        public ObservableCollection<FilterModel> SelectedFilters
        {
            get => _selectedFilters;
            set => SetProperty(ref _selectedFilters, value);
        }

        public AttendanceApprovalViewModel(DateTime? startFilterDate)
        {
            _attendanceRepository = new AttendanceRepository();
            SetStartDateTime(startFilterDate);
            SetUpFilters();
        }

        /// <summary>
        /// Removes the first row whose Id equals approvalId and updates IsEmpty, so the empty state
        /// shows once the last row is handled. An unknown id changes nothing.
        /// </summary>
        public void DeleteItem(string approvalId)
        {
            var projectTimesheetDto = Items.FirstOrDefault(x => x.Id == approvalId);
            if (projectTimesheetDto != null)
            {

                var index = Items.IndexOf(projectTimesheetDto);
                if (index >= 0 && index < Items.Count)
                {
                    Items.RemoveAt(index);
                    IsEmpty = Items.Count == 0;
                }
            }
        }

        public override async Task<PaginatedListResponse<AttendanceApprovalStatusModel>> GetItems()
        {
            // The filter page's choice arrives through OnFilterChange as SelectedStatusFilters.
            if (SelectedStatusFilters.Count > 0) SelectedFilters = SelectedStatusFilters;
            // An empty SelectedStatusFilters keeps the previous selection, so clearing every
            // status on the filter page still queries with the last non-empty set.
            return await _attendanceRepository.GetAttendanceApproval(GetQueryParams());
        }

        /// <summary>
        /// The IsBusy check ignores a tap while another submission is still running.
        /// </summary>
        public async void OnRejectApplicationCommand(string approvalId, string remarks)
        {
            if (IsBusy) return;
            await SubmitRunner(ProcessRequest(DetailActionEnum.REJECT, approvalId, remarks), true);
        }

        public async void OnApproveApplicationCommand(string approvalId, string remarks)
        {
            if (IsBusy) return;
            await SubmitRunner(ProcessRequest(DetailActionEnum.APPROVE, approvalId, remarks), true);
        }


        /// <summary>
        /// Sends the decision for approvalId with the remarks and removes the row only after the
        /// call returns, so if the repository call throws the row stays listed. Any action other
        /// than REJECT or APPROVE makes no call and returns the default text.
        /// </summary>
        protected async Task<string> ProcessRequest(DetailActionEnum action, string approvalId, string remarks)
        {
            string message = "";

            switch (action)
            {
                case DetailActionEnum.REJECT:
                    var rr = await _attendanceRepository.RejectApplication(approvalId, remarks);
                    DeleteItem(approvalId);
                    message = rr.Message;
                    break;
                case DetailActionEnum.APPROVE:
                    var ra = await _attendanceRepository.ApproveApplication(approvalId, remarks);
                    DeleteItem(approvalId);
                    message = ra.Message;
                    break;
            }

            // Only an exact empty string falls back to the default text; a null Message is
            // returned as null.
            return message == "" ? "Application processed successfully." : message;
        }

        private void SetUpFilters()
        {
            // All three start selected, so until the filter page is used the query asks for every
            // module.
            Filters = new ObservableCollection<FilterModel>
            {
                new FilterModel
                {
                    FilterKey = "ChangeShiftApplication",
                    FilterTitle = "Change Shift Request",
                    IsSelected = true
                },
                new FilterModel
                {
                    FilterKey = "OvertimeApplication",
                    FilterTitle = "Overtime Request",
                    IsSelected = true
                },
                new FilterModel
                {
                    FilterKey = "ProjectTimesheetApplication",
                    FilterTitle = "Employee Project Time Sheet Request",
                    IsSelected = true
                }
            };

            // Assigns the same instance, not a copy, so toggling IsSelected on a Filters entry is
            // also seen through SelectedFilters.
            SelectedFilters = Filters;
        }

        /// <summary>
        /// Builds the query string for the current page; page, _startDate and _endDate come from
        /// the base list model and the page size is the client's fixed PAGE_SIZE.
        /// </summary>
        private string GetQueryParams()
        {
            return new QueryModel()
            {
                PageSize = RestClient.PAGE_SIZE,
                PageNumber = page,
                StartDate = _startDate,
                EndDate = _endDate,
                AttendanceModules = SelectedFilters
            }.GetQueryString(true);
        }
    }
}
