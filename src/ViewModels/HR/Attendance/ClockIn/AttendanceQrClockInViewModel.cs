/*
 * Posts a clock-in for an indicator code supplied by the caller, using the last known location,
 * and separately loads every clock indicator without filtering on IsEnabled. Results go back to
 * the page through the SubmitActions callback, which must be set before ProcessRequest runs.
 * Unlike the plain clock-in model, it posts without first checking that location services are on.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.Models.Dtos;
using DaltaLio.RestApiClient;
using DaltaLio.Repository.HR;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using DaltaLio.Models.Common.Query;
using System.Windows.Input;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.ViewModels.HR.Attendance.ClockIn
{
    public class AttendanceQrClockInViewModel : BaseViewModel
    {
        private readonly AttendanceRepository _attendanceRepository;
        public ObservableCollection<ClockIndicatorModel> Indicators { get; set; }

        public Action<ResourceClient<object>> SubmitActions;

        public ICommand LoadIndicatorsCommand => new Command(OnLoadIndicators);

        public AttendanceQrClockInViewModel(bool isLoadItems = true)
        {
            _attendanceRepository = new AttendanceRepository();
            Indicators = new ObservableCollection<ClockIndicatorModel>();
            IsRefreshing = true;
        }

        async void OnLoadIndicators()
        {
            // Skips only while a fetch is running and IsRefreshing is still set; a failed request
            // is swallowed and both flags are still cleared afterwards.
            if (IsFetching && IsRefreshing)
                return;
            
            IsFetching = true;
            try
            {
                var response = await _attendanceRepository.GetAttendanceIndicator();
                Indicators.Clear();
                Indicators.AddRange(response.Data);
            }
            catch (Exception)
            {
                
            }

            IsRefreshing = false;
            IsFetching = false;
        }

        /// <summary>
        /// Sends Loading, posts the code with the last known location, then reports Success with
        /// the server message or Error with the exception message; a null location ends up in the
        /// Error branch. IsBusy blocks a second submit while one is running.
        /// </summary>
        public async void ProcessRequest(string code)
        {
            if (IsBusy) return;
            IsBusy = true;
            
            SubmitActions(ResourceClient<object>.Loading());

            try
            {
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
