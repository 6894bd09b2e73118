/*
 * Lets the user create or edit one sales order item. The constructor builds the view model from a
 * copy of the given item, wires its events and starts loading items. Searching opens an item list
 * for the stored business partner and copies the chosen item into the view model. Saving
 * validates, raises SalesItemSelected with the item and its tax amount, then returns to the
 * previous page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.ViewModels.Sales.SalesOrder.Create;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Views.Sales.SalesItems;
using DaltaLio.RestApiClient;

namespace DaltaLio.Views.Sales.SalesOrder.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateSalesOrderItemPage : CreateSalesItemViewPage<CreateSalesOrderItemViewModel, SalesOrderItemModel>
    {
        /// <summary>
        /// The view model gets a copy of the item, keeping its TempId, or default when item is
        /// null.
        /// </summary>
        public CreateSalesOrderItemPage(string bpCode, SalesOrderItemModel item = null)
          : base(new CreateSalesOrderItemViewModel(new SalesOrderItemModel(item) { TempId = item != null ? item.TempId : default }))
        {
            InitializeComponent();

            _bpCode = bpCode;

            ViewModel.GetActions += (result) => GetDataResult(result);

            CTABtns.SinglePrimaryBtn.Clicked += OnSaveItemTapped;

            // Called last, after GetActions already has a handler.
            ViewModel.OnLoadItems();
        }

        async void OnSearchItemTapped(object sender, EventArgs eventArgs)
        {
            var page = new SalesItemsListPage(false, null, null, true, _bpCode);
            page.SalesItemSelected += delegate (SalesOrderItemModel item)
            {
                // The chosen item is copied again before the view model takes it, along with its
                // price.
                ViewModel.UpdateSalesOrderItem(new SalesOrderItemModel(item), item.Price);
            };
            await Navigation.PushAsync(page);
        }

        async void OnSaveItemTapped(object sender, EventArgs eventArgs)
        {
            if (!ValidateItem())
            {
                return;
            }

            // An item without an ItemCode raises nothing, but the page still closes.
            if (ViewModel.SalesOrderItemModel?.ItemCode != null)
            {
                SalesItemSelected?.Invoke(ViewModel.SalesOrderItemModel, ViewModel.TaxCodeAmount);
            }

            await Navigation.PopAsync();
        }
    }
}
