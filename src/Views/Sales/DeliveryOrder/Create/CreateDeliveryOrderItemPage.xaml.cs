/*
 * Lets the user pick and save one delivery order line: the view model gets a model built from the
 * given item, the search handler opens a sales item list whose choice updates that model, and the
 * save handler validates, reports the result through SalesItemSelected and closes the page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.ViewModels.Sales.Transaction;
using DaltaLio.Models.Sales.DeliveryOrder.Create;
using DaltaLio.ViewModels.Sales.DeliveryOrder.Create;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Views.Sales.SalesItems;
using DaltaLio.Models.Filter;
using DaltaLio.Helpers.Enums;

namespace DaltaLio.Views.Sales.DeliveryOrder.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class CreateDeliveryOrderItemPage : CreateSalesItemViewPage<CreateDeliveryOrderItemViewModel, DeliveryOrderItemModel>
    {
        public CreateDeliveryOrderItemPage(DeliveryOrderItemModel item) : base(new CreateDeliveryOrderItemViewModel(new DeliveryOrderItemModel(item) { TempId = item.TempId }))
        {
            InitializeComponent();

            // The handlers are attached before OnLoadItems runs, so any results raised while
            // loading still reach GetDataResult.
            ViewModel.GetActions += (result) => GetDataResult(result);
            CTABtns.SinglePrimaryBtn.Clicked += (sender, args) => OnSaveItemTapped(sender, args);

            ViewModel.OnLoadItems();
        }

        #region Load Click Events
        async void OnSearchItemTapped(object sender, EventArgs eventArgs)
        {
            var itemsPage = new SalesItemsListPage(false, null);
            itemsPage.SalesItemSelected += (item) =>
            {
                // A newly picked item starts at one unit for both delivery and order quantity, and
                // its price is passed in separately.
                var deliveryItem = new DeliveryOrderItemModel(item)
                {
                    DeliveryQty = 1,
                    Qty = 1
                };
                ViewModel.UpdateSalesOrderItem(deliveryItem, item.Price);
            };
            await Navigation.PushAsync(itemsPage);
        }

        async void OnSaveItemTapped(object sender, EventArgs eventArgs)
        {
            if (!ValidateItem()) return;

            // If there is no item code, nothing is reported, but the page still closes.
            if (ViewModel.SalesOrderItemModel?.ItemCode != null)
            {
                SalesItemSelected?.Invoke(ViewModel.SalesOrderItemModel, ViewModel.TaxCodeAmount);
            }
            await Navigation.PopAsync();
        }
        #endregion
    }
}
