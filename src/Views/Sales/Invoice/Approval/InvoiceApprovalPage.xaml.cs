/*
 * Hosts the invoice approval list and connects it to messages and navigation. Date-range filter
 * messages are subscribed while the page is visible and passed to the view model's OnFilterChange.
 * The detail-change message stays subscribed after the page disappears, so a row can still be
 * removed while a detail page is open. That subscription is dropped only when the back button is
 * pressed. Tapping a row opens the invoice details page with a route model built from that row.
 */
using DaltaLio.Controls.Buttons;
using DaltaLio.Helpers;
using DaltaLio.ListItems.Sales.Invoice;
using DaltaLio.RestApiClient;
using DaltaLio.Models.Common;
using DaltaLio.Views.Sales.Invoice.Submission;
using Xamarin.Forms;
using Message = Xamarin.Forms.MessagingCenter;
using System;
using DaltaLio.ViewModels.Filter;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.Invoice.Approval;
using DaltaLio.Views.Common;

namespace DaltaLio.Views.Sales.Invoice.Approval
{
    // InvoiceApprovalPage
    public partial class InvoiceApprovalPage : BaseListViewPage<InvoiceApprovalViewModel>
    {
        public InvoiceApprovalPage(DateTime? startFilterDate) : base(new InvoiceApprovalViewModel(startFilterDate))
        {
            InitializeComponent();
            SetupInfiniteListview(CustomInfiniteListRefreshView);
            // A successful submit is shown as an alert carrying the result's message.
            ViewModel.SubmitActions += result => SubmitResult(result, async a => await DisplayAlert("Success", a.Message, "OK"));
        }

        // when navigate from other views
        protected override void OnAppearing()
        {
            base.OnAppearing();
            InitializeSubscriber(true);
        }

        // when navigate from other or when badge is clicked and target to another with current = this
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Only the date filter subscriptions end here. The detail-change subscription remains
            // active while the details page pushed from this list is on top.
            Message.Unsubscribe<DateRangeFilterViewModel, DateTime>(this, "FromDateFilterChanged");
            Message.Unsubscribe<DateRangeFilterViewModel, DateTime>(this, "ToDateFilterChanged");
        }

        // Subscriber for date filters and others
        public void InitializeSubscriber(bool isFromAppearing = false)
        {
            // The date filters are subscribed only when called from OnAppearing. Every call
            // subscribes the detail-change message.
            if (isFromAppearing == true)
            { 
                // getting the result from child via msg
                Message.Subscribe<DateRangeFilterViewModel, DateTime>
                    (this, "FromDateFilterChanged", (sender, arg) =>
                {
                    // Each message carries one bound, so the other bound is passed as null and
                    // keeps its current filter value.
                    ViewModel.OnFilterChange(arg, null, null);
                });

                Message.Subscribe<DateRangeFilterViewModel, DateTime>
                    (this, "ToDateFilterChanged", (sender, arg) =>
                {
                    ViewModel.OnFilterChange(null, arg, null);
                });
            }

            // update the approval detail
            Message.Subscribe<BaseViewModel, string>
                (this, "UpdateInvoiceApprovalDetailChanges", (sender, arg) =>
            {
                // The message carries the id of the approval row to remove from the list.
                ViewModel.DeleteItem(arg);
            });
        }

        // unsubscribe all
        protected override bool OnBackButtonPressed()
        {
            Message.Unsubscribe<BaseViewModel, string>
                    (this, "UpdateInvoiceApprovalDetailChanges");

            return base.OnBackButtonPressed();
        }

        // providing parent element
        public override DataTemplate GetDataTemplate()
        {
            return new DataTemplate(() =>
            {
                // Each cell receives the page's view model.
                return new InvoiceApprovalCell(ViewModel);
            });
        }

        public async override void ActionOnTapped(object sender, ItemTappedEventArgs e)
        {
            var Item = (InvoiceApprovalModel)e.Item;
            // DocumentId comes from the order details' Id and HistoryId from the approval row's
            // Id. The order details object travels as Tag.
            var routeModel = DetailApprovalRouteModel.FromApproval(Item.OrderDetails.Id, Item.Id);
            routeModel.Tag = Item.OrderDetails;
            // Clearing the selection after navigation lets the same row be tapped again.
            await Navigation.PushAsync(new InvoiceDetailsPage(routeModel));
            ((ListView)sender).SelectedItem = null;
        }
    }
}
