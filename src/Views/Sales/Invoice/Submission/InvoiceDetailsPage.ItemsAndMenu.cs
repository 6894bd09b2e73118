/*
 * Builds the tappable cell shown for each invoice item and handles choices from the page's
 * more-options menu. Duplicate, edit and copy-to-credit-note open a create page while a loading
 * indicator is shown. Delete and cancel first ask the user to confirm, then hand the action to the
 * view model.
 */
using DaltaLio;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.ListItems.Sales.Invoice;
using DaltaLio.Models;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.ViewModels.Sales.Invoice.Submission;
using DaltaLio.Views.Common;
using DaltaLio.Views.Sales.Invoice.Create;
using Plugin.Messaging;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.Invoice.Submission
{
    public partial class InvoiceDetailsPage : BaseViewPage<InvoiceDetailsViewModel>
    {
        /// <summary>
        /// Each call creates a new cell with its own tap recognizer, so every item row raises
        /// OnItemTapped.
        /// </summary>
        object LoadDataTemplate()
        {
            var cell = new InvoiceItemCell();

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += OnItemTapped;
            // Binding to "." sets the command parameter to the cell's own binding context, which
            // is the item the row shows.
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Xamarin.Forms.Binding("."));
            cell.GestureRecognizers.Add(tapGestureRecognizer);

            return cell;
        }

        // Menu Options

        async void OnMenuOptionItemTapped(NavigationMenuModel menu)
        {
            // Any menu key not listed here does nothing.
            switch (menu.MenuKey)
            {
                case DaltaLio.Helpers.Enums.NavigationMenuEnum.MoreOptionsKeyEnum.DUPLICATE:
                case DaltaLio.Helpers.Enums.NavigationMenuEnum.MoreOptionsKeyEnum.EDIT:
                case DaltaLio.Helpers.Enums.NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_CREDIT_NOTE:
                    OnShowLoadingAsync(); await Task.Delay(10); // min delay needed so that the layout doesn't break
                    if (menu.MenuKey == NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_CREDIT_NOTE)
                    {
                        await Navigation.PushAsync(new DaltaLio.Views.Sales.CreditNote.Create.CreateCreditNotePage(ViewModel.InvoiceModel));
                    }
                    else
                    {
                        // The two flags are derived from the key: EDIT passes true, false and
                        // DUPLICATE passes false, true, so the create page gets both the detail id
                        // and the loaded invoice.
                        await Navigation.PushAsync(new CreateInvoicePage(_routeModel.DetailId, menu.MenuKey == NavigationMenuEnum.MoreOptionsKeyEnum.EDIT, menu.MenuKey == NavigationMenuEnum.MoreOptionsKeyEnum.DUPLICATE, ViewModel.InvoiceModel));
                    }
                    // This runs only after the pushed page's navigation has completed.
                    OnDismissLoadingAsync();
                    break;
                case DaltaLio.Helpers.Enums.NavigationMenuEnum.MoreOptionsKeyEnum.DELETE:
                    // The delete goes ahead only when the user picks "OK"; "CANCEL" leaves the
                    // application as it is.
                    if (await DisplayAlert(StringConstants.DELETE_APPLICATION_POPUP_TITLE, StringConstants.DELETE_APPLICATION_CONFIRMATION, "OK", "CANCEL")) 
                    { ViewModel.OnDeleteApplication(); }
                    break;

                case DaltaLio.Helpers.Enums.NavigationMenuEnum.MoreOptionsKeyEnum.CANCEL_SALES_INVOICE:
                    if (await DisplayAlert("Cancel Application", "Are you sure to cancel this application?", "OK", "CANCEL"))
                        { ViewModel.OnCancelApplication(); }
                    break;
            }
        }
    }
}
