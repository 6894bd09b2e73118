/*
 * Lets the user pick an item and a supplier for one purchase requisition line, then hands the
 * finished line to whoever opened the page. The view model is built from the header's required
 * date and an optional existing item, and holds all the state that the pickers and the save step
 * read and write. Picking opens other pages whose callbacks update the view model. Saving checks
 * the item, raises SalesItemSelected and pops the page.
 */
using System;
using System.Collections.ObjectModel;
using DaltaLio.Controls.Buttons;
using DaltaLio.Controls.Create.Sales;
using DaltaLio.Models;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Sales.PurchaseRequisiton.Create;
using DaltaLio.Views.Filter;
using DaltaLio.Views.Sales.SalesItems;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.PurchaseRequisition.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreatePurchaseRequisitionItemPage : ContentPage
    {
        private readonly CreatePurchaseRequisitionItemViewModel vm;
        /// <summary>
        /// Raised only from the save handler after every check passes, with the view model's
        /// current item.
        /// </summary>
        public Action<SalesOrderItemModel> SalesItemSelected;

        /// <summary>
        /// Taken from the item passed in, or zero when none is given, and written onto any item
        /// picked later so the replacement keeps the same TempId.
        /// </summary>
        private int _tempId;
        
        public CreatePurchaseRequisitionItemPage(DateTime headerRequiredDate, SalesOrderItemModel item)
        {
            InitializeComponent();

            BindingContext = vm = new CreatePurchaseRequisitionItemViewModel(headerRequiredDate, item);
            if (item != null)
            {
                _tempId = item.TempId;
            }
            //Save Item
            CTABtns.SinglePrimaryBtn.Clicked += (sender, args) => {OnSaveItemTapped(sender, args);};
        }

        private async void OnSelectSupplierPicker(object sender, EventArgs e)
        {
            var vendorList = new ReusableFilterPage(new ObservableCollection<FilterModel>(vm.Suppliers), 
                "Supplier/Vendor", false, true, false);
            // The filter page reports a chosen vendor through this callback, which replaces the
            // view model's supplier.
            vendorList.UpdateSelectedItem += selectedVendor =>
            {
                vm.SupplierModel = selectedVendor;
            };
            await Navigation.PushModalAsync(vendorList, false);
        }
        
        private async void OnSearchItemTapped(object sender, EventArgs eventArgs)
        {
            var salesItemsListPage = new SalesItemsListPage(isMultipleSelection: false, moduleItems: null);
            salesItemsListPage.SalesItemSelected += item =>
            {
                item.TempId = _tempId;
                // The list's Price becomes the line's UnitPrice before the view model takes the
                // item.
                item.UnitPrice = item.Price;
                vm.UpdateSalesOrderItem(item);
            }; 
            await Navigation.PushAsync(salesItemsListPage);
        }
        
        private async void OnSaveItemTapped(object sender, EventArgs eventArgs)
        {
            if (vm.SalesOrderItemModel?.ItemCode == null)
            {
                _ = DisplayAlert(
                    "Create Purchase",
                    "Please select an Item",
                    "OK");
                return;
            }

            // Only an empty name is caught here; a null ItemName passes this check.
            if (vm.SalesOrderItemModel?.ItemName == "" 
                || vm.SalesOrderItemModel?.UomValue == null
                || vm.SalesOrderItemModel?.RequiredDate == null)
            {
                _ = DisplayAlert(
                    "Create Purchase",
                    "Please fill out required fields.",
                    "OK");
                return;
            }
            
            // Zero and negative quantities are both rejected.
            if (vm.Quantity <= 0)
            {
                _ = DisplayAlert(
                    "Create Purchase",
                    "Quantity should be more than 0.",
                    "OK");
                return;
            }
            if(vm.SalesOrderItemModel?.ItemCode != null) SalesItemSelected?.Invoke(vm.SalesOrderItemModel);
            
            // The callback runs first, so the opener has the item before this page is removed.
            await Navigation.PopAsync();
        }
    }
}
