/*
 * Lists the delivery orders of one month in an infinite, refreshable list driven by
 * DeliveryOrderSubmissionViewModel, and keeps that list current through MessagingCenter messages.
 * Create, update and delete notifications sent by view models are subscribed once in the
 * constructor and handed to ViewModel.OnEditItem. Each OnAppearing subscribes to filter taps,
 * which open a modal filter page that writes its choice back into the view model, and to month or
 * year changes, which reset the month and start a refresh. Tapping a row opens its details page
 * and the add button opens the create page.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

using MvvmHelpers.Commands;
using DaltaLio.ListItems.Sales.DeliveryOrder;
using DaltaLio.Models.Sales.DeliveryOrder;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Sales.DeliveryOrder.Submission;
using DaltaLio.Models.Common;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Common.Query;
using DaltaLio.Views.Filter.SalesOrder;
using DaltaLio.Views.Sales.DeliveryOrder.Create;
using DaltaLio.Helpers.Enums;
using DaltaLio.Views.Common;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.Views.Sales.DeliveryOrder.Submission
{
    public partial class DeliveryOrderSubmissionPage : BaseListViewPage<DeliveryOrderSubmissionViewModel>
    {
        public DeliveryOrderSubmissionPage(SalesOrderMonthModel salesOrderMonthModel, QueryModel queryModel)
            : base(new DeliveryOrderSubmissionViewModel(salesOrderMonthModel, queryModel))
        {
            InitializeComponent();
            // Must follow InitializeComponent, since CustomInfiniteListRefreshView is a named
            // control assigned when the XAML loads.
            SetupInfiniteListview(CustomInfiniteListRefreshView);
            // Registered once per page instance rather than in OnAppearing, so changes made on
            // pages pushed above this one still reach the list.
            InitializeSubscriber();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Reset on every appearance so the filter page can open again after its modal closes;
            // while true, further taps push no second filter page.
            _filterShown = false;

            MessagingCenter.Subscribe<Controls.Search.SearchWithCloseView>(this, "SearchFilterTappedNotif", async (sender) =>
            {
                if (!_filterShown)
                {
                    _filterShown = true;

                    var page = new SalesOrderFilterPage(PageNavigationsEnum.PageModules.DO, ViewModel.SalesPerson, ViewModel.SelectedStatusFilters, ViewModel.SelectedDocFilters);

                    // The chosen salesperson, statuses and document items replace the view model's
                    // filters, and the badge is refreshed from FilterNotif.
                    page.FilterSelected += (FilterModel salesPerson, ObservableCollection<FilterModel> statuses, ObservableCollection<FilterModel> docItems) =>
                    {
                        ViewModel.UpdateFilters(salesPerson, statuses, docItems);

                        SearchView.filterBadge.Text = ViewModel.FilterNotif;
                    };

                    // Pushed modally without animation.
                    await Navigation.PushModalAsync(page, false);
                }
            });

            MessagingCenter.Subscribe<ContentPage, SalesOrderMonthModel>(this, "UpdateMonthYearListing", async (sender, args) =>
            {
                // A change of month or year replaces the current listing and reloads it.
                if (ViewModel.SalesOrderMonthModel.Month != args.Month || ViewModel.SalesOrderMonthModel.Year != args.Year)
                {
                    ViewModel.SalesOrderMonthModel = new SalesOrderMonthModel()
                    {
                        Month = args.Month,
                        Year = args.Year
                    };

                    // Set after the month model is replaced so that the refresh reads the new
                    // month and year.
                    ViewModel.IsRefreshing = true;
                }

            });

            // Restores the badge text that OnDisappearing clears.
            SearchView.filterBadge.Text = ViewModel.FilterNotif;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<Controls.Search.SearchWithCloseView>(this, "SearchFilterTappedNotif");

            SearchView.filterBadge.Text = "";
        }

        protected override bool OnBackButtonPressed()
        {
            // Apart from the filter tap, subscriptions are removed only on the hardware back
            // button, so leaving the page another way keeps the handlers attached.
            MessagingCenter.Unsubscribe<Controls.Search.SearchWithCloseView>(this, "SearchFilterTappedNotif");

            MessagingCenter.Unsubscribe<BaseViewModel, DeliveryOrderModel>(this, "UpdateDODetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, DeliveryOrderModel>(this, "DeleteDODetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, DeliveryOrderModel>(this, "CreateDOChanges");



            return base.OnBackButtonPressed();
        }

        public void InitializeSubscriber()
        {
            MessagingCenter.Subscribe<BaseViewModel, DeliveryOrderModel>(this, "CreateDOChanges", (sender, arg) =>
            {
                // Only orders with a non-null ItemDate in the listed month are added; only the
                // month number is compared, so an order dated March is added whenever any March is
                // listed.
                if (arg.ItemDate != null && ViewModel.SalesOrderMonthModel.Month == ((DateTime)arg.ItemDate).Month)
                {
                    // The second argument is 0 for creates and updates and 1 for deletes.
                    ViewModel.OnEditItem(arg, 0);
                }
            });

            MessagingCenter.Subscribe<BaseViewModel, DeliveryOrderModel>(this, "UpdateDODetailChanges", (sender, arg) =>
            {
                ViewModel.OnEditItem(arg, 0);
            });

            MessagingCenter.Subscribe<BaseViewModel, DeliveryOrderModel>(this, "DeleteDODetailChanges", (sender, arg) =>
            {
                ViewModel.OnEditItem(arg, 1);
            });
        }

        async void OnAddBtnTapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CreateDeliveryOrderPage("", false, false));
        }

        #region Listing

        public override DataTemplate GetDataTemplate()
        {
            // Each row is rendered by a new DeliveryOrderSubmissionListingCell.
            return new DataTemplate(() => new DeliveryOrderSubmissionListingCell());
        }

        public override async void ActionOnTapped(object sender, ItemTappedEventArgs e)
        {
            var item = (DeliveryOrderModel)e.Item;

            // The route model is built from the order's Id, and the tapped order itself is
            // attached as Tag for the details page.
            var tag = DetailApprovalRouteModel.Default(item.Id);
            tag.Tag = item;

            await Navigation.PushAsync(new DeliveryOrderDetailsPage(tag));
        }
        #endregion
    }
}
