/*
 * Adds sales-specific filters, a salesperson and document-status options, on top of the generic
 * list view model's status filters. Filters are filled either from a saved QueryModel or with
 * every option selected by default. The current filters and page are turned back into a QueryModel
 * or query string for requests. A "*" badge shows whenever any option in either group is left
 * unselected.
 */
using DaltaLio.Models.Filter;

using System.Collections.ObjectModel;
using DaltaLio.ViewModels.Common;
using Xamarin.Forms;
using static DaltaLio.Helpers.Enums.PageNavigationsEnum;
using DaltaLio.RestApiClient;
using DaltaLio.Models.Common.Query;
using System.Linq;
using DaltaLio.Helpers;

namespace DaltaLio.ViewModels.Sales
{
    public class SalesListViewModel<T> : ListViewModel<T>
    {
        /***** FILTER *****/
        public ObservableCollection<FilterModel> DocItemFilters { get; set; }
        /// <summary>
        /// Starts as an empty collection, so UpdateFilterBadge can count it before any filters are
        /// loaded.
        /// </summary>
        public ObservableCollection<FilterModel> SelectedDocFilters = new ObservableCollection<FilterModel>();

        private FilterModel salesPerson;
        public FilterModel SalesPerson
        {
            get { return salesPerson; }
            set { SetProperty(ref salesPerson, value); }
        }


        public SalesListViewModel() {}

        /// <summary>
        /// The lists of available options are always rebuilt for the module. With a saved query,
        /// the selection comes from the query's values; without one, the selected lists are freshly
        /// built copies, so every option starts selected.
        /// </summary>
        protected void UpdateFiltersByQueryModel(PageModules module, QueryModel queryModel = null)
        {
            this.StatusFilters = FilterModel.GetStatusFilters(module);
            this.DocItemFilters = FilterModel.GetDocStatusFilters(module);

            if (queryModel != null)
            {
                queryModel?.SalesPerson?.Apply(s => this.SalesPerson = s);
                queryModel?.StatusFilters?.Apply(s => this.SelectedStatusFilters = s);
                queryModel?.DocumentStatus?.Apply(s => this.SelectedDocFilters = s);
                queryModel?.SearchString?.Apply(s => this.SearchString = s);
            }
            else
            {
                this.SelectedDocFilters = FilterModel.GetDocStatusFilters(module);
                this.SelectedStatusFilters = FilterModel.GetStatusFilters(module);
            }

        }

        /// <summary>
        /// Replaces all three filter choices at once, refreshes the badge and raises IsRefreshing
        /// so the list is marked for reloading.
        /// </summary>
        public void UpdateFilters(FilterModel salesPerson, ObservableCollection<FilterModel> statuses, ObservableCollection<FilterModel> docItems)
        {
            SalesPerson = salesPerson;
            SelectedStatusFilters = statuses;
            SelectedDocFilters = docItems;

            UpdateFilterBadge();

            IsRefreshing = true;
        }

        public void UpdateFilterBadge()
        {
            var selected_statuses = SelectedStatusFilters.Where(p => p.IsSelected).ToList();
            var selected_doc_items = SelectedDocFilters.Where(p => p.IsSelected).ToList();

            // The badge shows unless every option in both groups is selected; for example, 3 of 4
            // statuses with all document options selected still gives "*".
            FilterNotif = ((selected_statuses.Count != StatusFilters.Count) || (selected_doc_items.Count != DocItemFilters.Count)) ? "*" : "";
        }

        /// <summary>
        /// Captures the current page and filters, with the page size taken from
        /// RestClient.PAGE_SIZE.
        /// </summary>
        public QueryModel GetQueryModel()
        {
            return new QueryModel
            {
                PageSize = RestClient.PAGE_SIZE,
                PageNumber = page,
                SearchString = this.SearchString,
                SalesPerson = this.SalesPerson,
                StatusFilters = this.SelectedStatusFilters,
                DocumentStatus = this.SelectedDocFilters
            };
        }

        public string GetQueryParams()
        {
            return GetQueryModel().GetQueryString(true);
        }
    }
}
