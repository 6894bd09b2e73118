/*
 * Loads the monthly attendance summary for a chosen date into an observable list. The constructor
 * and each filter change set IsRefreshing. LoadItemsCommand resets to page 1 and fetches,
 * replacing the list contents once the response arrives. IsFetching and IsRefreshing together
 * decide when a new load is skipped.
 */
using DaltaLio.Models.Common.Query;
using DaltaLio.Repository.HR;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DaltaLio.Helpers;
using DaltaLio.Models.HR.Attendance;
using Xamarin.Forms;
using DaltaLio.ViewModels.Common;
using DaltaLio.RestApiClient;

namespace DaltaLio.ViewModels.HR.Attendance.TimeSheet
{
    public class AttendanceTimesheetViewModel : BaseViewModel
    {
        #region Fields
        private readonly AttendanceRepository _attendanceRepository;
        /// <summary>
        /// Starts at the current date, so the first load uses today.
        /// </summary>
        private DateTime _date = DateTime.Now;
        #endregion

        #region Attributes
        public ObservableCollection<AttendanceSummaryModel> Timesheets { get; set; }
        #endregion

        #region Commands
        public ICommand LoadItemsCommand { get; }
        #endregion

        #region Constructor
        public AttendanceTimesheetViewModel()
        {
            _attendanceRepository = new AttendanceRepository();
            LoadItemsCommand = new Command(OnLoadItems);
            Timesheets = new ObservableCollection<AttendanceSummaryModel>();
            IsRefreshing = true;
        }
        #endregion

        #region Methods
        /// <summary>
        /// Only the date is changed here. The load itself follows from IsRefreshing being set.
        /// </summary>
        public void OnFilterChange(DateTime startDate)
        {
            _date = startDate;
            IsRefreshing = true;
        }

        private void OnLoadItems()
        {
            // A command that arrives while a fetch is in flight is dropped.
            if (IsFetching) return;
            // Every command load starts again from page 1, and nothing here advances the page.
            page = 1;
            OnLoadMoreItems();
        }

        private async void OnLoadMoreItems()
        {
            // Skips only when both flags are set. A call made while fetching but not refreshing
            // still goes ahead.
            if (IsFetching && IsRefreshing) return;

            IsFetching = true;
            // EnableRefreshing is true only for page 1.
            EnableRefreshing = (page == 1);

            try
            {
                var response = await _attendanceRepository.GetTimeSheetMontly(GetQueryParams());

                // Cleared only after the response arrives, so the old rows stay visible during the
                // fetch and after a failure.
                if (page == 1) Timesheets.Clear();

                Timesheets.AddRange(response.Data);
                IsEmpty = Timesheets.Count == 0;
            }
            catch (Exception)
            {
                // On failure the current rows are kept, and only the empty state is recomputed.
                IsEmpty = Timesheets.Count == 0;
            }
            finally
            {
                // Both flags are reset in every outcome, so a failed load does not block the next
                // refresh.
                IsFetching = false;
                IsRefreshing = false;
            }
        }

        private string GetQueryParams()
        {
            // Sends only the date and the "monthly" type. The date range and paging are not part
            // of this query.
            return new QueryModel()
            {
                Date = _date,
                AttendanceType = "monthly"
            }.GetQueryString(true);
        }
        #endregion
    }
}
