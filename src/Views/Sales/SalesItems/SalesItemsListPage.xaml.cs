/*
 * Presents sales order items for selection as a Xamarin.Forms page, in either single or multiple
 * selection mode. The constructor builds the view model, forwards its multi-selection callback and
 * chooses the list cell template for the mode. In single mode a tap hands the item to
 * SalesItemSelected and pops the page. In multiple mode taps toggle items in the view model, which
 * later returns the chosen list through SubmitSelectedItems. Module picker events set the view
 * model's SelectedModule from the chosen module's title.
 */
using System;
using System.Collections.Generic;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Sales;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.SalesItems
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesItemsListPage : ContentPage
    {
        /// <summary>
        /// Set by the caller; in single mode it receives the tapped item before the page pops.
        /// </summary>
        public Action<SalesOrderItemModel> SalesItemSelected;
        public Action<List<SalesOrderItemModel>> MultipleSalesItemSelected;
        readonly SalesItemsViewModel vm;
        /// <summary>
        /// Starts true and goes false while a pop is awaited, so rapid repeated taps neither fire
        /// the callback twice nor pop twice.
        /// </summary>
        bool _canNavigate;
        bool _isMultipleSelection;
        bool _isForDismissLoading;
        bool _hasQuantity;

        public SalesItemsListPage(bool isMultipleSelection, System.Collections.ObjectModel.ObservableCollection<SalesModuleModel> moduleItems, SalesModuleEnum.SalesTypeModuleEnum? module = null, bool hasQuantity = true, string bpCode = "")
        {
            _canNavigate = true;
            _hasQuantity = true;
            InitializeComponent();
            _isMultipleSelection = isMultipleSelection;
            _hasQuantity = hasQuantity;
            QuantityLabel.IsVisible = hasQuantity;
            BindingContext = vm = new SalesItemsViewModel(isMultipleSelection, moduleItems, bpCode, module);

            // The view model raises this when a multi-selection is confirmed; the page passes the
            // list on and closes.
            vm.MultipleSalesItemSelected = (items) =>
            {
                SubmitSelectedItems(items);
            };
            SetupInfiniteListview();
        }

        void SetupInfiniteListview()
        {
            CustomInfiniteListRefreshView.Content.BindingContext = vm;
            if (_isMultipleSelection)
            {
                CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() =>
                {
                    // The quantity flag goes to each cell so cells follow the same setting as
                    // QuantityLabel.
                    return new ListItems.Sales.MultipleSelectSalesItemCell(_hasQuantity);
                });
            }
            else
            {
                CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() =>
                {
                    return new ListItems.Sales.SalesItemCell();
                });
            }
            CustomInfiniteListRefreshView.CellItemTapped += (sender, args) =>
            {
                Handle_ItemTapped(sender, args);
            };
        }

        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            var model = ((SalesOrderItemModel)e.Item);
            // In multiple mode a tap only changes selection state and never navigates.
            if (_isMultipleSelection)
            {
                vm.ToggleSingleSelection(model);
            }
            else
            {
                if (_canNavigate)
                {
                    _canNavigate = false;
                    SalesItemSelected?.Invoke(model);
                    await Navigation.PopAsync();
                    _canNavigate = true;
                }
            }
        }

        async void SubmitSelectedItems(List<SalesOrderItemModel> items)
        {
            // With no caller handler the page stays open and the chosen items are not passed
            // anywhere.
            if (MultipleSalesItemSelected != null)
            {
                MultipleSalesItemSelected.Invoke(items);
                await Navigation.PopAsync();
            }
        }

        void Handle_ModuleItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            var module = ((SalesModuleModel)e.Item);
            vm.SelectedModule = module.ModuleTitle;
        }

        void ModulePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            var selectedIndex = picker.SelectedIndex;

            // SelectedIndex is -1 when the picker has no selection, and then SelectedModule keeps
            // its current value.
            if (selectedIndex != -1)
            {
                vm.SelectedModule = ((SalesModuleModel)picker.ItemsSource[selectedIndex]).ModuleTitle;
            }
        }

        void SelectModule_Tapped(object sender, EventArgs e)
        {
            // Focusing a Picker opens its selection list, so tapping this element behaves like
            // tapping the picker.
            ModulePicker.Focus();
        }
    }
}
