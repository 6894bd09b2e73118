/*
 * Coordinates tabbed sales order lists, with one child view model per tab key and the parent
 * holding the search text and filters. Changes are pushed to the selected child at once. Other
 * tabs are only flagged, and they take the parent's filters when next selected.
 */
using System.Collections.Generic;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.SalesOrder;

namespace DaltaLio.ViewModels.Sales.SalesOrder.Submission
{
    public class SalesOrderViewModel : SalesListViewModel<SalesOrderModel>
    {
        public Dictionary<string, SalesOrderDocumentViewModel> ChildViewModels { get; set; }

        private string _selectedTab = "week";

        public SalesOrderViewModel()
        {
            ChildViewModels = new Dictionary<string, SalesOrderDocumentViewModel>();

            // For defaults
            UpdateFiltersByQueryModel(PageNavigationsEnum.PageModules.SO, null);
            IsSearching = true;
        }

        /// <summary>
        /// The tab key must exist in ChildViewModels. A flagged child receives the parent's search
        /// and filters first, and every selection reloads the child.
        /// </summary>
        public void SetSelectedTab(string selectedTab)
        {
            _selectedTab = selectedTab;
            UpdateFilterBadge();
            if (ChildViewModels[_selectedTab]._isForceReload)
            {
                ChildViewModels[_selectedTab].SearchString = SearchString;
                ChildViewModels[_selectedTab].UpdateFilters(
                    SalesPerson, SelectedStatusFilters, DocItemFilters);
            }
            ChildViewModels[_selectedTab].OnReloadItems();
        }

        /// <summary>
        /// Hides the base method, so applying filters also pushes them to the selected child.
        /// </summary>
        public new void UpdateFilters(FilterModel salesPerson, System.Collections.ObjectModel.ObservableCollection<Models.Filter.FilterModel> statuses, System.Collections.ObjectModel.ObservableCollection<Models.Filter.FilterModel> docItems)
        {
            base.UpdateFilters(salesPerson, statuses, docItems);
            OnLoadItems();
        }

        public override void OnLoadItems()
        {
            ChildViewModels[_selectedTab].SearchString = SearchString;
            ChildViewModels[_selectedTab].UpdateFilters(
                SalesPerson, SelectedStatusFilters, DocItemFilters);

            // Other tabs are flagged so they pick up the new filters on their next selection
            // instead of reloading now.
            UpdateForceReload();
        }

        private void UpdateForceReload()
        {
            foreach (KeyValuePair<string, SalesOrderDocumentViewModel> child in ChildViewModels)
            {
                if (child.Key != _selectedTab)
                    child.Value._isForceReload = true;
            }
        }

        public void PopulateResults()
        {
            // ItemCount mirrors the selected child's count.
            ItemCount = ChildViewModels[_selectedTab].ItemCount;
        }
    }
}
