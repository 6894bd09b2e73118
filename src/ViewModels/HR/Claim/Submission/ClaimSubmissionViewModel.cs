/*
 * Pages through claim submissions filtered by date range and status. OnLoadItems resets to page 1
 * and calls OnLoadMoreItems, which requests the current page, clears the list on page 1, appends
 * the results, records the server's page count and advances page. page and totalPageCount come
 * from the base view model. OnFilterChange updates the date range and status selection and sets
 * IsRefreshing, and GetQueryParams turns that state into the query string. UpdateClaimItem
 * replaces or removes the entry at EditingClaimModelIndex.
 */
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Leave;
using DaltaLio.Models.Filter;
using DaltaLio.Repository.HR;
using DaltaLio.ViewModels.Common;

using System;
using System.Collections.Generic;
using System.Linq;
using DaltaLio.Models.HR.Claim;
using DaltaLio.Helpers;
using System.Collections.ObjectModel;
using DaltaLio.RestApiClient;
using Xamarin.Forms;
using DaltaLio.Views.HR.Claim.Create;
using System.Windows.Input;

namespace DaltaLio.ViewModels.HR.Claim.Submission
{
   public class ClaimSubmissionViewModel : BaseViewModel
    {
        public ClaimRepository claimRepository;
        private string _filterNotif;
        #region Obervable Models
        public ObservableCollection<ClaimModel> Claims { get; set; }
        public ObservableCollection<FilterModel> StatusFilters { get; set; }
        public ObservableCollection<FilterModel> SelectedStatusFilters { get; set; }
        public string FilterNotif { get => _filterNotif; set => SetProperty(ref _filterNotif, value); }
        private int _editingClaimModelIndex;
        public int EditingClaimModelIndex { get => _editingClaimModelIndex; set => SetProperty(ref _editingClaimModelIndex, value); }
        private ClaimModel _editingClaimModel;
        public ClaimModel EditingClaimModel { get => _editingClaimModel; set => SetProperty(ref _editingClaimModel, value); }
        #endregion
        #region Commands
        public ICommand LoadItemsCommand { get; }
        public ICommand LoadMoreItemsCommand { get; }

        #endregion
        /// <summary>
        /// The default range runs from the first day of the current month to now; on the 17th it
        /// covers the 1st to the 17th.
        /// </summary>
        private DateTime _startDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
        private DateTime _endDate = DateTime.Now;
        public ClaimSubmissionViewModel()
        {
            claimRepository = new ClaimRepository();
            Claims = new ObservableCollection<ClaimModel>();
            // StatusFilters is the full set that UpdateFilterBadge compares against;
            // SelectedStatusFilters starts from the same call and is replaced by OnFilterChange.
            StatusFilters = FilterModel.GetStatusFilters(Helpers.Enums.PageNavigationsEnum.PageModules.CLAIM);
            SelectedStatusFilters = FilterModel.GetStatusFilters(Helpers.Enums.PageNavigationsEnum.PageModules.CLAIM);
            LoadItemsCommand = new Command(OnLoadItems);
            LoadMoreItemsCommand = new Command(OnLoadMoreItems);
            EditingClaimModelIndex = -1;
            IsRefreshing = true;
        }

        private void OnLoadItems()
        {
            // IsFetching is checked before page is reset, so a running load keeps its page
            // counter.
            if (IsFetching) return;
            page = 1;
            OnLoadMoreItems();
        }

        private async void OnLoadMoreItems()
        {
            if (IsFetching)
            {
                return;
            }
            IsFetching = true;
            // EnableRefreshing is true only while page 1 is being loaded.
            EnableRefreshing = page == 1;
            try
            {
                // Stops past the last page: with PageCount 3, page becomes 4 after the third load
                // and later calls return here. Page 1 is always requested.
                if (page != 1 && page > totalPageCount)
                {
                    IsFetching = false;
                    return;
                }
                PaginatedListResponse<ClaimModel> claimResponse = await claimRepository.GetClaimSubmissions(GetQueryParams());
                if (page == 1)
                {
                    Claims.Clear();
                }
                foreach (ClaimModel claimModel in claimResponse.Results)
                {
                    // TempAmount uses BudgetAmount when Amount is zero or less.
                    claimModel.TempAmount = claimModel.Amount > 0 ? claimModel.Amount : claimModel.BudgetAmount;
                }
                Claims.AddRange(claimResponse.Results);
                totalPageCount = claimResponse.PageCount;
                IsEmpty = Claims.Count == 0;
                // page advances only after a successful load, so after a failure the next call
                // asks for the same page again.
                page++;
            }
            catch (Exception)
            {
                IsEmpty = Claims.Count == 0;
            }
            finally
            {
                IsFetching = false;
                IsRefreshing = false;
            }
        }

        public void UpdateClaimItem(ClaimModel claimModel, bool IsDelete = false)
        {
            // No edit in progress, or an index beyond the current list, makes the call a no-op.
            if (EditingClaimModelIndex == -1 || Claims.Count <= EditingClaimModelIndex)
            {
                return;
            }
            if (IsDelete)
            {
                Claims.RemoveAt(EditingClaimModelIndex);
                EditingClaimModelIndex = -1;
                EditingClaimModel = null;
                IsEmpty = Claims.Count == 0;
                return;
            }
            Claims[_editingClaimModelIndex] = claimModel;
            EditingClaimModelIndex = -1;
            EditingClaimModel = null;
        }

        public void OnFilterChange(DateTime? startDate, DateTime? endDate, ObservableCollection<FilterModel> statusArr)
        {
            if (startDate != null)
            {
                _startDate = (DateTime)startDate;
            }
            if (endDate != null)
            {
                _endDate = (DateTime)endDate;
            }
            // Null dates keep the previous ones, and an empty status list keeps the previous
            // selection and badge.
            if (statusArr.Count > 0)
            {
                SelectedStatusFilters = statusArr;
                UpdateFilterBadge();
            }
            // Only IsRefreshing is set here; this method does not start the request itself.
            IsRefreshing = true;
        }

        public void UpdateFilterBadge()
        {
            List<FilterModel> filteredStatus = SelectedStatusFilters.Where(p => p.IsSelected == true).ToList();
            // The badge is "0" when the selected count equals the number of statuses and "*"
            // otherwise; 4 of 5 selected gives "*".
            FilterNotif = filteredStatus.Count == StatusFilters.Count ? "0" : "*";
        }

        private string GetQueryParams()
        {
            var queryModel = new Models.Common.Query.QueryModel
            {
                PageSize = RestClient.PAGE_SIZE,
                PageNumber = page,
                StartDate = _startDate,
                EndDate = _endDate,
                StatusFilters = SelectedStatusFilters
            };
            return queryModel.GetQueryString(true);
        }
    }
}
