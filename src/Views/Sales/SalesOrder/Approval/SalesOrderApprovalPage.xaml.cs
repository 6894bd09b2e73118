/*
 * Lists sales orders awaiting approval in an infinite-scrolling list, backed by a view model built
 * from an optional start date. The date-range messages are subscribed on each appearance and
 * dropped on each disappearance. The delete-detail subscription is made once in the constructor
 * and removed only when the back button is pressed. Tapping a row opens that order's details page
 * in approval mode.
 */
using DaltaLio.Models.Sales.SalesOrder;

using DaltaLio.ListItems.Sales.SalesOrder;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Filter;
using DaltaLio.ViewModels.Sales.SalesOrder.Approval;
using DaltaLio.Views.Common;
using DaltaLio.Views.Sales.SalesOrder.Submission;

using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.SalesOrder.Approval
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderApprovalPage : BaseListViewPage<SalesOrderApprovalViewModel>
    {
        public SalesOrderApprovalPage(DateTime? startFilterDate) : base(new SalesOrderApprovalViewModel(startFilterDate))
        {
            InitializeComponent();
            SetupInfiniteListview(CustomInfiniteListRefreshView);
            // Each submit result goes through SubmitResult, which is given a success alert showing
            // the result's message.
            ViewModel.SubmitActions += result => SubmitResult(result, async a => await DisplayAlert("Success", a.Message, "OK"));
            // Called without the flag, so only the delete-detail message is subscribed here.
            InitializeSubscriber();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Subscribes the two date filter messages each time the page shows, pairing with the
            // unsubscribes in OnDisappearing.
            InitializeSubscriber(true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            DateFilterView?.OnDestroy();
            MessagingCenter.Unsubscribe<DateRangeFilterViewModel, DateTime>(this, "FromDateFilterChanged");
            MessagingCenter.Unsubscribe<DateRangeFilterViewModel, DateTime>(this, "ToDateFilterChanged");
        }

        public void InitializeSubscriber(bool isFromAppearing = false)
        {
            if (isFromAppearing)
            {
                MessagingCenter.Subscribe<DateRangeFilterViewModel, DateTime>(this, "FromDateFilterChanged", (sender, arg) =>
                {
                    // A from-date change passes null for the to-date, and the to-date handler does
                    // the reverse, so OnFilterChange receives only the bound that changed.
                    ViewModel.OnFilterChange(arg, null);
                });
                MessagingCenter.Subscribe<DateRangeFilterViewModel, DateTime>(this, "ToDateFilterChanged", (sender, arg) =>
                {
                    ViewModel.OnFilterChange(null, arg);
                });
            }
            else
            {
                MessagingCenter.Subscribe<BaseViewModel, string>(this, "DeleteSOApprovalDetailChanges", (sender, arg) => { ViewModel.DeleteItem(arg); });
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // OnDisappearing does not remove this subscription, so it stays active while detail
            // pages are pushed on top of this page.
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "DeleteSOApprovalDetailChanges");
            return base.OnBackButtonPressed();
        }

        public override DataTemplate GetDataTemplate()
        {
            var template = new DataTemplate(() =>
            {
                var cell = new SalesOrderApprovalCell(ViewModel);
                return cell;
            });
            return template;
        }

        public override async void ActionOnTapped(object sender, ItemTappedEventArgs e)
        {
            var salesOrderApproval = (SalesOrderApprovalModel)e.Item;
            var salesOrderDetailsModel = salesOrderApproval.SalesOrderDetails;
            // Passes both the detail id and the approval id, with isForApproval set so the details
            // page opens in approval mode.
            await Navigation.PushAsync(new SalesOrderDetailsPage(salesOrderDetailsModel.Id, salesOrderApproval.Id, isForApproval: true));
            ((ListView)sender).SelectedItem = null;
        }
    }
}
