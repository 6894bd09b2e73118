/*
 * Runs two steps of creating a proforma invoice on this page. It opens an item editor whose
 * results are passed back to the view model. Once the sales document is created, it alerts the
 * user and then either pops back or replaces this page with the new invoice's details view.
 */
using DaltaLio.ListItems.Sales.Invoice;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.ViewModels.Sales.ProfomaInvoice.Create;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.ProfomaInvoice.Create
{
    public partial class CreateProformaInvoicePage : CreateSalesViewPage<CreateProformaInvoiceViewModel, InvoiceApplicationModel, InvoiceItemModel>
    {
        protected override async System.Threading.Tasks.Task AddEditItem(InvoiceItemModel item)
        {
            // The editor receives the view model's business partner CardCode, so a partner must be
            // set before an item is added or edited.
            var itemPage = new CreateProformaInvoiceItemPage(ViewModel.BusinessPartnerModel.CardCode, item);
            itemPage.SalesItemSelected += (item, tax) =>
            {
                ViewModel.OnEditItem(item);
            };

            // Push the new view on top of the stack
            await Navigation.PushAsync(itemPage);
        }

        protected override async void SalesDocumentCreated(object sender, Services.Sales.Transaction.CreateSalesDocumentResultModel<InvoiceApplicationModel> result)
        {
            // When this page was opened from a details page, the user simply returns there and is
            // not offered the details view.
            if (_isFromDetails)
            {
                await DisplayAlert("Success", result.Message, "OK");
                await Navigation.PopAsync();
            }
            else
            {
                var viewDetails = await DisplayAlert("Success", $"{result.Message} View invoice?", "View Details", "Cancel");

                if (viewDetails)
                {
                    // The top of the stack is this page, so removing it first means Back from the
                    // details page skips the finished creation form.
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);

                    var clickedInvoice = result.Data as Models.Sales.ProfomaInvoice.ProformaInvoiceModel;

                    // If Data is not a ProformaInvoiceModel, the id becomes an empty string and
                    // the route's Tag gets a new model carrying that id.
                    var id = clickedInvoice?.Id ?? "";
                    var route = Models.Common.DetailApprovalRouteModel.Default(id);
                    route.Tag = result.Data as Models.Sales.ProfomaInvoice.ProformaInvoiceModel ?? new Models.Sales.ProfomaInvoice.ProformaInvoiceModel { Id = id };

                    await Navigation.PushAsync(new Views.Sales.ProfomaInvoice.Submission.ProformaInvoiceDetailsPage(route));
                }
                else
                {
                    await Navigation.PopAsync(); // Pops the proforma invoice page
                }
            }
        }
    }
}
