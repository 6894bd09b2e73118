/*
 * Handles two steps of a credit note creation page: it opens an item editor whose selection
 * callback passes the edited item to the view model, and it reacts to a successful formalization.
 * From details it confirms and pops back; otherwise it asks whether to view the new credit note
 * and, if so, swaps this page for a details page.
 */
using DaltaLio.ViewModels.Sales.CreditNote.Create;
using DaltaLio.Views.Sales.CreditNote.Submission;
using System;
using System.Threading.Tasks;
using DaltaLio.Models.Sales.CreditNote.Create;
using DaltaLio.ListItems.Sales.CreditNote;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.ViewModels.Sales.CreditNote.Submission;
using DaltaLio.Models.Sales.CreditNote.Submission;
using DaltaLio.Models.Common;
using Xamarin.Essentials;

using SaleSubmission = DaltaLio.ViewModels.Sales.Submission.SubmissionViewModel;
using FFImageLoading.Forms;
using FFImageLoading;
using Xamarin.CommunityToolkit.Markup;
using DaltaLio.Models.Sales.Invoice.Submission;

namespace DaltaLio.Views.Sales.CreditNote.Create
{
    //Refresh page when new item is edited
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateCreditNotePage : CreateSalesViewPage<CreateCreditNoteViewModel, CreditNoteApplicationModel, CreditNoteItemModel>
    {

        protected async override Task Add_NewItem_Action(CreditNoteItemModel item)
        {
            // The tax argument is not used; only the item reaches ViewModel.OnEditItem.
            Action<CreditNoteItemModel, decimal> selectionAction = (item, tax) =>
            {
                ViewModel.OnEditItem(item);
            };

            CreateCreditNoteItemPage page = new CreateCreditNoteItemPage(item);
            // Subscribed before the push, so a selection made on the item page reaches the view
            // model.
            page.SalesItemSelected += selectionAction;
            await Navigation.PushAsync(page);
        }


        protected async override void Formalize_Action(ResponseModel result)
        {
            if (_isFromDetails)
            {
                await DisplayAlert("Success", result.Message, "OK");
                await Navigation.PopAsync();
            }
            else
            {
                var answer = await DisplayAlert("Success", $"{result.Message} View credit note?",
                    "View Details", "Cancel");
                if (answer)
                {
                    // Removing the topmost page first means Back from the details page skips the
                    // creation page.
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                    // When Data is not a CreditNoteModel, the id is empty and Tag falls back to a
                    // new model with that id.
                    string id = (result.Data as CreditNoteModel)?.Id ?? "";
                    DetailApprovalRouteModel routeModel = DetailApprovalRouteModel.Default(id);
                    routeModel.Tag = result.Data as CreditNoteModel ?? new CreditNoteModel { Id = id };
                    await Navigation.PushAsync(new CreditNoteDetailsPage(routeModel));
                }
                else
                {
                    await Navigation.PopAsync();
                }
            }
        }
    }
}
