/*
 * Shows a paged list of quotations awaiting approval, using a generic list page whose view model
 * is created from an optional start date. Date range filter messages are subscribed each time the
 * page appears and dropped when it disappears, and each passes the new from or to date to the view
 * model. A detail-change message is subscribed once at construction and dropped on back press, and
 * it removes the named item from the list. Tapping an item opens its details page, and submit
 * results from the view model are shown in an alert.
 */
using System;
using DaltaLio.Controls.List;
using DaltaLio.Controls.Filter;
using DaltaLio.Models.Common;
using DaltaLio.ViewModels.Filter;
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.Quotation.Approval;
using DaltaLio.Views.Sales.Quotation.Submission;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.ListItems.Sales.Quotation;

namespace DaltaLio.Views.Sales.Quotation.Approval
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuotationApprovalPage : Common.BaseListViewPage<QuotationApprovalViewModel>
    {
        public QuotationApprovalPage(DateTime? startFilterDate) : base(new QuotationApprovalViewModel(startFilterDate))
        {
            InitializeComponent();
            // Connects the infinite-scrolling refresh view from the XAML to the base list logic,
            // so it must run after InitializeComponent creates that control.
            SetupInfiniteListview(CustomInfiniteListRefreshView);
            ViewModel.SubmitActions += SubmitResult;
            // Called without the flag, so only the detail-change subscription is made here; the
            // date filter subscriptions wait for OnAppearing.
            InitializeSubscriber();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            InitializeSubscriber(true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<DateRangeFilterViewModel, DateTime>(this, "FromDateFilterChanged");
            MessagingCenter.Unsubscribe<DateRangeFilterViewModel, DateTime>(this, "ToDateFilterChanged");
        }

        public void InitializeSubscriber(bool isFromAppearing = false)
        {
            if (isFromAppearing)
            {
                MessagingCenter.Subscribe<DateRangeFilterViewModel, DateTime>(this, "FromDateFilterChanged", (sender, arg) =>
                {
                    // Each message carries only one end of the range, so the other end is passed
                    // as null.
                    ViewModel.OnFilterChange(arg, null);
                });
                MessagingCenter.Subscribe<DateRangeFilterViewModel, DateTime>(this, "ToDateFilterChanged", (sender, arg) =>
                {
                    ViewModel.OnFilterChange(null, arg);
                });
            }
            else
            {
                MessagingCenter.Subscribe<BaseViewModel, string>(this, "UpdateQuoApprovalDetailChanges", (sender, arg) =>
                {
                    ViewModel.DeleteItem(arg);
                });
            }

        }

        void SubmitResult(ResourceClient<object> result)
        {
            // Passes the result to the base overload with a callback that shows the result's
            // message in a success alert.
            SubmitResult(result, async (arg) =>
            {
                await DisplayAlert("Success", arg.Message, "OK");
            });
        }

        protected override bool OnBackButtonPressed()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "UpdateQuoApprovalDetailChanges");

            return base.OnBackButtonPressed();
        }

        public override DataTemplate GetDataTemplate()
        {
            return new DataTemplate(() =>
            {
                return new QuotationApprovalCell(ViewModel);
            });
        }

        public async override void ActionOnTapped(object sender, ItemTappedEventArgs e)
        {
            var item = (QuotationApprovalModel)e.Item;

            // The route takes the order details id and the quotation id, and the details object
            // travels along as its Tag.
            DetailApprovalRouteModel pageRoute = DetailApprovalRouteModel.FromApproval(item.OrderDetails.Id, item.Id);
            pageRoute.Tag = item.OrderDetails;

            await Navigation.PushAsync(new QuotationDetailsPage(pageRoute));

            ((ListView)sender).SelectedItem = null;
        }
    }
}
