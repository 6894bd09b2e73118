/*
 * Drives the clock-in screen: it loads the clock indicators the user may pick, shows today's
 * clocking transactions as a timeline, and posts a clock-in with the device location. OnLoadItems
 * starts OnLoadIndicators without awaiting it and then fetches today's timesheet, so both requests
 * run side by side. ProcessRequest reports its progress to the page through the SubmitActions
 * callback, which must be set before a submit, and sets IsRefreshing after a successful post.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.Models.Dtos;
using DaltaLio.Repository.HR;
using System;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using DaltaLio.Models.Common.Query;
using System.Windows.Input;
using DaltaLio.RestApiClient;
using System.Collections.Generic;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.ViewModels.HR.Attendance.ClockIn
{
    public class AttendanceClockInViewModel : BaseViewModel
    {
        private readonly AttendanceRepository _attendanceRepository;
        /// <summary>
        /// Today's clocking transactions as returned by the server, with their connector flags set
        /// by UpdateTimeLines.
        /// </summary>
        public ObservableCollection<EmployeeClockingTransactionModel> Timesheet { get; set; }

        /// <summary>
        /// Only the enabled indicators the user can choose; AllIndicators keeps every indicator and
        /// supplies the fallback shown when none is enabled.
        /// </summary>
        public ObservableCollection<ClockIndicatorModel> Indicators { get; set; }
        public ObservableCollection<ClockIndicatorModel> AllIndicators { get; set; }

        /// <summary>
        /// Starts true so the indicator area reads as loading until the first OnLoadIndicators call
        /// finishes.
        /// </summary>
        private bool _isFetchingIndicators = true;
        public bool IsFetchingIndicators
        {
            get => _isFetchingIndicators;
            set => SetProperty(ref _isFetchingIndicators, value);
        }

        private bool _isClockedInEnabled = true;
        public bool IsClockedInEnabled
        {
            get => _isClockedInEnabled;
            set => SetProperty(ref _isClockedInEnabled, value);
        }

        private ClockIndicatorModel _indicatorModel;
        public ClockIndicatorModel IndicatorModel
        {
            get => _indicatorModel;
            set => SetProperty(ref _indicatorModel, value);
        }

        /// <summary>
        /// Receives the Loading, Success and Error states of a submit; ProcessRequest calls it
        /// without a null check, so it must be assigned before any submit.
        /// </summary>
        public Action<ResourceClient<object>> SubmitActions;

        /// <summary>
        /// Each read of these properties builds a new Command instance.
        /// </summary>
        public ICommand SubmitCommand => new Command(OnSubmit);
        public ICommand LoadItemsCommand => new Command(OnLoadItems);
        public ICommand LoadIndicatorsCommand => new Command(OnLoadIndicators);

        public AttendanceClockInViewModel(bool isLoadItems = true)
        {
            _attendanceRepository = new AttendanceRepository();
            Timesheet = new ObservableCollection<EmployeeClockingTransactionModel>();
            AllIndicators = new ObservableCollection<ClockIndicatorModel>();
            Indicators = new ObservableCollection<ClockIndicatorModel>();
            IsRefreshing = true;
        }

        /// <summary>
        /// async void and not awaited by OnLoadItems, so it finishes independently of the timesheet
        /// load.
        /// </summary>
        async void OnLoadIndicators()
        {
            IsFetchingIndicators = true;
            try
            {
                var response = await _attendanceRepository.GetAttendanceIndicator();

                AllIndicators.Clear();
                AllIndicators.AddRange(response.Data);

                Indicators.Clear();
                // Only entries with IsEnabled true are offered for selection.
                Indicators.AddRange(response.Data.FindAll(x => x.IsEnabled == true));

                // With no enabled indicator the last entry of the full list is shown but clock-in
                // is switched off; for three indicators all disabled, the third is shown and
                // IsClockedInEnabled becomes false. With no indicators at all, IndicatorModel
                // keeps its previous value.
                if (Indicators.Count == 0)
                {
                    if (AllIndicators.Count > 0)
                    {
                        IndicatorModel = AllIndicators[AllIndicators.Count - 1];
                    }
                    IsClockedInEnabled = false;
                }
                else
                {
                    // Otherwise the first enabled indicator is preselected and clock-in is
                    // allowed.
                    IndicatorModel = Indicators[0];
                    IsClockedInEnabled = true;
                }

                // Broadcasts the full unfiltered list, sent as a BaseViewModel, to subscribers of
                // "UpdateClockinOptions".
                MessagingCenter.Send(this as BaseViewModel, "UpdateClockinOptions", response.Data);
            }
            catch (Exception)
            {
            }

            // Also reached after a failed request, which is swallowed and leaves the previous
            // lists and selection in place.
            IsFetchingIndicators = false;
        }

        async void OnLoadItems()
        {
            OnLoadIndicators();
            // Returns only when a fetch is running and a refresh is still pending; the indicator
            // load above has already started even then.
            if (IsFetching && IsRefreshing) return;

            IsFetching = true;
            try
            {
                var now = DateTime.Now;
                // Month and day are not zero-padded: a month of 3 and a day of 5 are written as
                // -3-5, not -03-05.
                var response = await _attendanceRepository.GetTimeSheet("date=" + now.Year + "-" + now.Month + "-" + now.Day);

                Timesheet.Clear();
                Timesheet.AddRange(response.Data);
                UpdateTimeLines();
            }
            catch (Exception)
            {

            }
            finally
            {
                // Runs on failure too, so the refresh state is always cleared.
                IsRefreshing = false;
                IsFetching = false;
            }
        }

        /// <summary>
        /// Sets the connector lines of a vertical timeline: every entry gets both lines, then the
        /// first loses its upper line and the last its lower line, and a single entry has neither.
        /// For three entries the first shows only its lower line, the middle both, the last only
        /// its upper line.
        /// </summary>
        void UpdateTimeLines()
        {
            // Flags are set on a copy, then Timesheet is cleared and refilled with the same items.
            ObservableCollection<EmployeeClockingTransactionModel> collection = new ObservableCollection<EmployeeClockingTransactionModel>(this.Timesheet);
            foreach (EmployeeClockingTransactionModel employeeClockingTransaction in collection)
            {
                employeeClockingTransaction.ShowLowerLine = true;
                employeeClockingTransaction.ShowUpperLine = true;
            }
            if (collection != null)
            {
                if (collection.Count == 1)
                {
                    collection[0].ShowLowerLine = false;
                    collection[0].ShowUpperLine = false;
                }
                else if (collection.Count > 1)
                {
                    collection[0].ShowUpperLine = false;
                    collection[collection.Count - 1].ShowLowerLine = false;
                }
            }
            this.Timesheet.Clear();
            this.Timesheet.AddRange(collection);
        }

        /// <summary>
        /// Does nothing while no indicator is selected.
        /// </summary>
        void OnSubmit()
        {
            if (IndicatorModel != null)
            {
                ProcessRequest(IndicatorModel.Code);
            }
        }

        /// <summary>
        /// Clocks in with the given indicator code. It returns quietly if location is off;
        /// otherwise it sends Loading, reads the last known location, posts latitude, longitude and
        /// code, and reports Success with the server message or Error with the exception message.
        /// IsBusy blocks overlapping submits and is cleared after the location check fails and
        /// after the try block.
        /// </summary>
        public async void ProcessRequest(string code)
        {
            if (IsBusy) return;
            IsBusy = true;
            var islocationEnabled = await LocationHelper.Instance.CheckIfLocationEnabled();

            if (!islocationEnabled)
            {
                IsBusy = false;
                return;
            }

            SubmitActions(ResourceClient<object>.Loading());

            try
            {
                // A null location throws when its coordinates are read below, which lands in the
                // Error branch.
                Location location =
                    await LocationHelper.Instance.GetLastKnowLocation();

                BaseResponse<EmployeeClockingTransactionModel> response = await _attendanceRepository.PostAttendance(
                    new ClockInRequestDto
                    {
                        Latitude = location.Latitude,
                        Longitude = location.Longitude,
                        Indicator = code
                    });

                // Success
                SubmitActions(ResourceClient<object>.Success(response, response.Message));

                // Set only after a successful post.
                IsRefreshing = true;
            }
            catch (Exception exc)
            {

                SubmitActions(ResourceClient<object>.Error(exc.Message));
            }

            IsBusy = false;
        }
    }
}
