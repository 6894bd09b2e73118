/*
 * Lists claim approvals within a date range, page by page, and lets the user approve or reject an
 * entry directly from the list. OnLoadItems resets to page 1 and hands off to OnLoadMoreItems.
 * OnLoadMoreItems fetches the next page with the current dates and advances the inherited page and
 * totalPageCount. OnFilterChange updates the date range and sets IsRefreshing. A successful
 * approve or reject removes the entry locally through DeleteItem instead of reloading.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Claim;
using DaltaLio.Repository.HR;
using DaltaLio.RestApiClient;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Constants = DaltaLio.Helpers.Constants.Constants;
using DaltaLio.ViewModels.Common;
using QueryParams = DaltaLio.Models.Common.Query.QueryModel;

namespace DaltaLio.ViewModels.HR.Claim.Approval
{
    public class ClaimApprovalViewModel : BaseViewModel
    {

        public ClaimRepository claimRepository;
        public ObservableCollection<ClaimApprovalStatusModel> Claims { get; set; }
        public ICommand LoadItemsCommand { get; }
        public ICommand LoadMoreItemsCommand { get; }
        public Action<ResourceClient<object>> SubmitActions;

        /// <summary>
        /// The default range runs from DateTimeHelper.DefaultStartDateFilter() to the moment of
        /// construction, and OnFilterChange can move either end.
        /// </summary>
        private DateTime _startDate = DateTimeHelper.DefaultStartDateFilter();
        private DateTime _endDate = DateTime.Now;

        public ClaimApprovalViewModel(DateTime? startFilterDate)
        {
            claimRepository = new ClaimRepository();
            // A supplied start date replaces the default and is broadcast on
            // ApprovalDefaultStartDateSet so subscribers receive the same start.
            if (startFilterDate != null)
            {
                _startDate = startFilterDate ?? DateTimeHelper.DefaultStartDateFilter();
                MessagingCenter.Send<BaseViewModel, DateTime?>(this, "ApprovalDefaultStartDateSet", startFilterDate);
            }
            Claims = new ObservableCollection<ClaimApprovalStatusModel>();
            LoadItemsCommand = new Command(OnLoadItems);
            LoadMoreItemsCommand = new Command(OnLoadMoreItems);
            // In demo mode IsRefreshing is left unset.
            if (!Constants.DEMO_GRADE)
                IsRefreshing = true;
        }

        /// <summary>
        /// Removes the first entry whose Id matches, and an unknown id leaves the list unchanged.
        /// IsEmpty is recomputed so that removing the last entry shows the list as empty.
        /// </summary>
        public void DeleteItem(string approvalId)
        {
            var claim = Claims.FirstOrDefault(x => x.Id == approvalId);
            if (claim != null)
            {

                var index = Claims.IndexOf(claim);
                if (index >= 0 && index < Claims.Count)
                {
                    Claims.RemoveAt(index);
                    IsEmpty = Claims.Count == 0;
                }
            }
            
        }

        /// <summary>
        /// Ignored while a fetch runs. Otherwise it restarts from page 1, so the next fetch clears
        /// the list.
        /// </summary>
        private void OnLoadItems()
        {
            if (IsFetching) return;
            page = 1;
            OnLoadMoreItems();
        }

        private async void OnLoadMoreItems()
        {
            if (IsFetching) return;

            IsFetching = true;
            EnableRefreshing = page == 1;
            try
            {
                // Stops once every page is loaded. With PageCount 3, loading page 3 leaves page at
                // 4, and the next call returns here without a request. Page 1 always fetches,
                // since a fresh load has no page count yet.
                if (page != 1 && page > totalPageCount)
                {
                    IsFetching = false;
                    IsRefreshing = false;
                    return;
                }

                PaginatedListResponse<ClaimApprovalStatusModel> response = 
                    await claimRepository.GetClaimApprovals(GetQueryParams());
                if (page == 1)
                    Claims.Clear();
                // TempAmount holds the amount to show: Amount when DisburseType is exactly
                // "Normal", otherwise BudgetAmount.
                foreach (var item in response.Results)
                {
                    item.ClaimDetails.TempAmount = item.ClaimDetails.DisburseType == "Normal" ? 
                    item.ClaimDetails.Amount : item.ClaimDetails.BudgetAmount;
                }
                Claims.AddRange(response.Results);
                totalPageCount = response.PageCount;
                IsEmpty = Claims.Count == 0;
                // Page advances only after a successful fetch, so a failed page is requested again
                // on the next call.
                page++;
            }
            catch (Exception ex)
            {
                IsEmpty = Claims.Count == 0;
                return;
            }
            finally
            {
                IsFetching = false;
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// A null argument keeps that end of the range unchanged. Setting IsRefreshing signals a
        /// reload with the new range.
        /// </summary>
        public void OnFilterChange(DateTime? startDate, DateTime? endDate)
        {
            if (startDate.HasValue)
            {
                _startDate = startDate.Value;
            }

            if (endDate.HasValue)
            {
                _endDate = endDate.Value;
            }
            IsRefreshing = true;
        }

        private string GetQueryParams()
        {
            var query = new QueryParams();
            query.PageSize = RestClient.PAGE_SIZE;
            query.PageNumber = page;
            query.StartDate = _startDate;
            query.EndDate = _endDate;
            // The query carries the page size from RestClient.PAGE_SIZE, the current page and both
            // ends of the date range.
            return query.GetQueryString(true);
        }

        /// <summary>
        /// The view calls this with the entry's id and remarks. On success the entry is removed
        /// locally, and the returned ClaimModel is passed through SubmitActions.
        /// </summary>
        public async void OnRejectApplicationCommand(string approvalId, string remarks)
        {
            if (IsBusy) return;
            IsBusy = true;
            SubmitActions(ResourceClient<object>.Loading());
            try
            {
                BaseResponse<ClaimModel> response = await claimRepository.
                    RejectApplication(approvalId, remarks);
                DeleteItem(approvalId);
                SubmitActions(
                    ResourceClient<object>.Success(response.Data, response.Message));
            }
            catch (Exception ex)
            {
                SubmitActions(
                    ResourceClient<object>.Error(ex.Message));
            }
            IsBusy = false;
        }

        public async void OnApproveApplicationCommand(string approvalId, string remarks)
        {
            if (IsBusy) return;
            IsBusy = true;
            SubmitActions(ResourceClient<object>.Loading());
            try
            {
                BaseResponse<ClaimModel> response = await claimRepository.
                    ApproveApplication(approvalId, remarks);
                DeleteItem(approvalId);
                SubmitActions(ResourceClient<object>.Success(response.Data, response.Message));
            }
            catch (Exception ex)
            {
                SubmitActions(ResourceClient<object>.Error(ex.Message));
            }
            IsBusy = false;
        }

    }
}
