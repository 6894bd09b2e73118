/*
 * Lists purchase requisition approvals in an infinite-scrolling list driven by a
 * PurchaseRequisitionApprovalViewModel built from an optional start filter date. While the page is
 * visible, it passes date-range filter messages on to the view model. When an
 * "UpdatePRApprovalDetailChanges" message arrives, it removes the matching item. Tapping a row
 * opens the requisition's details page. The detail-change subscription is made once in the
 * constructor and dropped on back press, while the filter subscriptions are added on each
 * appearance and removed on disappearing.
 */
using DaltaLio.ListItems.Sales.PurchaseRequisition;
using DaltaLio.Models.Common;
using DaltaLio.ViewModels.Sales.PurchaseRequisition.Approval;
using DaltaLio.Views.Sales.PurchaseRequisition.Submission;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.PurchaseRequisition.Approval
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseRequisitionApprovalPage
    {
        public PurchaseRequisitionApprovalPage(DateTime? startFilterDate) : base(new PurchaseRequisitionApprovalViewModel(startFilterDate))
        {
            InitializeComponent();
            SetupInfiniteListview(CustomInfiniteListRefreshView);
            // Submission results raised by the view model are turned into user-facing alerts by
            // OnSubmissionResult.
            ViewModel.SubmitActions += OnSubmissionResult;
            InitializeSubscriber();
        }

        #region Lifecycle

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The filter subscriptions are re-added on every appearance because OnDisappearing
            // removes them, so they only fire while this page is shown.
            InitializeSubscriber(true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<ViewModels.Filter.DateRangeFilterViewModel, DateTime>(
                this, "FromDateFilterChanged");
            MessagingCenter.Unsubscribe<ViewModels.Filter.DateRangeFilterViewModel, DateTime>(
                this, "ToDateFilterChanged");
        }

        /// <summary>
        /// With false (the constructor call), only the detail-change message is subscribed; with
        /// true, only the two date messages are. A from-date change passes null as the to-date, and
        /// a to-date change passes null as the from-date.
        /// </summary>
        public void InitializeSubscriber(bool isFromAppearing = false)
        {
            if (isFromAppearing)
            {
                MessagingCenter.Subscribe<ViewModels.Filter.DateRangeFilterViewModel, DateTime>(
                    this, "FromDateFilterChanged",
                    (sender, arg) => { ViewModel.OnFilterChange(arg, null); });
                MessagingCenter.Subscribe<ViewModels.Filter.DateRangeFilterViewModel, DateTime>(
                    this, "ToDateFilterChanged",
                    (sender, arg) => { ViewModel.OnFilterChange(null, arg); });
            }
            else
            {
                MessagingCenter.Subscribe<ViewModels.Common.BaseViewModel, string>(
                    this, "UpdatePRApprovalDetailChanges",
                    (sender, arg) => { ViewModel.DeleteItem(arg); }
                );
            }
        }
        #endregion

        #region Closure of subscribed messages

        protected override bool OnBackButtonPressed()
        {
            // This is removed on back press rather than on disappearing, so deletions sent while
            // the details page is pushed on top still reach this page.
            MessagingCenter.Unsubscribe<ViewModels.Common.BaseViewModel, string>(
                   this, "UpdatePRApprovalDetailChanges");

            return base.OnBackButtonPressed();
        }
        #endregion

        public override DataTemplate GetDataTemplate()
        {
            return new DataTemplate(() => { return new PurchaseRequisitionApprovalCell(ViewModel); });
        }

        public override async void ActionOnTapped(object sender, ItemTappedEventArgs e)
        {
            var item = (Models.Sales.PurchaseRequisition.PurchaseRequisitionApprovalModel)e.Item;
            var routeCriteria = DetailApprovalRouteModel.FromApproval(item.PRDetails.Id, item.Id);

            // Tag carries the tapped row's PRDetails object to the details page alongside the two
            // ids.
            routeCriteria.Tag = item.PRDetails;

            // After the push, the selection is cleared so the same row can be tapped again.
            await Navigation.PushAsync(new PurchaseRequisitionDetailsPage(routeCriteria));
            ((ListView)sender).SelectedItem = null;
        }

        #region Action

        /// <summary>
        /// On the callback path given to SubmitResult, the result's Message is shown in a "Success"
        /// alert.
        /// </summary>
        private void OnSubmissionResult(RestApiClient.ResourceClient<object> result) =>
            SubmitResult(result, async (a) =>
            {
                await DisplayAlert("Success", a.Message, "OK");
            });


        #endregion
    }
}
