/*
 * Shows one month's submitted sales orders in an infinite, refreshable list, using a base list
 * page that owns the view model and asks this class for the row template and the tap action.
 * MessagingCenter messages drive most updates. A filter-tap message opens a filter modal, and its
 * selection is pushed into the view model and the badge. A month/year message swaps the month
 * model and starts a refresh. Create, update and delete messages patch the list through
 * OnEditItem.
 */
using System;
using System.Collections.ObjectModel;
using DaltaLio.Controls.List;
using DaltaLio.ListItems.Sales;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Common.Query;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.SalesOrder.Submission;
using DaltaLio.Views.Common;
using DaltaLio.Views.Filter.SalesOrder;
using DaltaLio.Views.Sales.SalesOrder.Create;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.SalesOrder.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderSubmissionPage : BaseListViewPage<SalesOrderSubmissionViewModel>
    {
        public SalesOrderSubmissionPage(SalesOrderMonthModel salesOrderMonthModel, QueryModel queryModel)
            : base(new SalesOrderSubmissionViewModel(salesOrderMonthModel, queryModel))
        {
            InitializeComponent();
            // This must run after InitializeComponent, because CustomInfiniteListRefreshView is
            // created by the XAML load.
            SetupInfiniteListview(CustomInfiniteListRefreshView);
            // These subscriptions are made once in the constructor, so they stay active while the
            // create or details pages are on top of this one.
            InitializeSubscriber();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The flag is reset every time the page appears, so the filter can be opened again
            // after returning from the filter modal.
            _filterShown = false;

            MessagingCenter.Subscribe<Controls.Search.SearchWithCloseView>(this, "SearchFilterTappedNotif", async (sender) =>
            {
                // Repeated taps before this page disappears open only one filter page.
                if (!_filterShown)
                {
                    _filterShown = true;
                    var filterPage = new SalesOrderFilterPage(Helpers.Enums.PageNavigationsEnum.PageModules.SO, ViewModel.SalesPerson, ViewModel.SelectedStatusFilters, ViewModel.SelectedDocFilters);

                    filterPage.FilterSelected += (FilterModel salesPerson, ObservableCollection<FilterModel> statuses, ObservableCollection<FilterModel> docItems) =>
                    {
                        ViewModel.UpdateFilters(salesPerson, statuses, docItems);
                        // The badge text is read back from the view model right after the filters
                        // change.
                        SearchView.filterBadge.Text = ViewModel.FilterNotif;
                    };

                    await Navigation.PushModalAsync(filterPage, false);
                }
            });


            MessagingCenter.Subscribe<ContentPage, SalesOrderMonthModel>(this, "UpdateMonthYearListing", async (sender, args) =>
            {
                // Month and year are both compared, so a change to either reloads the list.
                if (ViewModel.SalesOrderMonthModel.Month != args.Month || ViewModel.SalesOrderMonthModel.Year != args.Year)
                {
                    // A new model is assigned only when the month or year differs, so re-sending
                    // the current month does not trigger a refresh.
                    ViewModel.SalesOrderMonthModel = new SalesOrderMonthModel() { Month = args.Month, Year = args.Year };
                    ViewModel.IsRefreshing = true;
                }
            });

            SearchView.filterBadge.Text = ViewModel.FilterNotif;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<Controls.Search.SearchWithCloseView>(this, "SearchFilterTappedNotif");
            // The badge is cleared while the page is hidden and restored in OnAppearing.
            SearchView.filterBadge.Text = "";
        }

        protected override bool OnBackButtonPressed()
        {
            MessagingCenter.Unsubscribe<Controls.Search.SearchWithCloseView>(this, "SearchFilterTappedNotif");
            MessagingCenter.Unsubscribe<BaseViewModel, SalesOrderModel>(this, "UpdateSODetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, SalesOrderModel>(this, "DeleteSODetailChanges");
            return base.OnBackButtonPressed();
        }

        public void InitializeSubscriber()
        {
            MessagingCenter.Subscribe<BaseViewModel, SalesOrderModel>(this, "CreateSOChanges", (sender, arg) =>
            {
                var actualSODate = arg.SalesOrderDate;

                // Only the month is compared, so an order dated March of any year is inserted into
                // a March listing.
                if (ViewModel.SalesOrderMonthModel.Month == arg.SalesOrderDate.Month)
                {
                    // Create and update pass 0 to OnEditItem, while delete passes 1.
                    ViewModel.OnEditItem(arg, 0);
                }
            });


            MessagingCenter.Subscribe<BaseViewModel, SalesOrderModel>(this, "UpdateSODetailChanges", (sender, arg) =>
            {
                ViewModel.OnEditItem(arg, 0);
            });

            MessagingCenter.Subscribe<BaseViewModel, SalesOrderModel>(this, "DeleteSODetailChanges", (sender, arg) =>
            {
                ViewModel.OnEditItem(arg, 1);
            });
        }

        private async void OnAddBtnTapped(object sender, EventArgs e)
        {
            // A new order reaches this list through the CreateSOChanges message, not through a
            // return value.
            await Navigation.PushAsync(new CreateSalesOrderPage("", false, false));
        }

        public override DataTemplate GetDataTemplate()
        {
            DataTemplate dataTemplate = new DataTemplate(() =>
            {
                // Each row gets its own SalesSubmissionCell instance.
                return new SalesSubmissionCell();
            });

            return dataTemplate;
        }

        public override async void ActionOnTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as SalesOrderModel;
            // The details page is opened by order Id, and edits or deletions made there come back
            // through the UpdateSODetailChanges and DeleteSODetailChanges messages.
            await Navigation.PushAsync(new SalesOrderDetailsPage(item.Id, "", false));
        }

    }
}
