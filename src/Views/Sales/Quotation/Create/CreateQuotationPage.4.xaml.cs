/*
 * Handles two steps of editing a quotation. Tapping a line item opens an item editor, and the
 * edited item is handed back to the view model. A service result becomes a success alert, after
 * which the user either goes back or moves on to the quotation's details page.
 */
using DaltaLio.Controls.Inputs;
using DaltaLio.Extensions;
using DaltaLio.ListItems.Sales.Business;
using DaltaLio.ListItems.Sales.SalesOrder;
using DaltaLio.ListItems.Sales.Transaction;
using DaltaLio.Models;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Sales.Quotation.Create;
using DaltaLio.Views.Common;
using DaltaLio.Views.Common.TransactionDocs;
using DaltaLio.Views.Sales.Quotation.Submission;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.Quotation.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateQuotationPage : CreateSalesViewPage<CreateQuotationViewModel, QuotationModel, SalesOrderItemModel>
    {
        async void OnSelectItem(object sender, ItemTappedEventArgs args)
        {
			// The cast uses as, so a tapped row that is not a SalesOrderItemModel reaches the
			// editor as null.
			SalesOrderItemModel item = args.Item as SalesOrderItemModel;

            var itemPage = new CreateQuotationItemPage(ViewModel.BusinessPartnerModel.CardCode, item);

            // The tax argument is ignored. Only the edited item goes to ViewModel.OnEditItem.
            itemPage.SalesItemSelected += (item , tax) =>
            {
                ViewModel.OnEditItem(item);
            };

            await Navigation.PushAsync(itemPage);
        }

        private async void ProcessRequest(ServiceResult result)
        {
            // When opened from the details page, one alert and a single pop return the user there.
            if (_isFromDetails)
            {
                await DisplayAlert("Success", result.Message, "OK");
                await Navigation.PopAsync();
                return;
            }

            bool view = await DisplayAlert("Success", $"{result.Message} View quotation?", "View Details", "Cancel");

            //NOTE: this will remove the page to div0id when viewing the

            //details to avoid a loop when pressing back from cancel.
            if (view)
            {
                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);

                // If the result carries no QuotationModel, the id is empty. The tag then gets a
                // new model with that id, so it is never null.
                var id = (result.Data as QuotationModel)?.Id ?? "";

                DetailApprovalRouteModel detailModel = DetailApprovalRouteModel.Default(id);
                
                detailModel.Tag = result.Data as QuotationModel ?? new QuotationModel { Id = id};

                await Navigation.PushAsync(new QuotationDetailsPage(detailModel));
                return;
            }

            await Navigation.PopAsync();
        }
    }
}
