/*
 * Backs a screen for picking sales order items from a paged, searchable server list, optionally
 * filtered to one source document picked from ModuleItems. Loading runs through OnLoadItems, which
 * resets paging, and OnLoadMoreItems, which fetches the next page of five through SalesRepository
 * and appends it to Items. The IsFetching flag keeps only one fetch running at a time. Each
 * toggled item is stamped with the chosen document number and kept in SelectedItems, which
 * survives page reloads. On submit, the selection is handed to MultipleSalesItemSelected as a new
 * list.
 */
using Xamarin.Forms;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Repository.Sales;
using DaltaLio.ViewModels.Common;
using System.Collections.ObjectModel;
using System;
using System.Linq;
using System.Windows.Input;
using static DaltaLio.Helpers.Enums.PageNavigationsEnum;
using DaltaLio.Models.Dtos;
using DaltaLio.Helpers.Query;
using static DaltaLio.Helpers.Enums.SalesModuleEnum;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Web;
using Newtonsoft.Json;
using Xamarin.Forms.Internals;
using DaltaLio.Models.Sales;
using DaltaLio.Helpers;

namespace DaltaLio.ViewModels.Sales
{
    public class SalesItemsViewModel : BaseViewModel
    {
        /// <summary>
        /// Called by OnSubmitSelectedItems with a new list built from SelectedItems, so later
        /// changes to SelectedItems do not alter the list the handler received.
        /// </summary>
        public Action<List<SalesOrderItemModel>> MultipleSalesItemSelected;

        readonly SalesRepository _salesRepository;

        private ObservableCollection<SalesOrderItemModel> _items;
        public ObservableCollection<SalesOrderItemModel> Items
        {
            get { return _items; }
            set { SetProperty(ref _items, value); }
        }

        /// <summary>
        /// Holds items across reloads of Items; OnLoadMoreItems uses it to mark freshly fetched
        /// items as selected again.
        /// </summary>
        private ObservableCollection<SalesOrderItemModel> _selectedItems;
        public ObservableCollection<SalesOrderItemModel> SelectedItems
        {
            get { return _selectedItems; }
            set { SetProperty(ref _selectedItems, value); }
        }

        private ObservableCollection<SalesModuleModel> _moduleItems;
        public ObservableCollection<SalesModuleModel> ModuleItems
        {
            get { return _moduleItems; }
            set { SetProperty(ref _moduleItems, value); }
        }

        private int _itemCount;
        public int ItemCount
        {
            get { return _itemCount; }
            set { SetProperty(ref _itemCount, value); }
        }

        private bool _showSelectedItemsCount;
        public bool ShowSelectedItemsCount
        {
            get { return _showSelectedItemsCount; }
            set { SetProperty(ref _showSelectedItemsCount, value); }
        }

        private string _searchString;
        public string SearchString
        {
            get { return _searchString; }
            set
            {
                SetProperty(ref _searchString, value);
                // Any non-empty search turns ShowRecordsFound on, whose setter in turn hides the
                // selected-items count; clearing the search shows the count again.
                ShowRecordsFound = (_searchString != null && _searchString != "");         
            }
        }

        private bool _isSearching = false;
        public bool IsSearching
        {
            get { return _isSearching; }
            set { SetProperty(ref _isSearching, value); }
        }

        private bool _showRecordsFound = false;
        public bool ShowRecordsFound
        {
            get { return _showRecordsFound; }
            set { 
                SetProperty(ref _showRecordsFound, value);
                // ShowSelectedItemsCount is set here whether or not the view is in
                // multiple-selection mode, so turning ShowRecordsFound off shows the count even
                // for single selection.
                this.ShowSelectedItemsCount = !value;
            }
        }

        private bool _isMultipleSelection;
        public bool IsMultipleSelection
        {
            get { return _isMultipleSelection; }
            set { SetProperty(ref _isMultipleSelection, value); }
        }

        private bool _hasModuleFilter = false;
        public bool HasModuleFilter
        {
            get { return _hasModuleFilter; }
            set { SetProperty(ref _hasModuleFilter, value); }
        }

        private bool _showModuleItemList = false;
        public bool ShowModuleItemList
        {
            get { return _showModuleItemList; }
            set { SetProperty(ref _showModuleItemList, value); }
        }

        private string _selectedModule;
        public string SelectedModule
        {
            get { return _selectedModule; }
            set 
            {
                SetProperty(ref _selectedModule, value);
                // Changing the source document raises IsRefreshing so the list is marked for
                // reloading against the new selection; the constructor's assignment triggers this
                // too.
                this.IsRefreshing = true;
            }
        }

        private SalesTypeModuleEnum? _salesModule;
        public SalesTypeModuleEnum? SalesModule
        {
            get { return _salesModule; }
            set { SetProperty(ref _salesModule, value); }
        }

        /// <summary>
        /// Returns an empty string for SI, PI or no module, since only DO, SO and QUO have a
        /// document picker.
        /// </summary>
        public String PickerTitle
        {
            get {
                switch (this.SalesModule)
                {
                    case SalesTypeModuleEnum.DO:
                        return "Select Delivery Order";
                    case SalesTypeModuleEnum.SO:
                        return "Select Sales Order";
                    case SalesTypeModuleEnum.QUO:
                        return "Select Quotation";
                    default:
                        return "";
                }
            }
        }

        #region COMMANDS
        /// <summary>
        /// The binding parameter is cast to SalesOrderItemModel, so the command must be bound with
        /// an item as its parameter.
        /// </summary>
        public ICommand ToggleSelectionCommand
        {
            get { return new Command((item) => this.ToggleSingleSelection((SalesOrderItemModel)item)); }
        }

        public ICommand ShowModulesListCommand
        {
            get { return new Command(this.OnShowModulesListCommand); }
        }

        public ICommand SubmitCommand
        {
            get { return new Command(this.OnSubmitSelectedItems); }
        }

        public ICommand LoadItemsCommand { get; }
        public ICommand LoadMoreItemsCommand { get; }
        public ICommand ShowHideSearchCommand { get; }
        public ICommand ClearSearchCommand { get; }
        #endregion

        /// <summary>
        /// Customer code passed with every fetch to GetItemsList; empty when the caller gives none.
        /// </summary>
        private string _bpCode = "";
        public SalesItemsViewModel(bool isMultipleSelection, ObservableCollection<SalesModuleModel> moduleItems, string bpCode = "", SalesTypeModuleEnum? module = null)
        {
            Items = new ObservableCollection<SalesOrderItemModel>();
            _isMultipleSelection = isMultipleSelection;
            _salesRepository = new SalesRepository();
            _bpCode = bpCode;
            SalesModule = module;

            // A null list becomes an empty one, so later reads of ModuleItems.Count never meet
            // null.
            ModuleItems = moduleItems == null ? new ObservableCollection<SalesModuleModel>() : moduleItems;
            SelectedItems = new ObservableCollection<SalesOrderItemModel>();

            // The module filter applies only when documents are available and the module is set
            // and is neither SI nor PI; for example, module SO with three documents enables it,
            // while PI with three documents does not.
            HasModuleFilter = 
                ModuleItems.Count > 0 &&
                module != null &&
                module != SalesTypeModuleEnum.SI &&
                module != SalesTypeModuleEnum.PI
                ;
            // The first document is chosen by default; with no documents the title is "", which
            // ToggleSingleSelection will then write into the item's document field.
            SelectedModule = ModuleItems.Count > 0 ? ModuleItems[0].ModuleTitle : "";

            IsSearching = true;
            IsRefreshing = true;
            // Set after SelectedModule, so the count's initial visibility follows the selection
            // mode.
            ShowSelectedItemsCount = isMultipleSelection;

            LoadItemsCommand = new Command(OnLoadItems);
            LoadMoreItemsCommand = new Command(OnLoadMoreItems);
            ShowHideSearchCommand = new Command(ShowHideSearch);
            ClearSearchCommand = new Command(ClearSearch);
        }

        /// <summary>
        /// Setting SearchString to "" already turns ShowRecordsFound off through its setter; the
        /// next line sets the same value explicitly.
        /// </summary>
        void ClearSearch()
        {
            SearchString = "";
            ShowRecordsFound = false;
        }

        void ShowHideSearch()
        {
            // Hiding the search bar also clears the search text, so no hidden filter stays applied
            // to later fetches.
            IsSearching = !IsSearching;
            if (!IsSearching)
            {
                ClearSearch();
            }
        }

        /// <summary>
        /// Flips the item's IsSelected flag. When it becomes selected, the current SelectedModule
        /// title goes into the document-number field that matches SalesModule, and the item is
        /// appended to SelectedItems. When it becomes unselected, the first entry with the same Id
        /// is removed; the Id match means an equal-Id copy from a later page reload is removed too.
        /// </summary>
        public void ToggleSingleSelection(SalesOrderItemModel itemModel)
        {
            itemModel.IsSelected = !itemModel.IsSelected;
            if (itemModel.IsSelected)
            {
                var _itemModel = itemModel;
                switch (this.SalesModule)
                {
                    case SalesTypeModuleEnum.DO:
                        _itemModel.DONo = SelectedModule;
                        break;
                    case SalesTypeModuleEnum.SO:
                        _itemModel.SONo = SelectedModule;
                        break;
                    case SalesTypeModuleEnum.QUO:
                        _itemModel.QuoNo = SelectedModule;
                        break;
                    case SalesTypeModuleEnum.PI:
                        _itemModel.ProInvNo = SelectedModule;
                        break;
                    case SalesTypeModuleEnum.SI:
                        _itemModel.InvNo = SelectedModule;
                        break;
                    // For a null module nothing is stamped, but the item is still added to the
                    // selection.
                    default:
                        break;
                }

                SelectedItems.Add(_itemModel);

                return;
            }

            var item = SelectedItems.Where(p => p.Id == itemModel.Id).FirstOrDefault();
            if (item != null) { 
                SelectedItems.Remove(item);
            }
        }

        /// <summary>
        /// Starts from page 1 with a page count of 1, so the next call always fetches and clears
        /// the list. It does nothing while a fetch is running, which keeps a fetch in progress from
        /// having its page reset.
        /// </summary>
        void OnLoadItems()
        {
            if (this.IsFetching) return;
            this.page = 1;
            this.totalPageCount = 1;

            OnLoadMoreItems();
        }

        /// <summary>
        /// Loads the page held in the page counter and advances it by one. Pages past the last
        /// known PageCount are skipped, except page 1. For example, with PageCount 3, pages 1, 2
        /// and 3 load, and the fourth call returns at once.
        /// </summary>
        async void OnLoadMoreItems()
        {
            if (IsFetching)
            {
                return;
            }

            IsFetching = true;

            try
            {

                if (page != 1)
                {
                    if (page > totalPageCount)
                    {
                        // The flag must be cleared on this early return; the finally block also
                        // clears it.
                        IsFetching = false;
                        return;
                    }

                }


                PaginatedListResponse<SalesOrderItemModel> result = await _salesRepository.GetItemsList(GetQueryOptions(), _bpCode);
                var items = result.Results;

                // Clearing happens only after the fetch returns, so the old rows stay visible
                // until the new first page arrives.
                if (page == 1) { Items.Clear(); }

                if (this.SelectedItems.Count > 0)
                {
                    if (this.SalesModule != null)
                    {
                        // Only selections whose CopyFromSalesNo equals the current document title
                        // are restored on the fetched rows.
                        List<int> ids = SelectedItems.Where(m => m.CopyFromSalesNo == SelectedModule).Select(p => p.Id).ToList();

                        if (ids.Count > 0)
                        {
                            foreach (var item in items)
                            {
                                // FirstOrDefault yields 0 when the Id is absent, so a nonzero
                                // result is taken as a match.
                                int result_id = ids.Where(p => p == item.Id).FirstOrDefault();
                                if (result_id != 0)
                                {
                                    item.IsSelected = true;
                                }
                            }
                        }
                        

                    }
                }

                Items.AddRange(items);
                // Page and record counts come from the latest response, so the page >
                // totalPageCount stop uses the server's current count.
                this.totalPageCount = result.PageCount;
                this.ItemCount = result.RecordCount;

                this.page++;
            }
            catch (Exception) { 
            }
            finally
            {
                // Runs after success, failure or exception alike, so the empty state and both busy
                // flags always end up updated.
                this.IsEmpty = Items.Count == 0;
                this.IsFetching = false;
                this.IsRefreshing = false;
            }
        }

        void OnSubmitSelectedItems()
        {
            // SetQty runs on every selected item before the list is handed over.
            SelectedItems.ForEach(i => i.SetQty());
            MultipleSalesItemSelected?.Invoke(new List<SalesOrderItemModel>(SelectedItems));
        }

        void OnShowModulesListCommand()
        {
            this.ShowModuleItemList = !this.ShowModuleItemList;
        }

        private QueryOptions GetQueryOptions()
        {
            // An empty parsed collection is used so that its ToString builds a URL-encoded query
            // string from the values added below.
            NameValueCollection queryString = HttpUtility.ParseQueryString(string.Empty);
            if (SearchString != null && SearchString != "")
            {
                queryString["search"] = SearchString ?? "";
            }

            // Pages are requested five items at a time; no database-side filters are sent.
            return new QueryOptions(new PageOptions(page, 5, false)).Api(queryString.ToString()).Db(new List<QueryFilter>());
        }
    }
}
