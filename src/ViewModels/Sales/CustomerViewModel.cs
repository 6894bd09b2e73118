/*
 * Loads business partners page by page for a searchable list, five records per request, sorted
 * ascending by outstanding amount. LoadItemsCommand restarts at page 1 and LoadMoreItemsCommand
 * appends the next page. Both share the IsFetching flag, so only one request runs at a time, and
 * the inherited page and totalPageCount counters decide when paging stops. The search text feeds
 * both the API query string and a database filter built in GetQueryOptions.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Query;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Models.Dtos;
using DaltaLio.Repository.Sales;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Web;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales
{
    public class CustomerViewModel : BaseViewModel
    {
        private readonly BusinessPartnerRepository _businessPartnerRepository;
        private ObservableCollection<BusinessPartnerModel> _businessPartnerList;
        private int _itemCount;

        public bool _isSearching;

        public string _searchString;

        private string _sortBy = "Asc";

        public bool _showRecordsFound;

        public ICommand LoadItemsCommand { get; }
        public ICommand LoadMoreItemsCommand { get; }
        public ICommand ShowHideSearchCommand { get; }
        public ICommand ClearSearchCommand { get; }

        public ObservableCollection<BusinessPartnerModel> BusinessPartnerList
        {
            get => _businessPartnerList;
            set
            {
                SetProperty(ref _businessPartnerList, value);
            }
        }

        public int ItemCount
        {
            get => _itemCount;
            set
            {
                SetProperty(ref _itemCount, value);
            }
        }

        public string SearchString
        {
            get => _searchString;
            set
            {
                SetProperty(ref _searchString, value);

                // Setting the text only toggles the records-found flag; it does not reload the
                // list.
                ShowRecordsFound = (SearchString != null && SearchString != "");
            }
        }

        public bool IsSearching
        {
            get => _isSearching;
            set
            {
                SetProperty(ref _isSearching, value);
            }
        }

        public bool ShowRecordsFound
        {
            get => _showRecordsFound;
            set
            {
                SetProperty(ref _showRecordsFound, value);
            }
        }

        public CustomerViewModel()
        {
            this.ShowHideSearchCommand = new Command(ShowHideSearch);
            this.ClearSearchCommand = new Command(ClearSearch);
            this.LoadItemsCommand = new Command(OnLoadItems);
            this.LoadMoreItemsCommand = new Command(OnLoadMoreItems);
            this._businessPartnerRepository = new BusinessPartnerRepository();
            this.BusinessPartnerList = new ObservableCollection<BusinessPartnerModel>();

            // The view model starts in the refreshing state with the search bar open.
            this.IsRefreshing = true;
            this.IsSearching = true;
        }

        private void OnLoadItems()
        {
            // A refresh requested during a fetch is dropped, and page is not reset.
            if (this.IsFetching) return;
            page = 1;
            this.OnLoadMoreItems();
        }

        async public void OnLoadMoreItems()
        {
            if (this.IsFetching)
            {
                return;
            }

            this.IsFetching = true;

            try
            {
                // Page 1 is always fetched; later pages stop once page passes totalPageCount. With
                // 3 pages, page becomes 4 after the third load and further calls return here. The
                // finally block still runs on this return.
                if (page != 1 && page > totalPageCount)
                {
                    this.IsFetching = false;

                    return;
                }

                PaginatedListResponse<BusinessPartnerModel> ItemsResponse = await this._businessPartnerRepository.GetList(this.GetQueryOptions());

                // Old items stay visible until the first page's response arrives; if the request
                // throws, both the list and page stay unchanged.
                if (page == 1)
                {
                    this.BusinessPartnerList.Clear();
                }

                this.BusinessPartnerList.AddRange(ItemsResponse.Results);

                // RecordCount is the server's total across all pages, not the size of this page.
                ItemCount = ItemsResponse.RecordCount;

                this.totalPageCount = ItemsResponse.PageCount;
                this.page++;
            }
            catch (Exception)
            {

            }
            finally
            {
                this.IsEmpty = this.BusinessPartnerList.Count == 0;

                this.IsFetching = false;
                this.IsRefreshing = false;
            }
        }

        private void ClearSearch()
        {
            this.SearchString = "";
        }

        private void ShowHideSearch()
        {
            this.IsSearching = !this.IsSearching;
            
            // Hiding the search bar also clears the text.
            if (!this.IsSearching)
            {
                this.ClearSearch();
            }
        }

        /// <summary>
        /// Sets query options based on users input via UI
        /// </summary>
        /// <returns></returns>
        private QueryOptions GetQueryOptions()
        {
            NameValueCollection queryCollection = HttpUtility.ParseQueryString(string.Empty);

            queryCollection["search"] = this.SearchString ?? "";
            queryCollection["sortOrder"] = this._sortBy;
            queryCollection["sortBy"] = "OutstandingAmount";

            QueryOptions queryOptions = new QueryOptions(new PageOptions(this.page, 5, false)).Api(queryCollection.ToString());

            // Single quotes are doubled inside the LIKE pattern, so O'Neil becomes '%O''Neil%'. An
            // empty search gives an empty filter, while a null search gives patterns of '%%'.
            string escapedSearch = (this.SearchString ?? "").Replace("'", "''");

            var queryFilters = new List<QueryFilter>();
            queryFilters.Add(QueryFilter.Where((this.SearchString == "") ? "" : "CardName LIKE '%" + escapedSearch + "%' OR CardCode LIKE '%" + escapedSearch + "%'"));

            return queryOptions.Db(queryFilters);
        }
    }
}
