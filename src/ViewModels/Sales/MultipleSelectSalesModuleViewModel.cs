/*
 * Backs a picker that lists sales documents of one module type and hands the ticked ones back to a
 * subscriber. The constructor picks the module's fixed sample list and, for SI and PI, switches
 * from free multi-tick to one-at-a-time selection. Taps go through ToggleSelectionCommand into
 * ToggleSingleSelection, which flips IsSelected on the items, and SubmitCommand collects the
 * flagged items for the MultipleSalesItemSelected callback. Search visibility and text are kept as
 * bindable flags. OnLoadItems and OnLoadMoreItems page through the sample data using the page,
 * totalPageCount and IsFetching state from the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmHelpers;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.CommunityToolkit;
using DaltaLio.Models;
using DaltaLio.Models.Sales;
using Xamarin.Forms;
using DaltaLio.Repository.Sales;
using DaltaLio.ViewModels.Common;
using BaseViewModel = DaltaLio.ViewModels.Common.BaseViewModel;
using DaltaLio.Models.Common.Query;
using DaltaLio.RestApiClient;
using DaltaLio.Helpers.Enums;

namespace DaltaLio.ViewModels.Sales
{
    public class MultipleSelectSalesModuleViewModel : BaseViewModel
    {
        /// <summary>
        /// Fixed at construction; it decides which sample list is loaded and whether selection is
        /// single or multiple.
        /// </summary>
        private readonly SalesModuleEnum.SalesTypeModuleEnum _salesModule;
        public Action<ResourceClient<object>> SubmitActions;
        /// <summary>
        /// Raised on submit with the selected items; the null-conditional invoke means nothing
        /// happens when no handler is attached.
        /// </summary>
        public Action<List<SalesModuleModel>> MultipleSalesItemSelected;

        private ObservableCollection<SalesModuleModel> _moduleItems;
        public ObservableCollection<SalesModuleModel> ModuleItems { get => _moduleItems; set => SetProperty(ref _moduleItems, value); }

        private int _itemCount;
        public int ItemCount { get => _itemCount; set => SetProperty(ref _itemCount, value); }

        private string _searchString;
        public string SearchString
        {
            get => _searchString;
            set
            {
                SetProperty(ref _searchString, value);
                // Runs after the backing field is stored, so it sees the new text: null or ""
                // gives false, any other text (even a space) gives true.
                ShowRecordsFound = (_searchString != null && _searchString != "");
            }
        }

        private bool _isSearching;
        public bool IsSearching { get => _isSearching; set => SetProperty(ref _isSearching, value); }

        private bool _showRecordsFound;
        public bool ShowRecordsFound { get => _showRecordsFound; set => SetProperty(ref _showRecordsFound, value); }

        /// <summary>
        /// The getter creates a new Command on every read, and the parameter is cast straight to
        /// SalesModuleModel, so the bound item must be of that type.
        /// </summary>
        public ICommand ToggleSelectionCommand => new Command((item) => { ToggleSingleSelection((SalesModuleModel)item); });
        public ICommand SubmitCommand => new Command(OnSubmitSelectedItems);
        public ICommand LoadItemsCommand { get; }
        public ICommand LoadMoreItemsCommand { get; }
        public ICommand ShowHideSearchCommand { get; }
        public ICommand ClearSearchCommand { get; }

        /// <summary>
        /// Starts as true; the constructor sets it to false for SI and PI, which puts
        /// ToggleSingleSelection in single-selection mode.
        /// </summary>
        public bool _isMultipleSelection = true;
        /// <summary>
        /// -1 means nothing is selected in single-selection mode; the sample ids start at 0, so -1
        /// never matches a real item.
        /// </summary>
        private int _previousSelectedKey = -1;

        private readonly SalesRepository _salesRepository;
        public MultipleSelectSalesModuleViewModel(SalesModuleEnum.SalesTypeModuleEnum salesModule)
        {
            _salesModule = salesModule;
            ModuleItems = new ObservableCollection<SalesModuleModel>();

            _salesRepository = new SalesRepository();
            // The search bar starts out visible.
            IsSearching = true;

            ShowHideSearchCommand = new Command(ShowHideSearch);
            ClearSearchCommand = new Command(ClearSearch);

            // Only the SI and PI branch changes the selection mode; PI passes true so its titles
            // get the proforma prefix.
            switch (_salesModule)
            {
                case SalesModuleEnum.SalesTypeModuleEnum.QUO:
                    SetupQuotationDemoData();
                    break;
                case SalesModuleEnum.SalesTypeModuleEnum.DO:
                    SetupDODemoData();
                    break;
                case SalesModuleEnum.SalesTypeModuleEnum.SI:
                case SalesModuleEnum.SalesTypeModuleEnum.PI:
                    _isMultipleSelection = false;
                    SetupInvoiceDemoData(_salesModule == SalesModuleEnum.SalesTypeModuleEnum.PI);
                    break;
                default:
                    SetupSODemoData();
                    break;
            }
        }

        private void ClearSearch()
        {
            // The SearchString setter already turns ShowRecordsFound off for "", so the next line
            // restates that value.
            SearchString = "";
            ShowRecordsFound = false;
        }

        private void ShowHideSearch()
        {
            // Hiding the search also empties its text, so a hidden search never keeps stale text.
            IsSearching = !IsSearching;
            if (!IsSearching) ClearSearch();
        }

        /// <summary>
        /// In multi mode each tap flips one item on its own; in single mode it also unticks the
        /// item remembered in _previousSelectedKey.
        /// </summary>
        public void ToggleSingleSelection(SalesModuleModel itemModel)
        {
            if (_isMultipleSelection)
            {
                itemModel.IsSelected = !itemModel.IsSelected;
            }
            else
            {
                // Only a different item is cleared; tapping the current item again falls through
                // to the toggle below and unticks it. Trace: tap id 1 → key 1; tap id 2 → id 1
                // unticked, id 2 ticked, key 2; tap id 2 again → unticked, key -1.
                if (_previousSelectedKey != -1 && _previousSelectedKey != itemModel.ModuleId)
                {
                    // Looked up by id in the current list; if that list has been replaced and the
                    // id is gone, nothing is unticked.
                    var previousModule = ModuleItems.FirstOrDefault(p => p.ModuleId == _previousSelectedKey);
                    if (previousModule != null)
                    {
                        previousModule.IsSelected = false;
                    }
                }

                itemModel.IsSelected = !itemModel.IsSelected;
                _previousSelectedKey = itemModel.IsSelected
                    ? itemModel.ModuleId
                    : -1;
            }
        }

        /// <summary>
        /// Resets paging to the first page so the next load clears the list.
        /// </summary>
        private void OnLoadItems()
        {
            if (IsFetching) return;
            page = 1;
            totalPageCount = 1;
            OnLoadMoreItems();
        }
        /// <summary>
        /// async void, so callers cannot await it; the IsFetching guard stops a second load from
        /// starting while one runs.
        /// </summary>
        private async void OnLoadMoreItems()
        {
            if (IsFetching) return;

            IsFetching = true;

            try
            {
                // Page 1 always loads; later pages stop once past the total. Example:
                // totalPageCount 1, page 2 → returns without loading.
                if (page != 1 && page > totalPageCount)
                {
                    IsFetching = false;
                    return;
                }

                if (page == 1) ModuleItems.Clear();

                // This switch has no SI or PI case, so those modules get the SO sample list here,
                // unlike in the constructor.
                switch (_salesModule)
                {
                    case SalesModuleEnum.SalesTypeModuleEnum.QUO:
                        SetupQuotationDemoData();
                        break;
                    case SalesModuleEnum.SalesTypeModuleEnum.DO:
                        SetupDODemoData();
                        break;
                    default:
                        SetupSODemoData();
                        break;
                }

                // Moves on to the next page only after a load finishes without an exception.
                page++;
                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                // The finally block runs on every exit, including the early return and the catch,
                // so the busy and refresh flags are always cleared and IsEmpty matches the list.
                IsEmpty = ModuleItems.Count == 0;
                IsFetching = false;
                IsRefreshing = false;
            }
        }

        private string GetQueryOptions()
        {
            // Builds the query from the fixed page size, the current page and the search text.
            return new QueryModel() { PageSize = RestClient.PAGE_SIZE, PageNumber = page, SearchString = SearchString }.GetQueryString(true);
        }

        private void OnSubmitSelectedItems()
        {
            // Yields an empty list when nothing is ticked, and the handler still receives it.
            var selectedItems = ModuleItems.Where(p => p.IsSelected).ToList();
            MultipleSalesItemSelected?.Invoke(selectedItems);
        }

        /// <summary>
        /// Assigns a new collection with ids 0–2, so the binding refreshes and every earlier tick
        /// is dropped.
        /// </summary>
        public void SetupSODemoData()
        {
            ModuleItems = new ObservableCollection<SalesModuleModel>{
                new SalesModuleModel
                {
                    ModuleId = 0,
                    ModuleTitle = "SO#00064",
                    ModuleDescription = "ORCHID SUPPLIES CO (BP#1000367)",
                    ModuleDate = DateTime.Now,
                    ModulePrice = "MYR 823.63"
                },
                new SalesModuleModel
                {
                    ModuleId = 1,
                    ModuleTitle = "SO#00063",
                    ModuleDescription = "RIVERSIDE TRADERS (BP#1001424)",
                    ModuleDate = DateTime.Now,
                    ModulePrice = "MYR 772.04"
                },
                new SalesModuleModel
                {
                    ModuleId = 2,
                    ModuleTitle = "SO#00059",
                    ModuleDescription = "HARBOUR COATINGS CO (BP#1006390)",
                    ModuleDate = DateTime.Now,
                    ModulePrice = "MYR 1189.97"
                }
            };
        }

        /// <summary>
        /// Same three entries and ids as the SO list, with DO titles.
        /// </summary>
        public void SetupDODemoData()
        {
            ModuleItems = new ObservableCollection<SalesModuleModel>{
                new SalesModuleModel
                {
                    ModuleId = 0,
                    ModuleTitle = "DO#00064",
                    ModuleDescription = "ORCHID SUPPLIES CO (BP#1000367)",
                    ModuleDate = DateTime.Now,
                    ModulePrice = "MYR 823.63"
                },
                new SalesModuleModel
                {
                    ModuleId = 1,
                    ModuleTitle = "DO#00063",
                    ModuleDescription = "RIVERSIDE TRADERS (BP#1001424)",
                    ModuleDate = DateTime.Now,
                    ModulePrice = "MYR 772.04"
                },
                new SalesModuleModel
                {
                    ModuleId = 2,
                    ModuleTitle = "DO#00059",
                    ModuleDescription = "HARBOUR COATINGS CO (BP#1006390)",
                    ModuleDate = DateTime.Now,
                    ModulePrice = "MYR 1189.97"
                }
            };
        }

        /// <summary>
        /// Same three entries and ids as the SO list, with QUO titles.
        /// </summary>
        public void SetupQuotationDemoData()
        {
            ModuleItems = new ObservableCollection<SalesModuleModel>{
                new SalesModuleModel
                {
                    ModuleId = 0,
                    ModuleTitle = "QUO#00064",
                    ModuleDescription = "ORCHID SUPPLIES CO (BP#1000367)",
                    ModuleDate = DateTime.Now,
                    ModulePrice = "MYR 823.63"
                },
                new SalesModuleModel
                {
                    ModuleId = 1,
                    ModuleTitle = "QUO#00063",
                    ModuleDescription = "RIVERSIDE TRADERS (BP#1001424)",
                    ModuleDate = DateTime.Now,
                    ModulePrice = "MYR 772.04"
                },
                new SalesModuleModel
                {
                    ModuleId = 2,
                    ModuleTitle = "QUO#00059",
                    ModuleDescription = "HARBOUR COATINGS CO (BP#1006390)",
                    ModuleDate = DateTime.Now,
                    ModulePrice = "MYR 1189.97"
                }
            };
        }

        /// <summary>
        /// isProforma adds "PRO" before each title, e.g. "PROINV#00064" instead of "INV#00064"; ids
        /// stay 0–2.
        /// </summary>
        public void SetupInvoiceDemoData(bool isProforma)
        {
            ModuleItems = new ObservableCollection<SalesModuleModel>{
                new SalesModuleModel
                {
                    ModuleId = 0,
                    ModuleTitle = $"{(isProforma ? "PRO" : "")}INV#00064",
                    ModuleDescription = "ORCHID SUPPLIES CO (BP#1000367)",
                    ModuleDate = DateTime.Now,
                    ModulePrice = "MYR 823.63"
                },
                new SalesModuleModel
                {
                    ModuleId = 1,
                    ModuleTitle = $"{(isProforma ? "PRO" : "")}INV#00063",
                    ModuleDescription = "RIVERSIDE TRADERS (BP#1001424)",
                    ModuleDate = DateTime.Now,
                    ModulePrice = "MYR 772.04"
                },
                new SalesModuleModel
                {
                    ModuleId = 2,
                    ModuleTitle = $"{(isProforma ? "PRO" : "")}INV#00059",
                    ModuleDescription = "HARBOUR COATINGS CO (BP#1006390)",
                    ModuleDate = DateTime.Now,
                    ModulePrice = "MYR 1189.97"
                }
            };
        }
    }
}
