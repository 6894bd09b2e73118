/*
 * Generic base for paged list screens. OnLoadItems restarts at page 1, and OnLoadMoreItems fetches
 * the next page through the overridable GetItems. It appends the results to Items and tracks the
 * page counter and total page count inherited from ApiViewModel. Search, date range and status
 * filters are kept here and mostly end by setting IsRefreshing to true, the flag a finished fetch
 * clears. IsFetching keeps two fetches from overlapping.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Filter;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Common
{
    public class ListViewModel<T> : ApiViewModel
    {
        #region FIELDS
        protected bool _hasPreReloadItem;
        public bool _isForceReload;
        private int itemCount;
        private string _searchString;
        private bool _isSearching;
        private bool _showRecordsFound;
        private string _filterNotif;
        /// <summary>
        /// The date range starts at the helper defaults and is sent with every query built by
        /// GetQueryModel.
        /// </summary>
        protected DateTime _startDate = DateTimeHelper.DefaultStartDateFilter();
        protected DateTime _endDate = DateTimeHelper.DefaultEndDateFilter();
        /// <summary>
        /// When false, subclasses set ItemCount themselves instead of taking the record count from
        /// each page.
        /// </summary>
        protected bool _autoPopulateData = true;
        #endregion

        #region PROPERTIES

        #region BINDABLE PROPERTIES

        public ObservableCollection<T> Items { get; set; }
        public ObservableCollection<FilterModel> StatusFilters { get; set; }
        public ObservableCollection<FilterModel> SelectedStatusFilters { get; set; }

        public int ItemCount
        {
            get => itemCount;
            set => SetProperty(ref itemCount, value);
        }

        public string SearchString
        {
            get => _searchString;
            set
            {
                SetProperty(ref _searchString, value);
                // Any non-null, non-empty search text turns ShowRecordsFound on; clearing it turns
                // it off.
                ShowRecordsFound = (_searchString != null && _searchString != "") ? true : false;
            }
        }

        public bool IsSearching
        {
            get => _isSearching;
            set => SetProperty(ref _isSearching, value);
        }

        public bool ShowRecordsFound
        {
            get => _showRecordsFound;
            set => SetProperty(ref _showRecordsFound, value);
        }

        public string FilterNotif
        {
            get => _filterNotif;
            set => SetProperty(ref _filterNotif, value);
        }

        public ICommand LoadItemsCommand { get; }
        public ICommand LoadMoreItemsCommand { get; }
        public ICommand ClearSearchCommand { get; }
        public ICommand ShowHideSearchCommand { get; }

        #endregion

        #endregion

        #region METHODS

        public ListViewModel()
        {
            Items = new ObservableCollection<T>();
            StatusFilters = new ObservableCollection<FilterModel>();
            SelectedStatusFilters = new ObservableCollection<FilterModel>();

            LoadItemsCommand = new Command(OnLoadItems);
            LoadMoreItemsCommand = new Command(OnLoadMoreItems);
            ClearSearchCommand = new Command(ClearSearch);
            ShowHideSearchCommand = new Command(ShowHideSearch);

            IsEmpty = false;
            // IsRefreshOnLoad is virtual and called from the base constructor, so an override runs
            // before the subclass constructor body and cannot rely on fields set there.
            IsRefreshing = IsRefreshOnLoad();
        }

        #region METHODS TO BE EXTENDED

        /// <summary>
        /// A null date keeps the current start date and sends no message; a refresh is requested
        /// either way.
        /// </summary>
        public void SetStartDateTime(DateTime? startFilterDate)
        {
            if (startFilterDate is not null)
            {
                _startDate = startFilterDate ?? DateTimeHelper.DefaultStartDateFilter();
                MessagingCenter.Send<BaseViewModel, DateTime?>(this, "ApprovalDefaultStartDateSet", startFilterDate);
            }

            IsRefreshing = true;
        }

        /// <summary>
        /// Subclasses override this to fetch the current page, usually with GetQueryModel. The base
        /// returns a null task, so awaiting it throws, and the catch in OnLoadMoreItems only
        /// updates IsEmpty.
        /// </summary>
        public virtual Task<PaginatedListResponse<T>> GetItems() => null;

        /// <summary>
        /// Runs once a fetched page is in Items, for subclasses that read the loaded rows.
        /// </summary>
        protected virtual void OnItemsLoaded() { }

        public virtual bool IsRefreshOnLoad() => true;

        /// <summary>
        /// Null dates keep the current range, and a null or empty status list keeps the current
        /// selection and badge.
        /// </summary>
        public void OnFilterChange(DateTime? startDate, DateTime? endDate, ObservableCollection<FilterModel> statusArr = null)
        {
            if (startDate is not null)
            {
                _startDate = (DateTime)startDate;
            }

            if (endDate is not null)
            {
                _endDate = (DateTime)endDate;
            }

            if (statusArr is not null && statusArr.Count > 0)
            {
                SelectedStatusFilters = statusArr;
                UpdateFilterBadge();
            }

            IsRefreshing = true;
        }

        /// <summary>
        /// Example: with four status filters, four selected gives "0" and three selected gives "*".
        /// </summary>
        public void UpdateFilterBadge()
        {
            var selectedFilters = SelectedStatusFilters.Where(p => p.IsSelected).ToList();
            var badge = selectedFilters.Count == StatusFilters.Count() ? "0" : "*";
            FilterNotif = badge;
        }

        #endregion

        #region REGULAR METHODS

        private void ClearSearch()
        {
            SearchString = "";
            ShowRecordsFound = false;
            IsRefreshing = true;
        }

        private void ShowHideSearch()
        {
            IsSearching = !IsSearching;
            if (!IsSearching)
            {
                ClearSearch();
            }
        }

        /// <summary>
        /// Finds applicationModel by IndexOf, so the equality rules of T apply. Action 1 removes it
        /// and updates IsEmpty; any other action replaces it with newModel in place. A missing item
        /// changes nothing, and exceptions are swallowed.
        /// </summary>
        public void OnEditItem(T newModel, T applicationModel, int action = 0)
        {
            try
            {
                if (applicationModel is not null)
                {
                    var indexPos = Items.IndexOf(applicationModel);
                    if (indexPos >= 0 && indexPos < Items.Count)
                    {
                        if (action == 1)
                        {
                            // delete record
                            Items.RemoveAt(indexPos);
                            IsEmpty = Items.Count == 0;
                            return;
                        }

                        // update record
                        Items[indexPos] = newModel;
                    }
                }
            }
            catch (System.Exception) { }
        }

        public virtual void OnLoadItems()
        {
            if (IsFetching) { return; }

            // Resetting page makes OnLoadMoreItems clear Items once the first page arrives.
            page = 1;
            OnLoadMoreItems();
        }

        public virtual async void OnLoadMoreItems()
        {
            if (IsFetching) { return; }

            IsFetching = true;

            try
            {
                // Example: with totalPageCount 3, page is 4 after pages 1 to 3 are loaded, so the
                // call stops here. The return still runs finally, which also clears IsRefreshing.
                if (page != 1)
                {
                    if (page > totalPageCount)
                    {
                        IsFetching = false;
                        return;
                    }
                }

                var items = await GetItems();

                // Clearing after the await keeps the old rows on screen until the new first page
                // has arrived.
                if (page == 1) { Items.Clear(); }

                Items.AddRange(items.Results);

                totalPageCount = items.PageCount;
                IsEmpty = Items.Count == 0;
                // Incremented only after a successful fetch, so a failed page is requested again
                // on the next call.
                page++;

                if (_autoPopulateData)
                {
                    ItemCount = items.RecordCount;
                }
                OnItemsLoaded();
            }
            catch (Exception)
            {
                IsEmpty = Items.Count == 0;
            }
            finally
            {
                IsFetching = false;
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// Reads page before OnLoadMoreItems increments it, so a GetItems override calling this
        /// asks for the page being loaded.
        /// </summary>
        protected QueryModel GetQueryModel()
        {
            return new QueryModel()
            {
                PageSize = RestApiClient.RestClient.PAGE_SIZE,
                PageNumber = page,
                StartDate = _startDate,
                EndDate = _endDate
            };
        }
        #endregion

        #endregion
    }
}
