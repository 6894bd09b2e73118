/*
 * Loads calendar event days, page by page, into Events for a chosen date and set of day-type
 * filters. OnLoadItemsAsync stores a new selection, resets page to 1, raises _loadVersion, sets
 * IsBusy and calls the shared loader. LoadMoreItemsCommand calls the same loader for the next
 * page. The loader records _loadVersion before it fetches and drops any response that has gone
 * stale. Its finally block then runs it again for the newest selection, so only the latest date
 * and filters reach Events.
 */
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

        /// <summary>
        /// Defaults to the current time until OnLoadItemsAsync supplies a date.
        /// </summary>
        private DateTime _dateTime = DateTime.Now;
        /// <summary>
        /// Counts selection changes. For example, if it is 3 when a fetch starts and a new date
        /// raises it to 4, the response for 3 is discarded and page 1 is fetched for 4.
        /// </summary>
        private int _loadVersion;

        public CalendarEventViewModel()
        {
            _calendarRepository = new CalendarRepository();

            Events = new ObservableCollection<CalendarActivityModel>();
            SelectedFilters = new ObservableCollection<FilterModel>();
            LoadMoreItemsCommand = new Command(OnLoadMoreItems);
        }

        public async void OnLoadItemsAsync(DateTime newDateTime, ObservableCollection<FilterModel> filters)
        {
            _dateTime = newDateTime;
            SelectedFilters = filters;
            // Page 1 makes the next successful fetch clear Events before adding results.
            page = 1;
            _loadVersion++;
            IsBusy = true;
            await OnLoadMoreItems();
        }

        /// <summary>
        /// Command entry point; the parameter is ignored.
        /// </summary>
        private async void OnLoadMoreItems(object obj)
        {
            await OnLoadMoreItems();
        }

        private async Task OnLoadMoreItems()
        {
            // If a fetch is already running, the call returns at once; a date or filter
            // change made meanwhile is loaded once that fetch ends.
            if (IsFetching) return;

            IsFetching = true;
            var loadVersion = _loadVersion;
            try
            {
                // Past the first page, stops once page exceeds the server's count. With
                // totalPageCount 3, page 4 returns without a request, while page 1 is always
                // requested. The finally block still runs.
                if (page != 1 && page > totalPageCount)
                {
                    IsFetching = false;
                    return;
                }

                var calendarEventsResponse = await _calendarRepository.GetCalendarEventDays(GetQueryParams());
                // A newer selection arrived while this one was waiting, so this response is
                // ignored and finally loads the newer one.
                if (loadVersion != _loadVersion) return;

                if (page == 1) Events.Clear();

                Events.AddRange(calendarEventsResponse.Results);

                IsEmpty = Events.Count == 0;
                // Page advances only after a successful response, so a failed page is requested
                // again on the next call.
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
                // IsBusy is cleared here, whether or not the first page loaded, unless a newer
                // selection still has to be loaded.
                if (loadVersion != _loadVersion) await OnLoadMoreItems();
                else if (IsBusy) IsBusy = false;
            }
        }

        /// <summary>
        /// Builds the query from page size, the current page, the stored date and the selected
        /// filters.
        /// </summary>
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
