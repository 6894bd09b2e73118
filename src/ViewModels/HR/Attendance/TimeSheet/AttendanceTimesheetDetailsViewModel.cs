/*
 * Shows one day's clocking transactions for an attendance summary, framed by a date header row and
 * a worked-hours footer row. Setting AttendanceSummaryModel builds those two rows from the
 * summary's shift date and hours. OnLoadItems then fetches the day's transactions by that date and
 * writes header, transactions and footer into Timesheet.
 */
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.Repository.HR;
using System;
using DaltaLio.Helpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using Constants = DaltaLio.Helpers.Constants.Constants;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.ViewModels.HR.Attendance.TimeSheet
{
    public class AttendanceTimesheetDetailsViewModel : BaseViewModel
    {
        private readonly AttendanceRepository _attendanceRepository;
        public ObservableCollection<EmployeeClockingTransactionModel> Timesheet { get; set; }
        public ICommand LoadItemsCommand => new Command(OnLoadItems);

        private AttendanceSummaryModel _attendancesummaryModel;


        /// <summary>
        /// Needs a non-null value, since the setter reads ShiftDate and InHours from it. Each
        /// assignment replaces both the header and footer rows, so the summary must be set before a
        /// load uses them.
        /// </summary>
        public AttendanceSummaryModel AttendanceSummaryModel
        {
            get => _attendancesummaryModel;
            set
            {
                SetProperty(ref _attendancesummaryModel, value);
                AttendanceHistoryDate = new EmployeeClockingTransactionModel
                {
                    IndicatorName = "DATE",
                    IsHeader = true,
                    HistoryDate = value.ShiftDate
                };
                AttendanceHistoryTotalHrs = new EmployeeClockingTransactionModel
                {
                    IndicatorName = "WORKED HOURS",
                    IsFooter = true,
                    TotalHrs = value.InHours
                };
            }
        }


        private EmployeeClockingTransactionModel _attendanceHistoryDate;

        public EmployeeClockingTransactionModel AttendanceHistoryDate
        {
            get => _attendanceHistoryDate;
            set => SetProperty(ref _attendanceHistoryDate, value);
        }

        private EmployeeClockingTransactionModel _attendanceHistoryTotalHrs;


        public EmployeeClockingTransactionModel AttendanceHistoryTotalHrs
        {
            get => _attendanceHistoryTotalHrs;
            set => SetProperty(ref _attendanceHistoryTotalHrs, value);
        }

        public AttendanceTimesheetDetailsViewModel(AttendanceSummaryModel summaryModel)
        {
            _attendanceRepository = new AttendanceRepository();
            Timesheet = new ObservableCollection<EmployeeClockingTransactionModel>();
            AttendanceSummaryModel = summaryModel;
            // IsRefreshing starts true and is cleared only at the end of OnLoadItems.
            IsRefreshing = true;
        }

        private async void OnLoadItems()
        {
            // A load is skipped only when a fetch is running and IsRefreshing is set at the same
            // time.
            if (IsFetching & IsRefreshing) return;
            IsFetching = true;

            try
            {
                // The shift date is sent as yyyy-MM-dd: a four-digit year, then a zero-padded
                // month and day.
                var response = await _attendanceRepository.GetTimeSheet(queryParams: $"date={string.Format("{0:yyyy-MM-dd}", AttendanceSummaryModel.ShiftDate)}");

                // The list is cleared and the date header put first only on the first page. The
                // footer row is appended after every batch of transactions.
                if (page == 1)
                {
                    Timesheet.Clear();
                    Timesheet.Add(AttendanceHistoryDate);
                }
                        
                Timesheet.AddRange(response.Data);
                Timesheet.Add(AttendanceHistoryTotalHrs);

            }
            catch (Exception ex)
            {

            }

            // Both flags are reset after the try block, so they clear whether the fetch succeeded
            // or threw.
            IsRefreshing = false;
            IsFetching = false;
        }
    }
}
