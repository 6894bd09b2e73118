/*
 * Lists claim batches page by page and tracks one entry as the batch being edited. OnLoadItems
 * restarts from page 1, and OnLoadMoreItems fetches the next page. A refresh requested while a
 * page is loading sets refreshPending, which makes the running load discard its results and start
 * over from page 1 once it finishes. UpdateBatchItem writes an edited or deleted batch back at
 * EditingBatchModelIndex.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Claim;
using DaltaLio.Repository.HR;
using DaltaLio.RestApiClient;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.HR.Claim.Create.BatchClaim
{
    public class BatchListViewModel : ViewModels.Common.BaseViewModel
    {
        public ClaimRepository claimRepository;
        public ObservableCollection<BatchClaimModel> BatchList { get; set; }
        public ICommand LoadItemsCommand { get; }
        public ICommand LoadMoreItemsCommand { get; }

        // Set when a refresh is requested while another load is still running.
        private bool refreshPending;


        private int _editingBatchModelIndex;
        public int EditingBatchModelIndex
        {
            get => _editingBatchModelIndex;
            set => SetProperty(ref _editingBatchModelIndex, value);
        }


        private BatchClaimModel _editingBatchModel;
        public BatchClaimModel EditingBatchModel
        {
            get => _editingBatchModel;
            set => SetProperty(ref _editingBatchModel, value);
        }

        public BatchListViewModel()
        {
            claimRepository = new ClaimRepository();
            BatchList = new ObservableCollection<BatchClaimModel>();
            LoadItemsCommand = new Command(OnLoadItems);
            LoadMoreItemsCommand = new Command(OnLoadMoreItems);
            // -1 means no batch is being edited.
            EditingBatchModelIndex = -1;
            IsRefreshing = true;
        }

        private void OnLoadItems()
        {
            // A refresh during a running load is started once that load finishes.
            if (IsFetching)
            {
                refreshPending = true;
                return;
            }

            page = 1;
            OnLoadMoreItems();
        }


        private async void OnLoadMoreItems()
        {

            if (IsFetching)
                return;

            IsFetching = true;
            EnableRefreshing = page == 1;

            try
            {
                // Once page passes totalPageCount nothing more is fetched, while page 1 always
                // fetches. The finally block still runs after this return.
                if (page != 1 && page > totalPageCount)
                {
                    IsFetching = false;
                    return;
                }


                var response = await claimRepository.GetBatchList(GetQueryParams());

                // Results that arrive after a refresh was requested belong to the old list and are
                // dropped. The finally block then starts the fresh load.
                if (refreshPending)
                    return;

                if (page == 1)
                    BatchList.Clear();

                BatchList.AddRange(response.Data.Results);
                totalPageCount = response.Data.PageCount;
                IsEmpty = BatchList.Count == 0;
                page++;
            }
            catch (Exception ex)
            {
                IsEmpty = BatchList.Count == 0;
                return;
            }
            finally
            {
                // IsFetching must be cleared before OnLoadItems is called; otherwise the restart
                // would see a running fetch and set refreshPending again instead of loading.
                // IsRefreshing stays true through the restart. For example, if page 2 is loading
                // when the user refreshes, the page 2 response is discarded and page 1 is fetched
                // next.
                IsFetching = false;
                if (refreshPending)
                {
                    refreshPending = false;
                    OnLoadItems();
                }
                else
                    IsRefreshing = false;
            }
        }

        /// <summary>
        /// Acts only when EditingBatchModelIndex lies inside BatchList. A delete removes the entry
        /// and updates IsEmpty; otherwise the entry is replaced. Both paths reset the edit
        /// tracking.
        /// </summary>
        public void UpdateBatchItem(BatchClaimModel batchModel, bool IsDelete = false)
        {
            if (EditingBatchModelIndex != -1 && BatchList.Count > EditingBatchModelIndex)
            {
                if (IsDelete)
                {
                    BatchList.RemoveAt(EditingBatchModelIndex);
                    EditingBatchModelIndex = -1;
                    EditingBatchModel = null;
                    IsEmpty = BatchList.Count == 0;
                }
                else
                {
                    BatchList[EditingBatchModelIndex] = batchModel;
                    EditingBatchModelIndex = -1;
                    EditingBatchModel = null;
                }

            }
        }
        /// <summary>
        /// Only the page size and page number are sent, with no date range.
        /// </summary>
        private string GetQueryParams()
        {
            var query = new QueryModel();
            query.PageSize = RestClient.PAGE_SIZE;
            query.PageNumber = page;
            return query.GetQueryString(true);
        }

    }
}
