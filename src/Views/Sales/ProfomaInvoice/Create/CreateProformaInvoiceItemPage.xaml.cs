/*
 * Lets the user pick and confirm one proforma invoice line: the page wraps the given item in its
 * view model, loads data on construction, and opens an item list for the business partner code to
 * choose from. Saving validates, hands the chosen item and tax amount to SalesItemSelected
 * subscribers, then returns to the previous page.
 */
using DaltaLio.Controls.Buttons;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.RestApiClient;
using DaltaLio.Views.Sales.SalesItems;
using System;
using Xamarin.Forms;

namespace DaltaLio.Views.Sales.ProfomaInvoice.Create
{
    public partial class CreateProformaInvoiceItemPage : CreateSalesItemViewPage<ViewModels.Sales.ProfomaInvoice.Create.CreateProformaInvoiceItemViewModel, InvoiceItemModel>
    {
        public CreateProformaInvoiceItemPage(string bpCode, InvoiceItemModel item = null)
            : base(new ViewModels.Sales.ProfomaInvoice.Create.CreateProformaInvoiceItemViewModel(new InvoiceItemModel((SalesOrderItemModel)item) { TempId = item.TempId }))
        {
            InitializeComponent();

            _bpCode = bpCode;


            // Subscribed before OnLoadItems so results raised during loading reach GetDataResult.
            ViewModel.GetActions += (result) =>
            {
                GetDataResult(result);
            };
            ViewModel.OnLoadItems();

            CTABtns.SinglePrimaryBtn.Clicked += (sender, args) =>
            {
                OnSaveItemTapped(sender, args);
            };
        }

        async void OnSearchItemTapped(object sender, EventArgs eventArgs)
        {
            // Passes the partner code saved in the constructor to the item list.
            var itemPage = new SalesItemsListPage(false, null, null, true, _bpCode);

            itemPage.SalesItemSelected += (item) =>
            {
                ViewModel.UpdateSalesOrderItem(new InvoiceItemModel(item), item.Price);
            };

            await Navigation.PushAsync(itemPage);
        }

        async void OnSaveItemTapped(object sender, EventArgs eventArgs)
        {
            if (ValidateItem() == false)
            {
                return;
            }

            // Without an item code nothing is reported to listeners, but the page still closes.
            if (ViewModel.SalesOrderItemModel?.ItemCode != null)
            {
                SalesItemSelected?.Invoke(ViewModel.SalesOrderItemModel, ViewModel.TaxCodeAmount);
            }

            await Navigation.PopAsync();
        }
    }
}
