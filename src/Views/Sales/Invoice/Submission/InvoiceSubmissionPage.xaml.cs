/*
 * Shows a paged list of invoices for one month, backed by an InvoiceSubmissionViewModel built from
 * the passed month and query. Invoice create, update and delete messages are subscribed once in
 * the constructor. The filter-tap and month-change messages are subscribed each time the page
 * appears. Filter choices from a modal filter page go to the view model, and the badge shows its
 * FilterNotif text. Tapping a row opens that invoice's details, and the add button opens the
 * create page.
 */
using System;
using DaltaLio.Controls.List;
using DaltaLio.Controls.Search;
using DaltaLio.Helpers;
using DaltaLio.ListItems.Sales;
using DaltaLio.Models.Common;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Common.Query;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.Invoice;
using DaltaLio.ViewModels.Sales.Invoice.Submission;
using DaltaLio.Views.Common;
using DaltaLio.Views.Filter.SalesOrder;
using DaltaLio.Views.Sales.Invoice;
using DaltaLio.Views.Sales.Invoice.Create;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using static DaltaLio.Helpers.Enums.PageNavigationsEnum;

namespace DaltaLio.Views.Sales.Invoice.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvoiceSubmissionPage : BaseListViewPage<InvoiceSubmissionViewModel>
    {
        public InvoiceSubmissionPage(SalesOrderMonthModel salesOrderMonthModel, QueryModel queryModel)
            : base(new InvoiceSubmissionViewModel(salesOrderMonthModel, queryModel))
        {
            InitializeComponent();
            SetupInfiniteListview(CustomInfiniteListRefreshView);
            // These subscriptions are not removed in OnDisappearing, so they stay active while
            // pages pushed on top are open; they are removed only on back press.
            InitializeSubscriber();
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Reset on every appearance so the filter can open again after its modal closes; the
            // check below stops a second modal if the tap message repeats before this page
            // reappears.
            _filterShown = false;
            MessagingCenter.Subscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif", async (sender) =>
            {
                if (!_filterShown)
                {
                    _filterShown = true;

                    // Passes the current salesperson, status and document filters so the filter
                    // page opens with them already chosen.
                    var page = new SalesOrderFilterPage(PageModules.SI, ViewModel.SalesPerson, ViewModel.SelectedStatusFilters, ViewModel.SelectedDocFilters);
                    page.FilterSelected += (salesPerson, statuses, docItems) =>
                    {
                        ViewModel.UpdateFilters(salesPerson, statuses, docItems);
                        // The badge is refreshed after the view model recomputes FilterNotif from
                        // the new filters.
                        SearchView.filterBadge.Text = ViewModel.FilterNotif;
                    };
                    // Passing false pushes the modal without animation.
                    await Navigation.PushModalAsync(page, false);
                }
            });
            MessagingCenter.Subscribe<ContentPage, SalesOrderMonthModel>(this, "UpdateMonthYearListing", async (sender, args) =>
            {
                // Both month and year are compared, so picking the same month in a different year
                // also reloads the list.
                if (ViewModel.SelectedMonthYear.Month != args.Month || ViewModel.SelectedMonthYear.Year != args.Year)
                {
                    // Stores the first day of the chosen month and marks the list as refreshing.
                    ViewModel.SelectedMonthYear = new DateTime(args.Year, args.Month, 1);
                    ViewModel.IsRefreshing = true;
                }
            });
            // Restores the badge that OnDisappearing clears.
            SearchView.filterBadge.Text = ViewModel.FilterNotif;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Only the filter-tap subscription is dropped here; month and invoice subscriptions
            // stay registered.
            MessagingCenter.Unsubscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif");
            SearchView.filterBadge.Text = "";
        }

        protected override bool OnBackButtonPressed()
        {
            // Back navigation removes the filter-tap subscription and all three invoice
            // subscriptions made in InitializeSubscriber.
            MessagingCenter.Unsubscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif");
            MessagingCenter.Unsubscribe<BaseViewModel, InvoiceModel>(this, "UpdateInvoiceDetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, InvoiceModel>(this, "DeleteInvoiceDetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, InvoiceModel>(this, "CreateInvoiceChanges");
            return base.OnBackButtonPressed();
        }

        public void InitializeSubscriber()
        {
            MessagingCenter.Subscribe<BaseViewModel, InvoiceModel>(this, "CreateInvoiceChanges", (sender, arg) =>
            {
                // A created invoice with no ItemDate never reaches the list.
                if (arg.ItemDate.HasValue)
                {
                    // only update list when it's same selected month
                    if (ViewModel.SalesOrderMonthModel.Month == arg.ItemDate.Value.Month)
                    {
                        // Create and update pass 0 to OnEditItem, and delete passes 1.
                        ViewModel.OnEditItem(arg, 0);
                    }
                }
            });
            MessagingCenter.Subscribe<BaseViewModel, InvoiceModel>(this, "UpdateInvoiceDetailChanges", (sender, arg) =>
            {
                ViewModel.OnEditItem(arg, 0);
            });
            MessagingCenter.Subscribe<BaseViewModel, InvoiceModel>(this, "DeleteInvoiceDetailChanges", (sender, arg) =>
            {
                ViewModel.OnEditItem(arg, 1);
            });
        }

        private async void OnAddBtnTapped(object sender, EventArgs e)
        {
            // Pushed onto the navigation stack, not shown modally.
            await Navigation.PushAsync(new CreateInvoicePage("", false, false));
        }

        public override DataTemplate GetDataTemplate()
        {
            return new DataTemplate(() =>
            {
                // The template builds a new SalesSubmissionCell, constructed with false, for each
                // row.
                return new SalesSubmissionCell(false);
            });
        }

        public override async void ActionOnTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast throws InvalidCastException if a list item is not an InvoiceModel.
            var data = (InvoiceModel)e.Item;
            var route = DetailApprovalRouteModel.Default(data.Id);
            // The whole tapped model rides along as the route's Tag, next to its Id.
            route.Tag = data;
            await Navigation.PushAsync(new InvoiceDetailsPage(route));
        }
    }
}
