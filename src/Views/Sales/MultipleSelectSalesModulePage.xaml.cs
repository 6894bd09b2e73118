/*
 * Lets the user pick sales documents of one module type and returns the choice to the page that
 * opened it. Taps toggle selection in MultipleSelectSalesModuleViewModel, and the view model
 * reports the final list through its MultipleSalesItemSelected callback, which lands in
 * SubmitSelectedItems. With hasModuleSelection set, a SalesItemsListPage is pushed over the chosen
 * documents and its item picks are forwarded through MultipleSalesItemSelected. Otherwise the
 * documents themselves go out through MultipleSalesModuleSelected. Callers must assign the
 * callback they need before the user submits.
 */
using System;
using System.Collections.Generic;
using DaltaLio.Controls.List;
using DaltaLio.Helpers.Enums;
using DaltaLio.ListItems.Sales;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Sales;
using DaltaLio.Views.Sales.SalesItems;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultipleSelectSalesModulePage : ContentPage
    {
        /// <summary>
        /// Raised with the chosen documents only when hasModuleSelection is false.
        /// </summary>
        public Action<List<SalesModuleModel>> MultipleSalesModuleSelected;
        /// <summary>
        /// Raised with the chosen order items only when hasModuleSelection is true.
        /// </summary>
        public Action<List<SalesOrderItemModel>> MultipleSalesItemSelected;

        private readonly MultipleSelectSalesModuleViewModel vm;
        private bool _canNavigate = true;
        private bool _hasModuleSelection;
        private bool _isMultipleSelectFromModule = true;
        private bool isForDismissLoading;

        private SalesModuleEnum.SalesTypeModuleEnum _module;

        public MultipleSelectSalesModulePage(SalesModuleEnum.SalesTypeModuleEnum salesTypeModule, bool hasModuleSelection = false, bool isMultipleSelectFromModule = true)
        {
            InitializeComponent();
            this.BindingContext = vm = new MultipleSelectSalesModuleViewModel(salesTypeModule);

            // Routes the view model's submission into this page's navigation logic.
            vm.MultipleSalesItemSelected = (items) => SubmitSelectedItems(items);
            _hasModuleSelection = hasModuleSelection;
            _module = salesTypeModule;
            _isMultipleSelectFromModule = isMultipleSelectFromModule;
            SetupInfiniteListview();
            SetupTitle();
        }

        private void SetupTitle()
        {
            // Any module not listed keeps the default title and search placeholder.
            switch (_module)
            {
                case SalesModuleEnum.SalesTypeModuleEnum.SO:
                    SearchBar.customSearchBar.Placeholder = "Search SO no";
                    this.Title = "Sales Order";
                    break;
                case SalesModuleEnum.SalesTypeModuleEnum.DO:
                    SearchBar.customSearchBar.Placeholder = "Search DO no";
                    this.Title = "Delivery Order";
                    break;
                case SalesModuleEnum.SalesTypeModuleEnum.QUO:
                    SearchBar.customSearchBar.Placeholder = "Search Quotation no";
                    this.Title = "Quotation";
                    break;
                case SalesModuleEnum.SalesTypeModuleEnum.SI:
                    SearchBar.customSearchBar.Placeholder = "Search INV no";
                    this.Title = "Invoice";
                    break;
                case SalesModuleEnum.SalesTypeModuleEnum.PI:
                    SearchBar.customSearchBar.Placeholder = "Search PROINV no";
                    this.Title = "Proforma Invoice";
                    break;
                default:
                    break;
            }
        }

        private void SetupInfiniteListview()
        {
            CustomInfiniteListRefreshView.Content.BindingContext = vm;

            var multipleListDataTemplate = new DataTemplate(() => { return new MultipleSelectSalesModuleCell(); });
            var singleListDataTemplate = new DataTemplate(() => { return new SingleSelectSalesModuleCell(); });

            // Chooses the multiple-select cell by default and the single-select cell when
            // isMultipleSelectFromModule is false.
            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = _isMultipleSelectFromModule ? multipleListDataTemplate : singleListDataTemplate;
            CustomInfiniteListRefreshView.CellItemTapped += (sender, args) => Handle_ItemTapped(sender, args);
        }

        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (null == e.Item)
                return;

            var item = (SalesModuleModel)e.Item;
            // A tap only changes the selection state. Nothing is returned until the view model
            // fires its submit callback.
            vm.ToggleSingleSelection(item);
        }

        private async void SubmitSelectedItems(List<SalesModuleModel> items)
        {
            if (_hasModuleSelection)
            {
                // Passes the chosen documents as a new ObservableCollection so the item page gets
                // its own collection instance.
                var salesItemsListPage = new SalesItemsListPage(true, new System.Collections.ObjectModel.ObservableCollection<SalesModuleModel>(items), _module, true, "");
                // When the item page reports its picks, this handler forwards them and then pops
                // one page.
                salesItemsListPage.MultipleSalesItemSelected = async (salesItems) =>
                {
                    // With no subscriber, the picks are dropped and no pop happens.
                    if (MultipleSalesItemSelected != null)
                    {
                        MultipleSalesItemSelected(salesItems);
                        await Navigation.PopAsync();
                    }
                };

                await Navigation.PushAsync(salesItemsListPage);
            }
            else
            {
                // With no subscriber, this page stays open and the selection is not returned.
                if (MultipleSalesModuleSelected != null)
                {
                    MultipleSalesModuleSelected(items);
                    await Navigation.PopAsync();
                }
            }
        }
    }
}
