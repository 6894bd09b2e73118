/*
 * A Xamarin.Forms page that lists notification messages from MessagesViewModel and opens a details
 * page for the one tapped. A tap in selection mode toggles the item's selection; otherwise an
 * unread item is first marked read, then NavigateToDetails picks a page and route from the
 * notification type. The view model reports request progress through SubmitActions, and
 * SubmitResult uses it to push or pop a modal loading page and to show an alert with the result.
 * Two flags hold the page's state: _canNavigate blocks overlapping pushes, and isForDismissLoading
 * records whether the loading overlay is up.
 */
using System;
using System.Collections.ObjectModel;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.PurchaseRequisition;
using DaltaLio.Models.Sales.CreditNote.Create;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.ViewModels.General.Messages;
using DaltaLio.Models.General.Messages;
using DaltaLio.Views.HR.Leave.Submission;
using DaltaLio.Views.HR.Claim.Submission;
using DaltaLio.Views.HR.Claim.Approval;
using DaltaLio.Views.HR.Attendance.Submission;
using DaltaLio.Views.Sales.SalesOrder.Submission;
using DaltaLio.Views.Sales.PurchaseRequisition.Submission;
using DaltaLio.Views.Sales.CreditNote.Submission;
using DaltaLio.Views.Sales.DeliveryOrder.Submission;
using DaltaLio.Views.Sales.DeliveryOrder.Approval;
using DaltaLio.Views.Sales.Invoice.Approval;
using DaltaLio.Views.Sales.ProfomaInvoice.Submission;
using DaltaLio.Views.Sales.ProfomaInvoice.Approval;
using DaltaLio.Views.Sales.Quotation.Submission;
using DaltaLio.Views.General.Calendar;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.HR.Leave.Submission;
using DaltaLio.Views.HR.Leave.Submission;
using DaltaLio.Models.Sales.DeliveryOrder;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Views.Sales.BusinessPartner;
using DaltaLio.Views.Sales.Invoice.Submission;

namespace DaltaLio.Views.General.Messages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessagesPage : ContentPage
    {
        /// <summary>
        /// The same instance is the page's binding context, the list content's binding context and
        /// the argument given to every message cell.
        /// </summary>
        MessagesViewModel vm;

        /// <summary>
        /// False while a details page push is awaited, so repeated taps during that time push
        /// nothing.
        /// </summary>
        bool _canNavigate;

        public MessagesPage(ObservableCollection<ModuleEnum> modules)
        {
            _canNavigate = true;

            InitializeComponent();

            // Assigned in one statement so the bindings and every later handler use the same view
            // model.
            this.BindingContext = vm = new MessagesViewModel();

            // Every status the view model reports, Loading included, goes to SubmitResult, which
            // drives the loading overlay and the alert.
            vm.SubmitActions += (result) => SubmitResult(result);

            // The FAB menu reports whether it is opening, and the blur layer is shown or hidden to
            // match.
            FABMenu.OpenFabMenu += (showBlur) => ShowBlurInPage(showBlur);

            FABMenu.UpdateMenu(modules);

            // Must run after vm is assigned, since the list content binds to vm and each cell is
            // built with it.
            SetupInfiniteListview();
        }

        void SetupInfiniteListview()
        {
            CustomInfiniteListRefreshView.Content.BindingContext = vm;
            // The template creates each cell with the page's view model, so cells act on the same
            // state as the page.
            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() => new ListItems.General.Messages.MessagesCell(vm));

            CustomInfiniteListRefreshView.CellItemTapped += (sender, args) => Handle_ItemTapped(sender, args);

            // iOS gets "ic_top_select.png" and every other platform gets "form_checked.png".
            SelectItemsToolbar.IconImageSource = ImageSource.FromFile(Device.RuntimePlatform == "iOS" ? "ic_top_select.png" : "form_checked.png");
        }

        public void ShowBlurInPage(bool showBlur)
        {
            BGBlur.IsVisible = showBlur;
        }

        void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Items are expected to be MessagesModel; any other item type makes this cast throw
            // InvalidCastException.
            var item = (MessagesModel)e.Item;

            // In selection mode a tap only toggles the item and never navigates.
            if (vm.IsSelectionShown)
                vm.ToggleItemSelection(item);

            else
            {
                // Read messages skip this step and go straight to navigation.
                if (!item.IsRead)
                {
                    // The item is marked selected and sent alone in a one-item collection to
                    // SetMultipleMessageAsRead, the same method that takes several messages.
                    item.IsSelected = true;
                    vm.SetMultipleMessageAsRead(new ObservableCollection<MessagesModel>() { item }, false);
                }
                NavigateToDetails(item);
            }
        }

        /// <summary>
        /// The page and route are chosen from NotificationType. A type without a case pushes
        /// nothing and just re-enables navigation.
        /// </summary>
        async void NavigateToDetails(DaltaLio.Models.General.Messages.MessagesModel item)
        {
            if(_canNavigate)
            {
                // Cleared before the first await, so a second tap that arrives while PushAsync is
                // running is ignored.
                _canNavigate = false;

                // Both routes are built up front. Default carries only ResourceId, while
                // FromApproval also carries ApprovalId. For example, LEAVE opens LeaveDetailsPage
                // with route, and APPROVAL_LEAVE opens the same page with routeApproval.
                var route = DetailApprovalRouteModel.Default(item.ResourceId);

                var routeApproval = DetailApprovalRouteModel.FromApproval(item.ResourceId, item.ApprovalId);

                switch (item.NotificationType)
                {
                    case NotificationEnum.NotificationTypeEnum.LEAVE:
                        await Navigation.PushAsync(new LeaveDetailsPage(route));
                        break;
                    case NotificationEnum.NotificationTypeEnum.LEAVE_IN_LEIU:
                        await Navigation.PushAsync(new LeaveLieuDetailsPage(route));
                        break;
                    case NotificationEnum.NotificationTypeEnum.CLAIM:
                        // Claims and their approvals take raw ids rather than a route model.
                        await Navigation.PushAsync(new ClaimDetailsPage(item.ResourceId));
                        break;
                    case NotificationEnum.NotificationTypeEnum.OVERTIME:
                        await Navigation.PushAsync(new OvertimeRequestDetailsPage(route));
                        break;
                    case NotificationEnum.NotificationTypeEnum.CHANGE_SHIFT:
                        await Navigation.PushAsync(new ChangeShiftDetailsPage(route));
                        break;
                    case NotificationEnum.NotificationTypeEnum.ATTENDANCE_TIMESHEET:
                        await Navigation.PushAsync(new ProjectTimeSheetDetailsPage(route));
                        break;
                    case NotificationEnum.NotificationTypeEnum.ACTIVITY:
                    // Activities and invitations share the calendar details page, which takes only
                    // the resource id.
                    case NotificationEnum.NotificationTypeEnum.INVITATION:
                        await Navigation.PushAsync(new CalendarActivityDetailsPage(item.ResourceId));
                        break;
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_LEAVE:
                        await Navigation.PushAsync(new LeaveDetailsPage(routeApproval));
                        break;
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_LEAVE_IN_LEIU:
                        await Navigation.PushAsync(new LeaveLieuDetailsPage(routeApproval));
                        break;
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_CLAIM:
                        await Navigation.PushAsync(new ClaimApprovalDetailsPage(item.ResourceId, item.ApprovalId));
                        break;
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_OVERTIME:
                        await Navigation.PushAsync(new OvertimeRequestDetailsPage(routeApproval));
                        break;
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_SHIFT:
                        await Navigation.PushAsync(new ChangeShiftDetailsPage(routeApproval));
                        break;
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_ATTENDANCE_TIMESHEET:
                        await Navigation.PushAsync(new ProjectTimeSheetDetailsPage(routeApproval));
                        break;
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_SO:
                    case NotificationEnum.NotificationTypeEnum.SO:
                        // One case serves both types, and the last argument is true only for
                        // APPROVAL_SO.
                        await Navigation.PushAsync(new SalesOrderDetailsPage(item.ResourceId, item.ApprovalId, item.NotificationType == NotificationEnum.NotificationTypeEnum.APPROVAL_SO));
                        break;
                    case NotificationEnum.NotificationTypeEnum.PR:

                        // For sales documents the route's Tag holds a new model with only Id set,
                        // and the matching details page receives that route.
                        route.Tag = new PurchaseRequisitionModel { Id = item.ResourceId };

                        await Navigation.PushAsync(new PurchaseRequisitionDetailsPage(route));
                        break;
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_PR:

                        routeApproval.Tag = new PurchaseRequisitionModel { Id = item.ResourceId };

                        await Navigation.PushAsync(new PurchaseRequisitionDetailsPage(routeApproval));
                        break;
                    case NotificationEnum.NotificationTypeEnum.CN:

                        route.Tag = new CreditNoteModel { Id = item.ResourceId };

                        await Navigation.PushAsync(new CreditNoteDetailsPage(route));
                        break;
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_CN:

                        routeApproval.Tag = new CreditNoteModel { Id = item.ResourceId };

                        await Navigation.PushAsync(new CreditNoteDetailsPage(routeApproval));
                        break;

                    case NotificationEnum.NotificationTypeEnum.DO:

                        route.Tag = new DeliveryOrderModel { Id = item.ResourceId };

                        await Navigation.PushAsync(new DeliveryOrderDetailsPage(route));
                        break;
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_DO:

                        routeApproval.Tag = new DeliveryOrderModel { Id = item.ResourceId };

                        await Navigation.PushAsync(new DeliveryOrderDetailsPage(routeApproval));
                        break;

                    case NotificationEnum.NotificationTypeEnum.SI:

                        route.Tag = new InvoiceModel { Id = item.ResourceId };

                        await Navigation.PushAsync(new InvoiceDetailsPage(route));
                        break;
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_SI:

                        routeApproval.Tag = new InvoiceModel { Id = item.ResourceId };

                        await Navigation.PushAsync(new InvoiceDetailsPage(routeApproval));
                        break;

                    case NotificationEnum.NotificationTypeEnum.PI:

                        route.Tag = new ProformaInvoiceModel { Id = item.ResourceId };

                        await Navigation.PushAsync(new ProformaInvoiceDetailsPage(route));
                        break;
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_PI:

                        routeApproval.Tag = new ProformaInvoiceModel { Id = item.ResourceId };

                        await Navigation.PushAsync(new ProformaInvoiceDetailsPage(routeApproval));
                        break;

                    case NotificationEnum.NotificationTypeEnum.QUO:

                        route.Tag = new QuotationModel { Id = item.ResourceId };

                        await Navigation.PushAsync(new QuotationDetailsPage(route));
                        break;
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_QUO:

                        routeApproval.Tag = new QuotationModel { Id = item.ResourceId };

                        await Navigation.PushAsync(new QuotationDetailsPage(routeApproval));
                        break;

                    case NotificationEnum.NotificationTypeEnum.BP:

                        // Business partners take the plain route without a Tag.
                        await Navigation.PushAsync(new BusinessPartnerDetails(route));
                        break;
                }
                // Navigation is allowed again once the awaited push has finished.
                _canNavigate = true;
            }
           
        }

        /// <summary>
        /// For example, a Loading result pushes the overlay, and a later Success result pops it and
        /// shows result.Message in an alert.
        /// </summary>
        async void SubmitResult(ResourceClient<object> result)
        {
            // If the overlay is up and the request has left the Loading state, the overlay is
            // closed before the status is handled.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            // Success and Error end the request, so the overlay is closed before the alert shows
            // the result message. Any other status, including Loading, opens the overlay;
            // OnShowLoadingAsync ignores repeats.
            if (result.RequestStatus == RequestStatus.Success || result.RequestStatus == RequestStatus.Error)
            {
                OnDismissLoadingAsync();
                await DisplayAlert("Messages", result.Message, "OK");
            }
            else
            {
                // Only one overlay is ever pushed, because OnShowLoadingAsync checks
                // isForDismissLoading first.
                OnShowLoadingAsync();
            }
        }

        /// <summary>
        /// True from the moment this page starts pushing LoadingIndicatorPage until
        /// OnDismissLoadingAsync clears it.
        /// </summary>
        bool isForDismissLoading;

        /// <summary>
        /// The flag is cleared before the pop, so a show request made while the pop is running can
        /// push a new overlay.
        /// </summary>
        public async void OnDismissLoadingAsync()
        {
            try
            {
                isForDismissLoading = false;
                // The pop is not animated, and any exception it throws is caught and ignored
                // below.
                await Navigation.PopModalAsync(false);
            }

            catch (Exception)
            { }
        }

        public async void OnShowLoadingAsync()
        {
            // The flag is set before the awaited push, so a second call made while the push is
            // running sees true and pushes nothing.
            if (!isForDismissLoading)
            {
                isForDismissLoading = true;
                // The overlay is pushed without animation, and the matching pop in
                // OnDismissLoadingAsync is not animated either.
                await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
            }
        }
    }
}
