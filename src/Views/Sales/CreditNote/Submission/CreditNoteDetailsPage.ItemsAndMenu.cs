/*
 * Builds the item cell template for the credit note details page and handles its more-options
 * menu. Each cell gets a tap gesture that calls OnItemTapped. Menu taps ask for confirmation
 * before a delete or cancel reaches the view model, open the create page for edit or duplicate, or
 * show a placeholder alert. The menu is then hidden.
 */
using System;
using System.Threading.Tasks;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.ListItems.Sales.CreditNote;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.CreditNote.Create;
using DaltaLio.ViewModels.Sales.CreditNote.Submission;
using DaltaLio.Views.Common;
using DaltaLio.Views.Sales.CreditNote.Create;
using Xamarin.Forms;

namespace DaltaLio.Views.Sales.CreditNote.Submission
{
    public partial class CreditNoteDetailsPage : BaseViewPage<CreditNoteDetailsViewModel>
    {
        /// <summary>
        /// Expression-bodied property, so each read creates a new DataTemplate, and each cell it
        /// produces gets its own tap recognizer.
        /// </summary>
        DataTemplate CreditNoteItemTemplate => new DataTemplate(() =>
        {
            var cell = new CreditNoteItemCell();
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += OnItemTapped;
            // Binds the command parameter to the cell's own item, which OnItemTapped reads.
            tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
            cell.GestureRecognizers.Add(tapGesture);
            return cell;
        });

        async void OnMoreOptionMenuTapped(NavigationMenuModel tapped)
        {
            // The parameter is already typed NavigationMenuModel, so this check only filters out
            // null.
            if (tapped is NavigationMenuModel menu)
            {
                switch (menu.MenuKey)
                {
                    case NavigationMenuEnum.MoreOptionsKeyEnum.DELETE:
                        var isContinue = await DisplayAlert(StringConstants.DELETE_APPLICATION_POPUP_TITLE, StringConstants.DELETE_APPLICATION_CONFIRMATION, "OK", "CANCEL");
                        // Choosing CANCEL skips the view model call, but the menu is still hidden
                        // below.
                        if (isContinue) ViewModel.OnDeleteApplication();
                        break;

                    case NavigationMenuEnum.MoreOptionsKeyEnum.CANCEL_DELIVERY_ORDER:
                        var isCanceled = await DisplayAlert("Cancel Application", "Are you sure to cancel this application?", "OK", "CANCEL");
                        if (isCanceled) ViewModel.OnCancelApplication();
                        break;

                    case NavigationMenuEnum.MoreOptionsKeyEnum.DUPLICATE:
                    case NavigationMenuEnum.MoreOptionsKeyEnum.EDIT:
                        OnShowLoadingAsync();

                        await Task.Delay(100);

                        // Edit and duplicate share this path, and each flag is true only for its
                        // own key, so exactly one of them is true here.
                        await Navigation.PushAsync(new CreateCreditNotePage(_routeModel.DetailId, menu.MenuKey == NavigationMenuEnum.MoreOptionsKeyEnum.EDIT, menu.MenuKey == NavigationMenuEnum.MoreOptionsKeyEnum.DUPLICATE, ViewModel.CreditNoteModel));

                        // The loading indicator is dismissed only after PushAsync completes.
                        OnDismissLoadingAsync();
                        break;

                    case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_SALES_INVOICE:
                        await DisplayAlert("Copy To Sales Invoice", "Feature On-going", "OK");
                        break;
                }

                // Runs after every key, including unmatched ones, so the menu closes whatever was
                // chosen.
                ViewModel.IsMoreOptionsShown = false;
            }
        }
    }
}
