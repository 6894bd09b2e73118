/*
 * Drives a tabbed business partner list. It holds the sort and approval status filter choices and
 * forwards them to the child view model stored under the current tab key, and that child does the
 * loading. Tab, sort and status changes each refresh the filter badge and then push the new value
 * to that child, and PopulateResults copies ItemCount back from it. ChildViewModels must contain
 * an entry for the current tab, starting with "customer", before these methods run, or the
 * dictionary lookup throws.
 */
using DaltaLio.Models.Filter;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DaltaLio.Helpers.Enums;
using System.Windows.Input;
using System.Linq;
using System;

namespace DaltaLio.ViewModels.Sales.BusinessPartner.Listing
{
    public class BusinessPartnerViewModel : SalesListViewModel<BusinessPartnerModel>
    {
        /// <summary>
        /// Keyed by the same tab strings that _selectedTab holds.
        /// </summary>
        public Dictionary<string, BusinessPartnerDocumentViewModel> ChildViewModels { get; set; }

        private ObservableCollection<FilterModel> _sortFilters;
        public ObservableCollection<FilterModel> SortFilters
        {
            get
            {
                return _sortFilters;
            }
            set
            {
                SetProperty(ref _sortFilters, value);
            }
        }

        private ObservableCollection<FilterModel> _selectedSortFilters;
        public ObservableCollection<FilterModel> SelectedSortFilters
        {
            get
            {
                return _selectedSortFilters;
            }
            set
            {
                SetProperty(ref _selectedSortFilters, value);
            }
        }
        public ICommand DirectionTappedCommand { get; }

        /// <summary>
        /// Sort key sent to the child. "asc" matches the sort filter that starts selected.
        /// </summary>
        private string _sortBy = "asc";
        private string _selectedTab = "customer";

        public BusinessPartnerViewModel()
        {
            ChildViewModels = new Dictionary<string, BusinessPartnerDocumentViewModel>();
            SetStatusFilters();
            SetSortFilters();
            IsSearching = true;
        }

        private void SetSortFilters()
        {
            SortFilters = new ObservableCollection<FilterModel>()
            {
                new FilterModel()
                {
                    FilterKey = "asc",
                    FilterTitle = "By Ascending",
                    IsSelected = true
                },
                new FilterModel()
                {
                    FilterKey = "desc",
                    FilterTitle = "By Descending",
                }
            };
            // The selected list is the same instance as SortFilters, so IsSelected changes made
            // through one show in the other.
            SelectedSortFilters = SortFilters;
        }
        private void SetStatusFilters()
        {
            StatusFilters = new ObservableCollection<FilterModel>()
            {
                new FilterModel()
                {
                    FilterKey = StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.PENDING),
                    FilterTitle = "Pending",
                    IsSelected = true
                },
                new FilterModel()
                {
                    FilterKey = StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.REJECTED),
                    FilterTitle = "Rejected",
                    IsSelected = true
                }
            };
            // Both statuses start selected, and this collection is the same instance as
            // StatusFilters.
            SelectedStatusFilters = StatusFilters;
        }

        public void OnSortFilterChange(FilterModel filter)
        {
            _sortBy = filter.FilterKey;
            UpdateFilterBadge();
            ChildViewModels[_selectedTab].OnUpdateSort(_sortBy);
        }
        public void OnStatusFilterChange(ObservableCollection<FilterModel> statuses)
        {
            SelectedStatusFilters = statuses;
            UpdateFilterBadge();
            ChildViewModels[_selectedTab].OnUpdateStatus(statuses);
        }
        public void SetSelectedTab(string selectedTab)
        {
            _selectedTab = selectedTab;
            UpdateFilterBadge();
            OnLoadItems();
        }

        private void UpdateFilterBadge()
        {
            // The customer tab never shows a badge. Elsewhere "*" appears when fewer than two
            // statuses are selected: only Pending gives a count of 1 and "*", while both give 2
            // and an empty badge.
            FilterNotif = _selectedTab == "customer" ? "" : SelectedStatusFilters.Where(p => p.IsSelected).ToList().Count() < 2 ? "*" : "";
        }

        public override void OnLoadItems()
        {
            // Filters are pushed before the reload so the child fetches with the current statuses
            // and sort order.
            ChildViewModels[_selectedTab].Statuses = SelectedStatusFilters;
            ChildViewModels[_selectedTab].SortBy = _sortBy;
            ChildViewModels[_selectedTab].OnReloadItems(SearchString);
        }

        public void PopulateResults()
        {
            // Copies ItemCount from the active tab's child view model.
            ItemCount = ChildViewModels[_selectedTab].ItemCount;
        }
    }
}
