/*
 * Shows a paged, searchable list of employees grouped under string keys. OnLoadItems restarts from
 * page 1 and clears the list, while OnLoadMoreItems appends the next page until the inherited page
 * counter passes the page count from the last response. Each request carries the page size, page
 * number and current search string, built by GetQueryParams. Clearing or closing the search
 * empties the search string and reloads from the first page.
 */
using DaltaLio.Models.Common;
using DaltaLio.Models.Common.Query;
using DaltaLio.Repository.General;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;
using DaltaLio.Helpers;
using Newtonsoft.Json;
using DaltaLio.Helpers.Enums;
using Xamarin.CommunityToolkit.Extensions;

namespace DaltaLio.ViewModels.General.Workforce
{
    public class EmployeeListPageViewModel : BaseViewModel
    {
        protected readonly WorkforceRepository teamsRepository;
        public ICommand LoadItemsCommand { get; }
        public ICommand LoadMoreItemsCommand { get; }
        public ICommand ShowHideSearchCommand { get; }
        public ICommand ClearSearchCommand { get; }
        /// <summary>
        /// Total record count from the last response, not the number of rows loaded so far.
        /// </summary>
        int itemCount = 0;
        public int ItemCount
        {
            set
            {
                SetProperty(ref itemCount, value);
            }
            get
            {
                return itemCount;
            }
        }
        string _searchString;
        public string SearchString
        {
            set
            {
                SetProperty(ref _searchString, value);
                // Any non-empty text, even whitespace alone, shows the records-found label.
                ShowRecordsFound = (_searchString != null && _searchString != "") ? true : false;
            }
            get
            {
                return _searchString;
            }
        }
        bool _isSearching;
        public bool IsSearching
        {
            set
            {
                SetProperty(ref _isSearching, value);
            }
            get
            {
                return _isSearching;
            }
        }

        bool _showRecordsFound = false;
        public bool ShowRecordsFound
        {
            set
            {
                SetProperty(ref _showRecordsFound, value);
            }
            get
            {
                return _showRecordsFound;
            }
        }

        public Action<ResourceClient<object>> GetActions;
        private string currentEmployeeCode;

        private ObservableCollection<ObservableGroupCollection<string, EmployeeDetailsModel>> _employees;

        public ObservableCollection<ObservableGroupCollection<string, EmployeeDetailsModel>> Employees
        {
            set
            {
                SetProperty(ref _employees, value);
            }
            get
            {
                return _employees;
            }
        }

        public EmployeeListPageViewModel()
        {
            Employees = new ObservableCollection<ObservableGroupCollection<string, EmployeeDetailsModel>>();
            teamsRepository = new WorkforceRepository();
            LoadItemsCommand = new Command(OnLoadItems);
            LoadMoreItemsCommand = new Command(OnLoadMoreItems);
            ShowHideSearchCommand = new Command(ShowHideSearch);
            ClearSearchCommand = new Command(ClearSearch);
            // Starts in the refreshing state; no load begins here.
            IsRefreshing = true;
        }
        void ClearSearch()
        {
            SearchString = "";
            ShowRecordsFound = false;
            OnLoadItems();
        }

        private void ShowHideSearch()
        {
            IsSearching = !IsSearching;
            if (!IsSearching)
            {
                // Closing the search panel clears the search and reloads, so the list goes back to
                // unfiltered.
                ClearSearch();
            }
        }

        private void OnLoadItems()
        {
            // Checked before page is reset, so a refresh during a load cannot change the page of
            // the request already in flight.
            if (IsFetching) return;
            page = 1;
            OnLoadMoreItems();
        }
        public virtual async void OnLoadMoreItems()
        {
            if (IsFetching)
            {
                return;
            }
            IsFetching = true;
            try
            {
                // For example, with a page count of 3 the third load leaves page at 4, and the
                // next call returns without making a request.
                if (page != 1)
                {
                    if (page > totalPageCount)
                    {
                        IsFetching = false;
                        IsRefreshing = false;
                        return;
                    }
                }
                else
                {
                    // The first page replaces the list instead of appending to it.
                    Employees.Clear();
                }
                var response = await teamsRepository.GetEmployeeList(GetQueryParams());
                Employees.AddRange(response.Results);
                totalPageCount = response.PageCount;
                ItemCount = response.RecordCount;
                // Advanced only after a successful response, so a failed page is requested again
                // on the next call.
                page++;
                return;
            }
            catch (Exception)
            {
            }
            finally
            {
                IsFetching = false;
                IsRefreshing = false;
                // After a failure ItemCount keeps its last value, so IsEmpty reflects the previous
                // load.
                IsEmpty = ItemCount == 0;
            }
        }

        public string GetQueryParams()
        {
            var queryParams = new QueryModel
            {
                PageSize = RestClient.PAGE_SIZE,
                PageNumber = page,
                SearchString = SearchString,
            };
            return queryParams.GetQueryString(true);         
        }
    }
}
