/*
 * Lists proforma invoices awaiting approval through a view model built from an optional start
 * filter date, and opens a details page for a tapped invoice. Date-range filter messages are
 * subscribed each time the page appears and removed when it disappears. The detail-changes message
 * is subscribed once at construction and removed only on the back button, so it still arrives
 * while the details page covers this one and the matching item can be deleted from the list.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Views.Common;
using DaltaLio.ViewModels.Sales.ProfomaInvoice.Approval;
using DaltaLio.ListItems.Sales.ProfomaInvoice;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Filter;
using DaltaLio.ViewModels.Common;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.Models.Common;
using DaltaLio.Views.Sales.ProfomaInvoice.Submission;

namespace DaltaLio.Views.Sales.ProfomaInvoice.Approval
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProformaInvoiceApprovalPage : BaseListViewPage<ProfomaInvoiceApprovalViewModel>
    {
        public ProformaInvoiceApprovalPage(DateTime? startFilterDate) : base(new ProfomaInvoiceApprovalViewModel(startFilterDate))
        {
            // InitializeComponent must run first because it creates the XAML-named
            // CustomInfiniteListRefreshView used on the next line.
            InitializeComponent();
            SetupInfiniteListview(CustomInfiniteListRefreshView);
            ViewModel.SubmitActions += CashCollectionReversal_SubmissionResult;
            // Without an argument this takes the detail-changes branch, not the date filters.
            InitializeSubscriber();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // These subscriptions are removed in OnDisappearing, so each appearance adds one pair
            // again.
            InitializeSubscriber(true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<DateRangeFilterViewModel, DateTime>(this, "FromDateFilterChanged");
            MessagingCenter.Unsubscribe<DateRangeFilterViewModel, DateTime>(this, "ToDateFilterChanged");
        }

        /// <summary>
        /// The flag picks one of two separate subscription sets; each date message passes only the
        /// bound that changed and null for the other.
        /// </summary>
        public void InitializeSubscriber(bool isFromAppearing = false)
        {
            if (isFromAppearing)
            {
                MessagingCenter.Subscribe<DateRangeFilterViewModel, DateTime>(this, "FromDateFilterChanged", (sender, arg) =>
                {
                    ViewModel.OnFilterChange(arg, null);
                });

                MessagingCenter.Subscribe<DateRangeFilterViewModel, DateTime>(this, "ToDateFilterChanged", (sender, arg) =>
                {
                    ViewModel.OnFilterChange(null, arg);
                });
            }
            else
            {
                MessagingCenter.Subscribe<BaseViewModel, string>(this, "UpdateProformaInvoiceApprovalDetailChanges", (sender, arg) =>
                {
                    // The message's string argument is handed to DeleteItem to remove that entry.
                    ViewModel.DeleteItem(arg);
                });
            }
        }

        protected override bool OnBackButtonPressed()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "UpdateProformaInvoiceApprovalDetailChanges");

            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Handed to the view model's SubmitActions in the constructor; the base SubmitResult
        /// receives the result and a callback that shows its message in an alert.
        /// </summary>
        private void CashCollectionReversal_SubmissionResult(ResourceClient<Object> result)
        {
            SubmitResult(result, async a => await DisplayAlert("Success", a.Message, "OK"));
        }

        private async void ViewModel_SubmissionResult(ResourceClient<Object> result)
        {
            await DisplayAlert("Success", result.Message, "OK");
        }

        public override DataTemplate GetDataTemplate()
        {
            return new DataTemplate(() =>
            {
                // Every cell gets the page's view model.
                return new ProfomaInvoiceApprovalCell(ViewModel);
            });
        }

        public override async void ActionOnTapped(object sender, ItemTappedEventArgs e)
        {
            var selectedItem = (e.Item as ProformaInvoiceApprovalModel);

            // The route combines the order details id with the invoice id, and Tag carries the
            // full order details object.
            var detailApproval = DetailApprovalRouteModel.FromApproval(selectedItem.OrderDetails.Id, selectedItem.Id);
            detailApproval.Tag = selectedItem.OrderDetails;

            await Navigation.PushAsync(new ProformaInvoiceDetailsPage(detailApproval));
            ((ListView)sender).SelectedItem = null;
        }
    }
}
