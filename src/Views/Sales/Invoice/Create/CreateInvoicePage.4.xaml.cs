/*
 * Drives the invoice-creation page's actions: opening an item editor, selecting proforma invoices
 * for the current customer, and routing after a successful submit. Each picker page is pushed onto
 * the navigation stack, and its selection event passes the result back into the view model. After
 * submit, the route depends on _isFromDetails and on the user's answer to the success alert.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using DaltaLio.Helpers;
using DaltaLio.Interfaces;
using DaltaLio.ListItems.Sales.Invoice;
using DaltaLio.Models.Common;
using DaltaLio.Models.Helpers;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.Order;
using DaltaLio.ViewModels.Sales.Invoice;
using DaltaLio.ViewModels.Sales.Invoice.Create;
using DaltaLio.Views.Sales.ProfomaInvoice.Selection;
using DaltaLio.Views.Sales.Invoice.Payloads;
using DaltaLio.Views.Sales.Invoice.Submission;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.Invoice.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateInvoicePage : CreateSalesViewPage<CreateInvoiceViewModel, InvoiceApplicationModel,
        InvoiceItemModel>
    {
        protected override async Task AddItem(InvoiceItemModel item)
        {
            var page = new CreateInvoiceItemPage(ViewModel.BusinessPartnerModel.CardCode, item);
            // The tax value raised with the event is not used; the selected item goes to
            // OnEditItem.
            page.SalesItemSelected += (selectedItem, tax) => { ViewModel.OnEditItem(selectedItem); };
            await Navigation.PushAsync(page);
        }

        protected override async Task AddProformaInvoice()
        {
            // When CheckCustomer returns false, no selection page opens.
            var valid = await CheckCustomer();

            if (!valid)
            {
                return;
            }

            var proformaInvoiceSelectPage = new ProformaInvoiceSelectPage(ViewModel.BusinessPartnerModel.CardCode);
            proformaInvoiceSelectPage.MultipleItemSelected += item =>
            {
                ViewModel.OnAddProformaInvoice(item);

                return;
            };
            await Navigation.PushAsync(proformaInvoiceSelectPage);
        }

        protected override async Task SubmitOrder(ResultModel result)
        {
            // Coming from a details page, the page only confirms and pops back, without offering
            // to open the new invoice.
            if (_isFromDetails)
            {
                await DisplayAlert("Success", result.Message, "OK");
                await Navigation.PopAsync();
                return;
            }

            var submit = await DisplayAlert("Success", result.Message + " View sales invoice?",
                "View Details", "Cancel");

            if (!submit)
            {
                await Navigation.PopAsync();
                return;
            }

            // Removes the topmost page before pushing the details page, so going back from details
            // skips that page.
            Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);

            // If Data is not an InvoiceModel, the id becomes an empty string and Tag gets a new
            // InvoiceModel holding that id.
            var id = (result.Data as InvoiceModel)?.Id ?? "";
            var model = DetailApprovalRouteModel.Default(id);
            model.Tag = result.Data as InvoiceModel ?? new InvoiceModel {Id = id};
            await Navigation.PushAsync(new InvoiceDetailsPage(model));
        }
    }
}
