/*
 * Holds the purchase requisitions for one document status tab and loads them page by page. A
 * parent listing view model registers each instance under its status key through SetParentBinding.
 * After every load the instance calls the parent's PopulateResults so it can refresh its shown
 * count. A reload happens only when the search text changes or a filter change has marked the tab;
 * otherwise the parent's count is just refreshed. The query sent to the repository combines page,
 * search text, this tab's status and the selected status filters.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.PurchaseRequisition;
using DaltaLio.Repository.Sales;
using DaltaLio.RestApiClient;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.PurchaseRequisition.Submission
{
    public class PurchaseRequisitionDocumentViewModel : Common.BaseViewModel
    {
        private readonly PurchaseRequisitionRepository _purchaseRequisitionRepository;
        /// <summary>
        /// Status key for this tab: the key in the parent's ChildViewModels and the
        /// PRDocumentStatus sent in queries.
        /// </summary>
        private readonly string _documentStatus;
        /// <summary>
        /// Set by OnFilterChange and cleared after each load. It forces the next OnReloadItems to
        /// refresh even when the search text is unchanged.
        /// </summary>
        private bool _isReload;
        private PurchaseRequisitionListingViewModel _parentViewModel;
        private int itemCount;

        public ObservableCollection<PurchaseRequisitionSubmissionModel> PurchaseRequisitions { get; set; }
        public int ItemCount { get => itemCount; set => SetProperty(ref itemCount, value); }

        public ICommand ShowHideMoreOptions { get; }
        public ICommand LoadItemsCommand { get; }
        public ICommand LoadMoreItemsCommand { get; }

        private string _searchString = "";
        public ObservableCollection<FilterModel> Statuses = new ObservableCollection<FilterModel>();
        public ObservableCollection<FilterModel> SelectedStatuses = new ObservableCollection<FilterModel>();

        public PurchaseRequisitionDocumentViewModel(string docStatus)
        {
            PurchaseRequisitions = new ObservableCollection<PurchaseRequisitionSubmissionModel>();
            _purchaseRequisitionRepository = new PurchaseRequisitionRepository();
            _documentStatus = docStatus;

            Statuses = FilterModel.GetStatusFilters(PageNavigationsEnum.PageModules.PR);
            SelectedStatuses = FilterModel.GetStatusFilters(PageNavigationsEnum.PageModules.PR);

            LoadItemsCommand = new Command(OnLoadItems);
            LoadMoreItemsCommand = new Command(OnLoadMoreItems);

            IsRefreshing = true;
        }

        /// <summary>
        /// Must run before any reload or load, since _parentViewModel is dereferenced in
        /// OnReloadItems and in the finally block of OnLoadMoreItems. A second instance with the
        /// same status replaces the first in the dictionary.
        /// </summary>
        public void SetParentBinding(PurchaseRequisitionListingViewModel parentViewModel)
        {
            parentViewModel.ChildViewModels[_documentStatus] = this;
            _parentViewModel = parentViewModel;
        }

        /// <summary>
        /// Example: with _isReload false and the same search text, nothing is stored and only the
        /// parent's ItemCount is updated. With new text or a pending filter change, the text is
        /// stored and IsRefreshing is set.
        /// </summary>
        public void OnReloadItems(string searchString)
        {
            if (!_isReload && searchString == _searchString)
            {
                _parentViewModel.PopulateResults();
                return;
            }

            _searchString = searchString;
            IsRefreshing = true;
        }

        /// <summary>
        /// Only stores the filters and marks a reload; no fetch starts here.
        /// </summary>
        public void OnFilterChange(ObservableCollection<FilterModel> statuses)
        {
            SelectedStatuses = statuses;
            _isReload = true;
        }

        public void OnAddItem(PurchaseRequisitionSubmissionModel model)
        {
            PurchaseRequisitions.Insert(0, model);
            this.IsEmpty = false;
        }

        /// <summary>
        /// Replaces the row with the same Id, or removes it for DELETE and updates IsEmpty. A model
        /// absent from this tab is ignored, so the parent can pass it to every tab. Exceptions,
        /// such as from a null model, are swallowed.
        /// </summary>
        public void OnEditItem(PurchaseRequisitionSubmissionModel model, int action = 0)
        {
            try
            {
                PurchaseRequisitionSubmissionModel record = PurchaseRequisitions.FirstOrDefault(x => x.Id == model.Id);

                if (record != null)
                {
                    int idx = PurchaseRequisitions.IndexOf(record);

                    if (idx >= 0 && idx < PurchaseRequisitions.Count)
                    {
                        if (action == (int)DetailActionEnum.DELETE)
                        {
                            PurchaseRequisitions.RemoveAt(idx);
                            this.IsEmpty = PurchaseRequisitions.Count == 0;
                        }
                        else
                        { PurchaseRequisitions[idx] = model; }
                    }
                }
            }
            catch (Exception e)
            { }
        }

        /// <summary>
        /// Resetting to page 1 makes OnLoadMoreItems clear the collection before adding results.
        /// </summary>
        private void OnLoadItems()
        {
            if (IsFetching) { return; }
            page = 1;
            OnLoadMoreItems();
        }

        private async void OnLoadMoreItems()
        {
            if (IsFetching) { return; }

            IsFetching = true;
            try
            {
                // Page 1 is always fetched; later pages stop once the counter passes the last
                // reported page count. Example: after page 3 of 3, page is 4 and the call returns
                // without a request. The finally block still runs.
                if (page != 1 && page > totalPageCount)
                {
                    IsFetching = false;
                    return;
                }

                PaginatedListResponse<PurchaseRequisitionSubmissionModel> results = await _purchaseRequisitionRepository.GetPurchases(GetQueryParams());

                if (page == 1) { PurchaseRequisitions.Clear(); }
                PurchaseRequisitions.AddRange(results.Results);

                // The page counter advances only after a successful fetch, so a failed request
                // retries the same page next time.
                totalPageCount = results.PageCount;
                page++;
            }
            catch (Exception e)
            {
            }
            finally
            {
                // Runs after success, failure or early return, so the flags are reset and the
                // parent count refreshed whatever happened.
                ItemCount = PurchaseRequisitions.Count;
                IsFetching = false;
                IsRefreshing = false;
                IsEmpty = PurchaseRequisitions.Count == 0;

                _isReload = false;

                _parentViewModel.PopulateResults();
            }
        }

        /// <summary>
        /// QueryModel turns the current page, search text, this tab's status and the selected
        /// status filters into a query string.
        /// </summary>
        private string GetQueryParams()
        {
            QueryModel ex = new QueryModel
            {
                PageSize = RestClient.PAGE_SIZE,
                PageNumber = page,
                SearchString = _searchString,
                PRDocumentStatus = _documentStatus,
                StatusFilters = SelectedStatuses
            };

            return ex.GetQueryString();
        }
    }
}
