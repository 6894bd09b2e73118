/*
 * Handles the delivery order detail page's more-options menu and builds the template for its item
 * list. Delete and cancel ask for confirmation before calling the view model. Duplicate, edit and
 * copy-to-invoice show a loading indicator, push a create page seeded from the view model's
 * delivery order model, and then dismiss the indicator. Each item cell gets a tap gesture bound to
 * its own item.
 */
using System;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.Models.Common;
using DaltaLio.Helpers.Constants;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using DaltaLio.Views.Common;
using DaltaLio.ViewModels.Sales.DeliveryOrder.Submission;
using static DaltaLio.Helpers.Enums.NavigationMenuEnum;
using DaltaLio.Models.Sales.DeliveryOrder.Create;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Helpers.Enums;
using DaltaLio.Views.Sales.Invoice.Create;
using DaltaLio.Views.Sales.DeliveryOrder.Create;
using DaltaLio.ListItems.Sales.DeliveryOrder;

namespace DaltaLio.Views.Sales.DeliveryOrder.Submission
{
    public partial class DeliveryOrderDetailsPage : BaseViewPage<DeliveryOrderDetailsViewModel>
    {
        private async void OnMoreOptionsClicked(NavigationMenuModel menu)
        {
            // Menu keys not listed below fall through and do nothing.
            switch (menu.MenuKey)
            {
                case Helpers.Enums.NavigationMenuEnum.MoreOptionsKeyEnum.DELETE:
                    var delete = await DisplayAlert(
                        StringConstants.DELETE_APPLICATION_POPUP_TITLE,
                        StringConstants.DELETE_APPLICATION_CONFIRMATION,
                        "OK",
                        "CANCEL"
                        );
                    // Only the OK button returns true, so closing the dialog with CANCEL leaves
                    // the application untouched.
                    if (delete) ViewModel.OnDeleteApplication();
                    break;
                case Helpers.Enums.NavigationMenuEnum.MoreOptionsKeyEnum.CANCEL_DELIVERY_ORDER:
                    var cancel = await DisplayAlert(
                        "Cancel Application",
                        "Are you sure to cancel this application?",
                        "OK",
                        "CANCEL"
                        );
                    if (cancel) ViewModel.OnCancelApplication();
                    break;
                case Helpers.Enums.NavigationMenuEnum.MoreOptionsKeyEnum.DUPLICATE:
                case Helpers.Enums.NavigationMenuEnum.MoreOptionsKeyEnum.EDIT:
                case Helpers.Enums.NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_SALES_INVOICE:
                    OnShowLoadingAsync();
                    // Yields briefly after showing the loading indicator, before the next page is
                    // constructed and pushed.
                    await Task.Delay(10);
                    // Copy-to-invoice reuses the delivery order model as a SalesOrderModel; edit
                    // and duplicate share CreateDeliveryOrderPage, and for each of them exactly
                    // one of isFromDetails and forDuplicate is true.
                    if (menu.MenuKey == NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_SALES_INVOICE)
                        await Navigation.PushAsync(new CreateInvoicePage(
                            orderModel: (SalesOrderModel)ViewModel.DeliveryOrderModel
                            ));
                    else
                        await Navigation.PushAsync(new CreateDeliveryOrderPage(
                            applicationId: _routeModel.DetailId,
                            isFromDetails: menu.MenuKey == NavigationMenuEnum.MoreOptionsKeyEnum.EDIT,
                            forDuplicate: menu.MenuKey == NavigationMenuEnum.MoreOptionsKeyEnum.DUPLICATE,
                            orderModel: ViewModel.DeliveryOrderModel
                            ));
                    OnDismissLoadingAsync();
                    break;
            }
        }

        private DataTemplate CreateItemTemplate()
        {
            // The factory runs once per realized cell, so every cell gets its own recognizer and
            // handler subscription.
            return new DataTemplate(() =>
            {
                var cell = new DeliveryOrderItemCell();
                var tapGesture = new TapGestureRecognizer();
                tapGesture.Tapped += OnItemTapped;
                // The "." path binds the command parameter to the cell's binding context, so the
                // tapped item travels with the gesture.
                tapGesture.SetBinding(TapGestureRecognizer.CommandParameterProperty, ".");
                cell.GestureRecognizers.Add(tapGesture);
                return cell;
            });
        }
    }
}
