/*
 * Backs a page for adding or editing one invoice line. The constructor wraps a copy of the given
 * item in a view model, subscribes to its results, loads items and wires the primary button to
 * saving. Searching opens an item list for the stored business partner code, and the chosen item
 * replaces the line. Saving validates, reports the line and its tax amount through
 * SalesItemSelected, then returns to the previous page.
 */
using FFImageLoading.Forms;
using DaltaLio.CustomRenderer;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Amount;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Sales.Transaction;
using DaltaLio.Views.Sales.SalesItems;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using static DaltaLio.Helpers.Enums.SalesModuleEnum;

namespace DaltaLio.Views.Sales.Invoice.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateInvoiceItemPage : CreateSalesItemViewPage<ViewModels.Sales.SalesOrder.Create.CreateInvoiceItemViewModel, Models.Sales.Invoice.InvoiceItemModel>
    {
        /// <summary>
        /// The item is rebuilt through its sales order form and keeps its TempId, so the caller can
        /// match the edited line.
        /// </summary>
        public CreateInvoiceItemPage(String bpCode, InvoiceItemModel item = null) : base(new ViewModels.Sales.SalesOrder.Create.CreateInvoiceItemViewModel(new InvoiceItemModel((SalesOrderItemModel)item) { TempId = item.TempId }))
        {
            InitializeComponent();
            _bpCode = bpCode;

            // Subscribing before OnLoadItems lets results from that load reach GetDataResult.
            ViewModel.GetActions += result => GetDataResult(result);
            ViewModel.OnLoadItems();

            CTABtns.SinglePrimaryBtn.Clicked += (sender, args) => OnSaveItemTapped(sender, args);
        }

        private async void OnSearchItemTapped(object sender, EventArgs eventArgs)
        {
            var salesItemsListPage = new SalesItemsListPage(false, null, null, true, _bpCode);

            salesItemsListPage.SalesItemSelected += (item) =>
            {
                // The chosen item's price is passed along with the new line.
                ViewModel.UpdateSalesOrderItem(new InvoiceItemModel(item), item.Price);
            };
            await Navigation.PushAsync(salesItemsListPage);
        }

        private async void OnSaveItemTapped(object sender, EventArgs eventArgs)
        {
            if (!ValidateItem())
            {
                return;
            }

            // Without an item code nothing is reported, yet the page still closes.
            if (ViewModel.SalesOrderItemModel?.ItemCode != null)
            {
                SalesItemSelected?.Invoke(ViewModel.SalesOrderItemModel, ViewModel.TaxCodeAmount);
            }

            await Navigation.PopAsync();
        }
    }
}
