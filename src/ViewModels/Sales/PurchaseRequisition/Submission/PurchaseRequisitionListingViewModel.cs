/*
 * Coordinates tabbed purchase requisition listings, with one child view model per document status
 * kept in ChildViewModels. Search and tab changes reload only the child of the selected tab. That
 * child calls PopulateResults after loading, so the shown count follows the selected tab. Filter
 * changes and edits go to every child, while new items go only to the "open" child.
 */
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.PurchaseRequisition;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.PurchaseRequisition.Submission
{
    public class PurchaseRequisitionListingViewModel : Common.BaseViewModel
    {
        /// <summary>
        /// Key of the selected child; it starts as "open". Indexing ChildViewModels with a key that
        /// no child registered throws.
        /// </summary>
        private string _selectedTab = "open";
        private string _filterNotif;
        private int itemCount;
        private string _searchString;
        private bool _isSearching;
        private bool _showRecordsFound;

        public ObservableCollection<FilterModel> StatusFilters { get; set; }
        public ObservableCollection<FilterModel> SelectedStatusFilters { get; set; }
        public Dictionary<string, PurchaseRequisitionDocumentViewModel> ChildViewModels { get; set; }

        public string FilterNotif { get => _filterNotif; set => SetProperty(ref _filterNotif, value); }
        public int ItemCount { get => itemCount; set => SetProperty(ref itemCount, value); }
        /// <summary>
        /// Setting the text also sets ShowRecordsFound: true for any non-empty text, false for null
        /// or empty.
        /// </summary>
        public string SearchString
        {
            get => _searchString;
            set
            {
                SetProperty(ref _searchString, value);
                ShowRecordsFound = _searchString != null && _searchString != "";
            }
        }
        public bool IsSearching { get => _isSearching; set => SetProperty(ref _isSearching, value); }
        public bool ShowRecordsFound { get => _showRecordsFound; set => SetProperty(ref _showRecordsFound, value); }

        public ICommand LoadItemsCommand { get; }
        public ICommand LoadMoreItemsCommand { get; }
        public ICommand ShowHideSearchCommand { get; }
        public ICommand ClearSearchCommand { get; }

        public PurchaseRequisitionListingViewModel()
        {
            ChildViewModels = new Dictionary<string, PurchaseRequisitionDocumentViewModel>();

            StatusFilters = FilterModel.GetStatusFilters(PageNavigationsEnum.PageModules.PR);
            SelectedStatusFilters = FilterModel.GetStatusFilters(PageNavigationsEnum.PageModules.PR);
            LoadItemsCommand = new Command(OnLoadItems);
            ShowHideSearchCommand = new Command(ShowHideSearch);
            ClearSearchCommand = new Command(ClearSearch);

            IsSearching = true;
        }

        private void ClearSearch()
        {
            SearchString = "";
            ShowRecordsFound = false;

            OnLoadItems();
        }

        /// <summary>
        /// Hiding the search bar also clears the text and reloads the selected tab.
        /// </summary>
        private void ShowHideSearch()
        {
            IsSearching = !IsSearching;
            if (!IsSearching) { ClearSearch(); }
        }

        public void OnLoadItems()
        {
            ChildViewModels[_selectedTab].OnReloadItems(SearchString);
        }

        /// <summary>
        /// Each child stores the filters and marks itself for reload, but only the selected tab
        /// reloads now. Other tabs refresh on their next OnReloadItems, for example after
        /// SetSelectedTab.
        /// </summary>
        public void OnFilterChange(ObservableCollection<FilterModel> statusArr)
        {
            SelectedStatusFilters = statusArr;

            foreach (var _childViewModel in ChildViewModels)
            {
                SelectedStatusFilters = statusArr;

                _childViewModel.Value.OnFilterChange(statusArr);
                UpdateFilterBadge();
            }

            OnLoadItems();
        }

        /// <summary>
        /// Example: with 5 status filters and 4 selected, the badge is "*"; with all 5 selected it
        /// is empty. Both lists come from GetStatusFilters, so their counts match.
        /// </summary>
        public void UpdateFilterBadge()
        {
            List<FilterModel> filters = SelectedStatusFilters.Where(p => p.IsSelected).ToList();
            FilterNotif = filters.Count == StatusFilters.Count ? "" : "*";
        }

        public void SetSelectedTab(string selectedTab)
        {
            _selectedTab = selectedTab;
            OnLoadItems();
        }

        /// <summary>
        /// Copies the selected tab's count only, even when another child triggered the call.
        /// </summary>
        public void PopulateResults()
        {
            ItemCount = ChildViewModels[_selectedTab].ItemCount;
        }

        public void AddItem(PurchaseRequisitionSubmissionModel model)
        {
            ChildViewModels["open"].OnAddItem(model);
        }

        /// <summary>
        /// Each child replaces or removes its own row with the same Id and ignores the model
        /// otherwise. One edit therefore updates every tab that holds the record.
        /// </summary>
        public void EditItem(PurchaseRequisitionSubmissionModel model, int action = 0)
        {
            foreach (var _childViewModel in ChildViewModels)
            {
                _childViewModel.Value.OnEditItem(model, action);
            }
        }
    }
}
