using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using DaltaLio.Helpers;
using DaltaLio.Models.Filter;
using DaltaLio.Models.General.Calendar;
using DaltaLio.Models.Common;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Repository.General;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.General.Calendar
{
    /// <summary>
    /// Lists calendar events page by page for a chosen date and set of day-type filters.
    /// </summary>
    public class CalendarEventViewModel : BaseViewModel
    {
        private readonly CalendarRepository _calendarRepository;
        private ObservableCollection<FilterModel> _selectedFilters;
        public ObservableCollection<CalendarActivityModel> Events { get; set; }
        public ICommand LoadMoreItemsCommand { get; }
        public ObservableCollection<FilterModel> SelectedFilters
        {
            get => _selectedFilters;
            set => SetProperty(ref _selectedFilters, value);
        }

        private DateTime _dateTime = DateTime.Now;

        public CalendarEventViewModel()
        {
            _calendarRepository = new CalendarRepository();

            Events = new ObservableCollection<CalendarActivityModel>();
            SelectedFilters = new ObservableCollection<FilterModel>();
            LoadMoreItemsCommand = new Command(OnLoadMoreItems);
        }

        /// <summary>
        /// A new date or filter set restarts paging at page 1; IsBusy shows the loading state until
        /// the first page finishes.
        /// </summary>
        public async void OnLoadItemsAsync(DateTime newDateTime, ObservableCollection<FilterModel> filters)
        {
            _dateTime = newDateTime;
            SelectedFilters = filters;
            page = 1;
            IsBusy = true;
            await OnLoadMoreItems();
        }

        /// <summary>
        /// Command entry point; the parameter is ignored and the call is not awaited by the
        /// command.
        /// </summary>
        private async void OnLoadMoreItems(object obj)
        {
            await OnLoadMoreItems();
        }

        private async Task OnLoadMoreItems()
        {
            // If a fetch is already running, the call returns at once and that date or filter
            // change is not loaded.
            if (IsFetching) return;

            IsFetching = true;
            try
            {
                if (page != 1 && page > totalPageCount)
                {
                    IsFetching = false;
                    return;
                }

                var calendarEventsResponse = await _calendarRepository.GetCalendarEventDays(GetQueryParams());

                // Events from the earlier date are cleared only once the new first page has
                // arrived.
                if (page == 1) Events.Clear();

                Events.AddRange(calendarEventsResponse.Results);

                IsEmpty = Events.Count == 0;
                totalPageCount = calendarEventsResponse.PageCount;
                page++;
            }
            catch (Exception)
            {
                IsEmpty = Events.Count == 0;
            }
            finally
            {
                IsFetching = false;
                // IsBusy is cleared here, whether or not the first page loaded.
                if (IsBusy) IsBusy = false;
            }
        }

        private string GetQueryParams()
        {
            QueryModel queryModel = new QueryModel
            {
                PageSize = RestClient.PAGE_SIZE,
                PageNumber = page,
                Date = _dateTime,
                CalendarDayTypes = SelectedFilters,
            };
            return queryModel.GetQueryString();
        }
    }
}
