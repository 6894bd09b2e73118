/*
 * Builds the tappable cell templates for delivered orders and sales order items, and handles their
 * taps and the more-options menu. Each template wires a tap gesture to a handler that reads the
 * cell's BindingContext and pushes a details page. The shared _canNavigate flag is cleared until
 * that push completes, so extra taps are ignored. The menu handler switches on the menu key:
 * delete asks for confirmation and defers to the view model, while the copy, edit and duplicate
 * options push a creation page fed with vm.SalesOrderModel between showing and dismissing loading.
 */
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.ListItems.Sales.DeliveryOrder;
using DaltaLio.ListItems.Sales.SalesOrder;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.DeliveryOrder;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Sales.SalesOrder.Submission;
using DaltaLio.Views.Sales.DeliveryOrder.Create;
using DaltaLio.Views.Sales.DeliveryOrder.Submission;
using DaltaLio.Views.Sales.Invoice.Create;
using DaltaLio.Views.Sales.ProfomaInvoice.Create;
using DaltaLio.Views.Sales.SalesOrder.Create;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static DaltaLio.Helpers.Constants.StringConstants;
using MoreOptionsKeyEnum = DaltaLio.Helpers.Enums.NavigationMenuEnum.MoreOptionsKeyEnum;

namespace DaltaLio.Views.Sales.SalesOrder.Submission
{
    public partial class SalesOrderDetailsPage : ContentPage
    {
        private DataTemplate CreateDeliveredOrderTemplate()
        {
            // The factory runs for each cell the list creates, so every cell gets its own
            // recognizer subscribed to the page's handler.
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                var cell = new DeliveredOrderCell();
                tapGesture.Tapped += DeliveredOrder_Tapped;
                cell.GestureRecognizers.Add(tapGesture);
                return cell;
            });
        }

        private DataTemplate CreateSalesOrderItemTemplate()
        {
            // Same pattern as the delivered order template, but taps here route to
            // Handle_ItemTapped.
            return new DataTemplate(() =>
            {
                var tapGesture = new TapGestureRecognizer();
                var cell = new SalesOrderItemCell(true);
                tapGesture.Tapped += Handle_ItemTapped;
                cell.GestureRecognizers.Add(tapGesture);
                return cell;
            });
        }

        private async void DeliveredOrder_Tapped(object sender, System.EventArgs e)
        {
            // The match fails when the sender is not a DeliveredOrderCell or its binding context
            // is not a SalesOrderDOModel; while a push is in flight _canNavigate is false, so a
            // second tap is dropped.
            if ((sender as DeliveredOrderCell)?.BindingContext is SalesOrderDOModel selected && _canNavigate)
            {
                _canNavigate = false;
                // The details page receives a default route model built from the delivery order's
                // id, not the bound model itself.
                DetailApprovalRouteModel mode = DetailApprovalRouteModel.Default(selected.DOId);

                await Navigation.PushAsync(new DeliveryOrderDetailsPage(mode));
                _canNavigate = true;
            }
        }

        private async void Handle_ItemTapped(object sender, System.EventArgs e)
        {
            if ((sender as SalesOrderItemCell)?.BindingContext is SalesOrderItemModel selected && _canNavigate)
            {
                _canNavigate = false;
                // Copies the order's creation time onto the bound item itself before the item page
                // receives it.
                selected.CreatedAt = vm.SalesOrderModel.CreatedAt;
                await Navigation.PushAsync(new SalesOrderItemDetailsPage(selected));
                _canNavigate = true;
            }
        }

        private async void OnMoreOptionMenuTapped(NavigationMenuModel menu)
        {
            switch (menu.MenuKey)
            {
                case MoreOptionsKeyEnum.CLOSE_SALES_ORDER:
                    break;
                case MoreOptionsKeyEnum.DELETE:
                    // The view model deletes only when the user picks "Ok"; choosing "Cancel"
                    // leaves the order untouched.
                    var isOk = await DisplayAlert(DELETE_APPLICATION_POPUP_TITLE, DELETE_APPLICATION_CONFIRMATION, "Ok", "Cancel");
                    if (isOk)
                    {
                        vm.OnDeleteApplication();
                    }
                    break;
                case MoreOptionsKeyEnum.COPY_TO_SALES_INVOICE:
                    OnShowLoadingAsync();
                    // The short delay yields before the next page is constructed, giving the
                    // loading state a chance to appear.
                    await Task.Delay(10);

                    await Navigation.PushAsync(new CreateInvoicePage(vm.SalesOrderModel));
                    OnDismissLoadingAsync();
                    break;
                case MoreOptionsKeyEnum.EDIT:
                // EDIT and DUPLICATE share one constructor call; the two booleans derived from the
                // key tell the page its mode, for example DUPLICATE passes false then true.
                case MoreOptionsKeyEnum.DUPLICATE:
                    OnShowLoadingAsync();
                    await Task.Delay(10);

                    await Navigation.PushAsync(new CreateSalesOrderPage(_salesOrderModelId, menu.MenuKey == MoreOptionsKeyEnum.EDIT, menu.MenuKey == MoreOptionsKeyEnum.DUPLICATE, null, vm.SalesOrderModel));
                    OnDismissLoadingAsync();
                    break;
                case MoreOptionsKeyEnum.COPY_TO_DELIVERY_ORDER:
                    OnShowLoadingAsync();
                    await Task.Delay(10);

                    await Navigation.PushAsync(new CreateDeliveryOrderPage(vm.SalesOrderModel));

                    OnDismissLoadingAsync();
                    break;

                case MoreOptionsKeyEnum.COPY_TO_PROFORMA_INVOICE:
                    OnShowLoadingAsync();
                    await Task.Delay(10);

                    await Navigation.PushAsync(new CreateProformaInvoicePage(vm.SalesOrderModel));

                    OnDismissLoadingAsync();
                    break;

                default:
                    break;
            }

            // Reached after every key, including unmatched ones and a cancelled delete, so the
            // options menu closes either way.
            vm.IsMoreOptionsShown = false;
        }
    }
}
