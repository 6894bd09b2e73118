/*
 * Loads the paged list of attendance submissions and merges edited items back into it. GetItems
 * builds a query string from the current page, date range and selected status filters, then asks
 * the repository for that page. The list base class holds the paging state and the item
 * collection. EditItem takes a changed model, fills in display fields from the matching existing
 * entry, and passes both to the base.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Filter;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.Repository.HR;
using DaltaLio.ViewModels.Common;
using DaltaLio.RestApiClient;

namespace DaltaLio.ViewModels.HR.Attendance.Submission
{
    public class AttendanceSubmissionViewModel : 
        ListViewModel<AttendanceModel>
    {

        #region Fields
        private readonly AttendanceRepository _attendanceRepository;
        #endregion

        #region Constructor
        public AttendanceSubmissionViewModel()
        {
            _attendanceRepository = new AttendanceRepository();
            // The available and selected filters both start from the attendance module's status
            // filters, fetched by two separate calls.
            StatusFilters = FilterModel.GetStatusFilters(PageNavigationsEnum.PageModules.ATTENDANCE);
            SelectedStatusFilters = FilterModel.GetStatusFilters(PageNavigationsEnum.PageModules.ATTENDANCE);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Only type 0 gets fields filled in here. For any other type the model is passed to
        /// OnEditItem unchanged.
        /// </summary>
        public void EditItem(AttendanceModel attendanceModel, int type = 0)
        {
            // Any exception, including one from a null attendanceModel, is swallowed, so the
            // caller never learns that a merge failed.
            try
            {
                // The existing entry is matched by id and is null when no entry has that id.
                // OnEditItem receives it either way.
                var model = Items.FirstOrDefault(x => x.Id == attendanceModel.Id);
                if (type == 0 && model != null)
                {
                    // Keeps the name already shown in the list.
                    attendanceModel.AttendanceName = model.AttendanceName;
                    
                    if(attendanceModel is AttendanceShiftModel shiftModel)
                    {
                        // For a shift change the list date becomes the shift date, so a shift
                        // dated the 14th lists under the 14th. Other types keep the existing
                        // entry's application date.
                        attendanceModel.ApplicationDate = shiftModel.ShiftDate;
                    }
                    else
                    {
                        attendanceModel.ApplicationDate = model.ApplicationDate;
                    }
                }
                OnEditItem(attendanceModel, model, type);
            }
            catch (Exception)
            {
            }
        }

        public override async Task<PaginatedListResponse<AttendanceModel>> GetItems()
        {
            return await _attendanceRepository.GetAttendanceSubmissions(GetQueryParams());

        }

        /// <summary>
        /// PageSize is fixed by RestClient, while page, _startDate and _endDate come from the list
        /// base state.
        /// </summary>
        private string GetQueryParams()
        {
            return new QueryModel()
            {
                PageSize = RestClient.PAGE_SIZE,
                PageNumber = page,
                StartDate = _startDate,
                EndDate = _endDate,
                StatusFilters = SelectedStatusFilters
            }.GetQueryString(true);
        }

        #endregion
    }
}
