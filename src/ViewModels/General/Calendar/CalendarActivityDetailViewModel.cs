/*
 * Shows the details of one calendar activity, fetched by its id, and the approval details built
 * from them. Both commands fetch the same details through CalendarRepository, then set
 * CalendarModel and after it ApprovalDetailsModel. OnLoadItem is guarded by IsFetching and
 * IsRefreshing, while EditActivity is guarded by IsBusy. An exception in either fetch is caught,
 * and the models already shown stay in place.
 */
using System;
using System.Windows.Input;
using DaltaLio.Helpers;
using DaltaLio.Models.Common;
using DaltaLio.Models.General.Calendar;
using DaltaLio.Repository.General;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.General.Calendar
{
    public class CalendarActivityDetailViewModel : BaseViewModel
    {
        private readonly CalendarRepository _calendarRepository;

        private CalendarActivityModel _calendarActivityModel;
        /// <summary>
        /// The id of the activity that every fetch in this class sends to the repository.
        /// </summary>
        private string _calendarId = "";

        private CalendarActivityDetailsModel _calendarModel;
        public CalendarActivityDetailsModel CalendarModel
        {
            get => _calendarModel;
            set => SetProperty(ref _calendarModel, value);
        }

        private ApprovalDetailsModel _approvalDetailsModel;
        public ApprovalDetailsModel ApprovalDetailsModel
        {
            get => _approvalDetailsModel;
            set => SetProperty(ref _approvalDetailsModel, value);
        }

        public ICommand LoadItemCommand { get; }
        public ICommand EditActivityCommand { get; }

        public CalendarActivityDetailViewModel(string calendarId)
        {
            _calendarId = calendarId;
            _calendarRepository = new CalendarRepository();
            LoadItemCommand = new Command(OnLoadItem);
            EditActivityCommand = new Command(EditActivity);
            IsRefreshing = true;

        }

        private async void OnLoadItem()
        {
            // Returns only when a fetch is running and a refresh is also showing; either flag
            // alone lets the load go ahead.
            if (IsFetching & IsRefreshing) return;

            IsFetching = true;
            try
            {
                CalendarModel = (await _calendarRepository.GetCalendarActivityDetails(_calendarId)).Data;
                // GetApprovalDetails reads the model just assigned, so it must come after
                // CalendarModel is set.
                ApprovalDetailsModel = CalendarModel.GetApprovalDetails();
            }
            catch (Exception)
            {
            }
            // Both flags are cleared after success and after a caught failure alike.
            IsFetching = false;
            IsRefreshing = false;
        }

        private async void EditActivity()
        {
            // Stops a second tap from starting another fetch while one is pending.
            if (IsBusy) return;

            IsBusy = true;
            try
            {
                CalendarModel = (await _calendarRepository.GetCalendarActivityDetails(_calendarId)).Data;
                ApprovalDetailsModel = CalendarModel.GetApprovalDetails();
            }
            catch (Exception)
            {
            }

            IsBusy = false;
        }
    }
}
