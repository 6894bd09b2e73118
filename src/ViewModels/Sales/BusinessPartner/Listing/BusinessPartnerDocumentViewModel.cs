/*
 * Loads a paged list of business partners for one tab, where the tab key "customer" selects
 * customer cards and any other key selects the other card type. SetParentBinding registers the
 * instance with a parent BusinessPartnerViewModel and must run before any load or reload, because
 * the parent is used once items arrive. Search, status and sort changes store their value and set
 * IsRefreshing. GetItems builds combined API and database query options from that state.
 */
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Filter;
using DaltaLio.Repository.Sales;
using System.Web;
using DaltaLio.Helpers.Query;

namespace DaltaLio.ViewModels.Sales.BusinessPartner.Listing
{
    public class BusinessPartnerDocumentViewModel : SalesListViewModel<BusinessPartnerModel>
    {
        private readonly BusinessPartnerRepository _businessPartnerRepository;
        /// <summary>
        /// Read only for tabs other than "customer", where the selected entries become status
        /// parameters.
        /// </summary>
        public ObservableCollection<FilterModel> Statuses = new ObservableCollection<FilterModel>();
        /// <summary>
        /// Read only for the "customer" tab, as the sort order on OutstandingAmount.
        /// </summary>
        public string SortBy = "asc";
        private readonly string _selectedTab;
        private BusinessPartnerViewModel _parentViewModel;

        public BusinessPartnerDocumentViewModel(string selectedTab)
        {
            Items = new ObservableCollection<BusinessPartnerModel>();
            _businessPartnerRepository = new BusinessPartnerRepository();
            _selectedTab = selectedTab;
        }

        public override bool IsRefreshOnLoad()
        {
            return false;
        }

        public void SetParentBinding(BusinessPartnerViewModel parentViewModel)
        {
            // Stores itself under its tab key, replacing any earlier view model registered for
            // that tab.
            parentViewModel.ChildViewModels[_selectedTab] = this;
            _parentViewModel = parentViewModel;
            // Only the "customer" tab starts out refreshing; _hasPreReloadItem follows the same
            // flag.
            IsRefreshing = _selectedTab == "customer";
            _hasPreReloadItem = IsRefreshing;
        }

        public void OnReloadItems(string searchString)
        {
            // An unchanged search on a tab that is already refreshing or loaded only asks the
            // parent to repopulate, with no new query.
            if(searchString == SearchString && _hasPreReloadItem)
            {
                _parentViewModel.PopulateResults();
            }
            else
            {
                SearchString = searchString;
                IsRefreshing = true;
                _hasPreReloadItem = true;
            }
        }

        public void OnUpdateStatus(ObservableCollection<FilterModel> statuses)
        {
            Statuses = statuses;
            IsRefreshing = true;
        }

        public void OnUpdateSort(string sortby)
        {
            SortBy = sortby;
            IsRefreshing = true;
        }

        public override Task<PaginatedListResponse<BusinessPartnerModel>> GetItems()
        {
            return _businessPartnerRepository.GetList(GetQueryOptions());
        }

        protected override void OnItemsLoaded()
        {
            _parentViewModel.PopulateResults();
        }
        public void OnEditItem(BusinessPartnerModel model, int action = 0)
        {
            try
            {
                // Edits for an Id that is not in Items are ignored.
                var previousObject = this.Items.FirstOrDefault(x => x.Id == model.Id);
                if (previousObject != null)
                {
                    var index = this.Items.IndexOf(previousObject);
                    if (index >= 0 && index < this.Items.Count)
                    {
                        // An action of 1 removes the item and updates IsEmpty; any other action
                        // replaces the item in place.
                        if (action == 1)
                        {
                            this.Items.RemoveAt(index);
                            IsEmpty = this.Items.Count == 0;
                        }
                        else
                        {
                            Items[index] = model;
                            Items[index].Status = model.Status;
                        }
                    }
                }
            }
            catch(Exception)
            {
            }
            
        }
        private QueryOptions GetQueryOptions()
        {
            // An empty collection whose ToString produces an encoded string such as
            // "search=x&cardType=C".
            var queryString = HttpUtility.ParseQueryString(string.Empty);
            queryString["search"] = SearchString ?? "";
            queryString["cardType"] = _selectedTab == "customer" ? "C" : "L";

            var statusString = "";
            if (_selectedTab == "customer")
            {
                queryString["sortOrder"] = SortBy;
                queryString["sortBy"] = "OutstandingAmount";
            }
            else
            {
                // Each selected status adds its own repeated parameter, so keys A and B give
                // "&status=A&status=B".
                foreach(var status in Statuses.Where(p => p.IsSelected))
                {
                    statusString += "&status=" + status.FilterKey;
                }
            }
            QueryOptions queryOption = new QueryOptions(new PageOptions(page, 5, false)).Api(queryString + statusString);
            // Doubles single quotes so the text stays inside the SQL literal, so O'Neil becomes
            // O''Neil.
            var escapedSearch = (SearchString ?? "").Replace("'", "''");
            // An empty search gives an empty filter, but a null search fails the == "" test and
            // builds LIKE '%%' clauses.
            return queryOption.Db(new List<QueryFilter> {
                    QueryFilter.Where(SearchString == "" ? "" : $"CardName LIKE '%{escapedSearch}%' OR CardCode LIKE '%{escapedSearch}%'")
                });
        }

    }
}
