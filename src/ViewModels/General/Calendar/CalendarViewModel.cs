/*
 * Drives a month calendar view: it builds six day-type filters, all selected at start, and loads
 * the dates to mark for the shown month and selected filters from the repository. OnLoadItems
 * reports Loading, then Success through GetDataActions, which must be assigned before any load,
 * and guards against overlapping fetches with IsFetching. RefreshItems and OnFilter only set
 * IsRefreshing, while ChangeMonth loads directly.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using DaltaLio.Helpers;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Filter;
using DaltaLio.Repository.General;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.General.Calendar
{
    public class CalendarViewModel : BaseViewModel
    {
        private readonly CalendarRepository _calendarRepository;
        private ObservableCollection<DateTime> _activities;
        /// <summary>
        /// Month being shown; starts at the current time and is replaced by ChangeMonth before each
        /// reload.
        /// </summary>
        private DateTime _dateTime = DateTime.Now;
        private string _filterNotif;
        private ObservableCollection<FilterModel> _filters;
        private ObservableCollection<FilterModel> _selectedFilters;
        public Action<ResourceClient<object>> GetDataActions;

        public CalendarViewModel()
        {
            _calendarRepository = new CalendarRepository();
            Activities = new ObservableCollection<DateTime>();
            LoadItemsCommand = new Command(OnLoadItems);
            Filters = new ObservableCollection<FilterModel>();
            SetupFilter();
        }

        public ObservableCollection<DateTime> Activities
        {
            get => _activities;
            set => SetProperty(ref _activities, value);
        }

        public string FilterNotif
        {
            get => _filterNotif;
            set => SetProperty(ref _filterNotif, value);
        }

        public ObservableCollection<FilterModel> Filters
        {
            get => _filters;
            set => SetProperty(ref _filters, value);
        }

        public ObservableCollection<FilterModel> SelectedFilters
        {
            get => _selectedFilters;
            set => SetProperty(ref _selectedFilters, value);
        }
        public ICommand LoadItemsCommand { get; }

        private void SetupFilter()
        {
            Filters.AddRange(new List<FilterModel>
            {
                new FilterModel { FilterKey = "Holiday", FilterTitle = "Holiday", IsSelected = true },
                new FilterModel { FilterKey = "Activity", FilterTitle = "Activity", IsSelected = true },
                new FilterModel { FilterKey = "Leave", FilterTitle = "Leave", IsSelected = true },
                new FilterModel { FilterKey = "Shift", FilterTitle = "Shift", IsSelected = true },
                new FilterModel { FilterKey = "RestDay", FilterTitle = "Rest Day", IsSelected = true },
                new FilterModel { FilterKey = "OffDay", FilterTitle = "Off Day", IsSelected = true }
            });
            // SelectedFilters starts as a new collection holding the same FilterModel objects as
            // Filters.
            SelectedFilters = new ObservableCollection<FilterModel>(Filters);
        }

        public void RefreshItems()
        {
            IsRefreshing = true;
        }

        /// <summary>
        /// Takes the caller's collection as is, so its IsSelected flags decide both the badge and
        /// the next query.
        /// </summary>
        public void OnFilter(ObservableCollection<FilterModel> selectedFilter)
        {
            SelectedFilters = selectedFilter;
            UpdateFilterBadge();
            IsRefreshing = true;
        }

        public void UpdateFilterBadge()
        {
            // Counts the selected entries against all filters: with 6 filters and 6 selected the
            // badge is "0", with 5 selected it is "*".
            var selectedItems = SelectedFilters.Where(p => p.IsSelected).ToList();
            FilterNotif = selectedItems.Count == Filters.Count ? "0" : "*";
        }

        /// <summary>
        /// As async void, callers such as ChangeMonth do not wait for the load, and the IsFetching
        /// check is what stops overlapping loads.
        /// </summary>
        public async void OnLoadItems()
        {
            // A second load while one is running returns at once, only clearing IsRefreshing.
            if (IsFetching)
            {
                IsRefreshing = false;
                return;
            }

            GetDataActions.Invoke(ResourceClient<object>.Loading());

            IsFetching = true;

            try
            {
                // The query carries _dateTime and SelectedFilters; result.Data replaces Activities
                // as a whole new collection.
                var result =
                    await _calendarRepository.GetCalendarIndicators(GetQueryParams());
                Activities = new ObservableCollection<DateTime>(result.Data);
                GetDataActions.Invoke(ResourceClient<object>.Success(result));
            }
            catch (Exception)
            {
                // Any exception still reaches the callback as Success with null data, and finally
                // resets both flags either way.
                GetDataActions.Invoke(ResourceClient<object>.Success(null));
            }
            finally
            {
                IsFetching = false;
                IsRefreshing = false;
            }
        }

        public void ChangeMonth(DateTime newDatetime)
        {
            _dateTime = newDatetime;
            OnLoadItems();
        }

        /// <summary>
        /// Builds the query string from the shown date and the chosen day types.
        /// </summary>
        private string GetQueryParams()
        {
            var queryModel = new QueryModel
            {
                Date = _dateTime,
                CalendarDayTypes = SelectedFilters
            };
            return queryModel.GetQueryString(true);
        }
    }
}
