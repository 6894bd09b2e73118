/*
 * Handles the page's more-options menu and builds the template for invoice item rows. A chosen
 * menu key either opens a create page to edit, duplicate or copy the loaded invoice into a credit
 * note, or asks for confirmation before the view model deletes or cancels the application.
 * Navigation uses the invoice in ViewModel.InvoiceModel and the detail id from _routeModel, so
 * both must be set before the menu is used. Each item row gets its own tap recognizer that hands
 * the row's bound item to OnItemTapped.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.ListItems.Sales.Invoice;
using DaltaLio.ViewModels.Sales.ProfomaInvoice.Submission;
using DaltaLio.Helpers;
using DaltaLio.Views.Common;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.Invoice;
using static DaltaLio.Helpers.Enums.NavigationMenuEnum;

namespace DaltaLio.Views.Sales.ProfomaInvoice.Submission
{
    public partial class ProformaInvoiceDetailsPage : BaseViewPage<ProformaInvoiceDetailsViewModel>
    {
        /// <summary>
        /// Menu keys not listed in the switch do nothing.
        /// </summary>
        private async void OnMoreOptionClicked(NavigationMenuModel menu)
         {
            switch (menu.MenuKey)
            {
                case MoreOptionsKeyEnum.EDIT:
                case MoreOptionsKeyEnum.DUPLICATE:
                case MoreOptionsKeyEnum.COPY_TO_CREDIT_NOTE:
                    {
                        OnShowLoadingAsync();
                        // Awaiting a brief delay yields to the UI loop before the next page is
                        // built and pushed.
                        await Task.Delay(10);

                        if (menu.MenuKey == MoreOptionsKeyEnum.COPY_TO_CREDIT_NOTE)
                        {
                            // The cast throws if the loaded invoice is not an InvoiceModel.
                            await Navigation.PushAsync(new CreditNote.Create.CreateCreditNotePage((InvoiceModel)ViewModel.InvoiceModel));
                        }
                        else
                        {
                            // Exactly one flag is true here: EDIT passes (true, false) and
                            // DUPLICATE passes (false, true).
                            await Navigation.PushAsync(new Create.CreateProformaInvoicePage(_routeModel.DetailId, menu.MenuKey == MoreOptionsKeyEnum.EDIT, menu.MenuKey == MoreOptionsKeyEnum.DUPLICATE, ViewModel.InvoiceModel));
                        }

                        OnDismissLoadingAsync();
                        break;
                    }
                case MoreOptionsKeyEnum.DELETE:
                    {
                        // DisplayAlert returns true only for OK, so CANCEL leaves the application
                        // as it is.
                        bool action = await DisplayAlert(StringConstants.DELETE_APPLICATION_POPUP_TITLE, StringConstants.DELETE_APPLICATION_CONFIRMATION, "OK", "CANCEL");

                        if (action)
                        {
                            ViewModel.OnDeleteApplication();
                        }
                        break;
                    }
                case MoreOptionsKeyEnum.CANCEL_DELIVERY_ORDER:
                    {
                        bool action = await DisplayAlert("Cancel Application", "Are you sure to cancel this application?", "OK", "CANCEL");

                        if (action)
                        {
                            ViewModel.OnCancelApplication();
                        }
                        break;
                    }
            }
        }

        private DataTemplate CreateInvoiceItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += OnItemTapped;
                // Binding to "." makes the row's own bound item the command parameter, so the tap
                // event args carry that item.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");

                var cell = new InvoiceItemCell();
                cell.GestureRecognizers.Add(tapGesture);
                return cell;
            });
        }
    }
}
