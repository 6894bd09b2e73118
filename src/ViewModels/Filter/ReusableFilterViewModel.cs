/*
 * Backs a pick-list filter with a full item list and a searched subset shown to the user. The
 * constructor decides whether items are shared with the caller (single selection) or deduplicated
 * clones (multiple selection), and records which item is already selected. UpdateSelectedItems
 * toggles IsSelected on items, keeping at most one selected in single mode, and LoadItemsCommand
 * rebuilds the searched subset from SearchString.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DaltaLio.Helpers;
using DaltaLio.Models.Filter;
using DaltaLio.ViewModels.Common;
using MvvmHelpers.Commands;

namespace DaltaLio.ViewModels.Filter
{
    public class ReusableFilterViewModel : BaseViewModel
    {
        private string _filterTitle;
        private ObservableCollection<FilterModel> _filterItems;
        private ObservableCollection<FilterModel> _searchedFilterItems;
        private bool _hasSelectedItem;
        private bool _enableSearching;
        private string _searchString;
        /// <summary>
        /// Key of the item last turned on in single-selection mode, used to turn it off when
        /// another item is picked.
        /// </summary>
        private string _previousSelectedKey;

        public bool IsMultipleSelection { get; set; }
        public ICommand LoadItemsCommand { get; }

        public bool HasSelectedItem
        {
            get => _hasSelectedItem;
            set => SetProperty(ref _hasSelectedItem, value);
        }

        public ObservableCollection<FilterModel> FilterItems
        {
            get => _filterItems;
            set => SetProperty(ref _filterItems, value);
        }

        public ObservableCollection<FilterModel> SearchedFilterItems
        {
            get => _searchedFilterItems;
            set => SetProperty(ref _searchedFilterItems, value);
        }

        public string FilterTitle
        {
            get => _filterTitle;
            set => SetProperty(ref _filterTitle, value);
        }

        public bool EnableSearching
        {
            get => _enableSearching;
            set => SetProperty(ref _enableSearching, value);
        }

        public string SearchString
        {
            get => _searchString;
            set => SetProperty(ref _searchString, value);
        }
        
        public ReusableFilterViewModel(ObservableCollection<FilterModel> Items, string FilterTitle,
            bool IsMultipleSelection, bool enableSearching = false)
        {
            if (IsMultipleSelection)
            {
                // Keeps the first item of each FilterTitle, so two entries titled "Shift" become
                // one; both collections then hold the same Clone() results, so a flag changed
                // through one is seen through the other.
                var filtered = Items.GroupBy(x => x.FilterTitle).Select(x => x.First()).ToList();
                var clonedCollection = new ObservableCollection<FilterModel>();
                foreach(var item in filtered)
                {
                    clonedCollection.Add(item.Clone());
                }
                FilterItems = new ObservableCollection<FilterModel>(clonedCollection);
                SearchedFilterItems = new ObservableCollection<FilterModel>(clonedCollection);
            }
            else
            {
                // Single selection works on the caller's own collection, so selection flags
                // changed here are visible to whoever passed Items in.
                FilterItems = Items;
                SearchedFilterItems = Items;
            }

            
            LoadItemsCommand = new Command(OnLoadItem);
            this.FilterTitle = FilterTitle;
            this.IsMultipleSelection = IsMultipleSelection;
            EnableSearching = enableSearching;

            if(IsMultipleSelection)
                return;
            else
            {
                // Multiple-selection mode and an empty list skip the scan, and HasSelectedItem
                // then stays false.
                if(FilterItems == null || FilterItems.Count == 0)
                    return;
                
                var selectedItem = FilterItems.FirstOrDefault(p => p.IsSelected);
                HasSelectedItem = selectedItem != null;
                if (selectedItem !=null)
                {
                    _previousSelectedKey = selectedItem.FilterKey;
                }
            }
        }

        public void UpdateSelectedItems(FilterModel selectedFilter)
        {
            if(SearchedFilterItems == null || SearchedFilterItems.Count == 0)
                return;
            // Multiple mode just flips the tapped item and leaves HasSelectedItem unchanged.
            if(IsMultipleSelection)
            {
                var item = SearchedFilterItems.FirstOrDefault(p => p.FilterKey == selectedFilter.FilterKey);
                if(item != null)
                {
                    item.IsSelected = !item.IsSelected;
                }
            }
            else
            {
                // When a different key is tapped, the previous item is cleared in both lists,
                // since after a search they are separate collections. Example: previous "A", tap
                // "B" clears A, then B turns on and becomes the previous key.
                if(_previousSelectedKey != selectedFilter.FilterKey)
                {
                  var previousSelectedSearchedItem = SearchedFilterItems.FirstOrDefault(p => p.FilterKey == _previousSelectedKey);
                if(previousSelectedSearchedItem != null)
                {
                    previousSelectedSearchedItem.IsSelected = false;
                }
                  var previousSelectedWholeItem = FilterItems.FirstOrDefault(p => p.FilterKey == _previousSelectedKey);
                  if(previousSelectedWholeItem!= null)
                  {
                        previousSelectedWholeItem.IsSelected = false;
                  }
                }


                var searchedItem = SearchedFilterItems.FirstOrDefault(p => p.FilterKey == selectedFilter.FilterKey);
                if(searchedItem != null)
                {
                    // Tapping the selected item again flips it off and clears HasSelectedItem but
                    // keeps its key, so a later tap on another item clears an item that is already
                    // off.
                    searchedItem.IsSelected = !searchedItem.IsSelected;
                    HasSelectedItem = searchedItem.IsSelected;
                    if(searchedItem.IsSelected)
                    {
                        _previousSelectedKey = selectedFilter.FilterKey;
                    }
                }
                
            }
           
            // Raised by hand so bindings re-read the list after its items' flags change.
            OnPropertyChanged("SearchedFilterItems");
        }
        
        
        private void OnLoadItem()
        {
                // Matches FilterTitle case-insensitively by substring: "ay" keeps "Holiday" and
                // "Rest Day". Without a search string the full list is copied into a new
                // collection.
                if (SearchString != null && SearchString != "")
                {
                   var searchedItems = FilterItems.Where(p => p.FilterTitle.ToLower().Contains(SearchString.ToLower()));
                    SearchedFilterItems = searchedItems == null ? new ObservableCollection<FilterModel>() :new ObservableCollection<FilterModel>(searchedItems); 
                }
                else
                {
                    SearchedFilterItems = new ObservableCollection<FilterModel>(FilterItems);
                }
        }
    }
}
