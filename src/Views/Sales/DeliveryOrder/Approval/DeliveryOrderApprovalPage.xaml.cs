/*
 * Lists delivery orders awaiting approval in an infinitely scrolling list of cells bound to the
 * page's view model. Detail-change messages are subscribed once, at construction, and dropped on
 * back navigation; each one removes the named item. Date-filter messages are subscribed on each
 * appearance and dropped on each disappearance, so they reach the view model only while the page
 * is visible. Tapping a row opens the delivery order details page for that approval.
 */
using DaltaLio.Models.Sales.DeliveryOrder;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Filter;
using DaltaLio.ViewModels.Sales.DeliveryOrder.Approval;
using DaltaLio.ViewModels.Sales.DeliveryOrder.Submission;
using DaltaLio.Models.Common;
using DaltaLio.Views.Common;
using DaltaLio.Views.Sales.DeliveryOrder.Submission;
using System;
using DaltaLio.ListItems.Sales.DeliveryOrder;
using DaltaLio.ViewModels.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.DeliveryOrder.Approval
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryOrderApprovalPage : BaseListViewPage<DeliveryOrderApprovalViewModel>
    {
        public DeliveryOrderApprovalPage(DateTime? startFilterDate) : base(new DeliveryOrderApprovalViewModel(startFilterDate))
        {
            InitializeComponent();
            // Runs after InitializeComponent so that the refresh view declared in XAML already
            // exists.
            SetupInfiniteListview(CustomInfiniteListRefreshView);
            ViewModel.SubmitActions += SubmitResult;
            // The default false flag subscribes only the detail-change message, once per page
            // instance.
            InitializeSubscriber();
        }

        protected override void OnAppearing ()
        {
            base.OnAppearing ();
            InitializeSubscriber (true);
        }
        
        protected override void OnDisappearing ()
        {
            base.OnDisappearing ();
            MessagingCenter.Unsubscribe<DateRangeFilterViewModel, DateTime> (this, "FromDateFilterChanged");
            MessagingCenter.Unsubscribe<DateRangeFilterViewModel, DateTime> (this, "ToDateFilterChanged");
        }
        
        public void InitializeSubscriber (bool isFromAppearing = false)
        {
            if (isFromAppearing) {
                MessagingCenter.Subscribe<DateRangeFilterViewModel, DateTime> (this, "FromDateFilterChanged", (sender, arg) => {
                    // Only the changed bound is passed and the other is null, e.g. a new start
                    // date sends (date, null).
                    this.ViewModel.OnFilterChange(arg, null);
                });
                MessagingCenter.Subscribe<DateRangeFilterViewModel, DateTime> (this, "ToDateFilterChanged", (sender, arg) => {
                    this.ViewModel.OnFilterChange(null, arg);
                });
            } else {
                MessagingCenter.Subscribe<BaseViewModel, string> (this, "UpdateDOApprovalDetailChanges", (sender, arg) => {
                    this.ViewModel.DeleteItem (arg);
                });
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // This undoes the constructor's subscription. It is not removed in OnDisappearing, so
            // detail-change messages still reach this page while the details page is on top.
            MessagingCenter.Unsubscribe<BaseViewModel, string> (this, "UpdateDOApprovalDetailChanges");
            return base.OnBackButtonPressed ();
        }

        public override DataTemplate GetDataTemplate ()
        {
            return new DataTemplate(() => {
                return new DeliveryOrderApprovalCell(this.ViewModel);
            });
        }
        
        public override async void ActionOnTapped (object sender, ItemTappedEventArgs e)
        {
            var DeliveryOrderApprovalModel = (DeliveryOrderApprovalModel)e.Item;
            // The route is keyed by the order details id and the approval id, and Tag carries the
            // details object itself.
            var detailApprovalRoute = DetailApprovalRouteModel.FromApproval(DeliveryOrderApprovalModel.OrderDetails.Id,DeliveryOrderApprovalModel.Id);
            detailApprovalRoute.Tag = DeliveryOrderApprovalModel.OrderDetails;
            await Navigation.PushAsync(new DeliveryOrderDetailsPage(detailApprovalRoute));
            ((ListView)sender).SelectedItem = null;
        }

        private void SubmitResult(ResourceClient<object> result)
        {
            // Passes the result to the two-argument SubmitResult overload, with a callback that
            // shows its message in a success alert.
            SubmitResult(result, async resultData =>
            {
                await DisplayAlert("Success", resultData.Message, "OK");
            });
        }

        private async void Result(ResourceClient<object> result)
        {
            await DisplayAlert("Success", result.Message, "OK");
        }
    }
}
