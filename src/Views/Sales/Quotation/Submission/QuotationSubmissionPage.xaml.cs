/*
 * Shows a month's quotation submissions in an infinite-scrolling list, built from a month model
 * and a query model passed to the view model. The constructor sets up the list and the create,
 * update and delete message handlers. Each time the page appears it subscribes to filter taps and
 * month changes. Filter choices, edits and month changes all go through the view model, which
 * holds the filters, the month and the list items. Tapping an item opens its details, and the add
 * button opens the quotation creation page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Models.Common;
using DaltaLio.Views.Sales.Quotation.Approval;
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.ViewModels.Sales.Quotation.Submission;
using DaltaLio.Views.Common;
using DaltaLio.ListItems.Sales;
using DaltaLio.Views.Sales.Quotation.Create;
using DaltaLio.Views.Filter.SalesOrder;
using DaltaLio.Models.Filter;
using DaltaLio.Controls.Search;
using System.Collections.ObjectModel;
using DaltaLio.ViewModels.Common;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Common.Query;

namespace DaltaLio.Views.Sales.Quotation.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuotationSubmissionPage : BaseListViewPage<QuotationSubmissionViewModel>
    {
        public QuotationSubmissionPage(SalesOrderMonthModel salesOrderMonthModel, QueryModel queryModel)
            : base(new QuotationSubmissionViewModel(salesOrderMonthModel, queryModel))
        {
            // The XAML has to be loaded before the refresh view it defines can be given to the
            // infinite-list setup.
            InitializeComponent();
            SetupInfiniteListview(CustomInfiniteListRefreshView);
            InitializeSubscriber();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This is reset on every appearance, so the guard below allows only one filter modal
            // to be pushed per appearance, even if the tap message arrives several times.
            _filterShown = false;

            MessagingCenter.Subscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif", async (sender) =>
            {
                if (!_filterShown)
                {
                    _filterShown = true;

                    // The filter page starts from the salesperson, status filters and document
                    // filters currently held by the view model, so earlier choices show up as
                    // already selected.
                    SalesOrderFilterPage filterPage = new SalesOrderFilterPage(Helpers.Enums.PageNavigationsEnum.PageModules.QUO, ViewModel.SalesPerson, ViewModel.SelectedStatusFilters, ViewModel.SelectedDocFilters);
                    filterPage.FilterSelected += (FilterModel salesPerson, ObservableCollection<FilterModel> statuses, ObservableCollection<FilterModel> docItems) =>
                    {
                        ViewModel.UpdateFilters(salesPerson, statuses, docItems);
                        // The badge is refreshed right after a selection so it shows the new
                        // filter summary without waiting for the page to appear again.
                        SearchView.filterBadge.Text = ViewModel.FilterNotif;
                    };
                    await Navigation.PushModalAsync(filterPage, false);
                }
            });

            MessagingCenter.Subscribe(this, "UpdateMonthYearListing", async (ContentPage sender, SalesOrderMonthModel args) =>
            {
                // Both month and year are compared, so a change to the same month in another year
                // also triggers a reload.
                if (ViewModel.SalesOrderMonthModel.Month != args.Month || ViewModel.SalesOrderMonthModel.Year != args.Year)
                {
                    // A new month model is assigned instead of changing the existing one, so
                    // whatever is bound to the property receives a fresh object.
                    ViewModel.SalesOrderMonthModel = new SalesOrderMonthModel()
                    {
                        Month = args.Month,
                        Year = args.Year,
                    };

                    // The reload is started by setting IsRefreshing, not by calling a load method
                    // directly.
                    ViewModel.IsRefreshing = true;

                }
            });
            SearchView.filterBadge.Text = ViewModel.FilterNotif;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif");
            // The badge is cleared while the page is hidden, and the view model's FilterNotif is
            // shown again when the page next appears.
            SearchView.filterBadge.Text = "";
        }

        protected override bool OnBackButtonPressed()
        {
            // Apart from the filter tap, only back-button navigation removes these subscriptions;
            // the create and month messages stay subscribed.
            MessagingCenter.Unsubscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif");
            MessagingCenter.Unsubscribe<BaseViewModel, QuotationModel>(this, "UpdateQuoDetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, QuotationModel>(this, "DeleteQuoDetailChanges");
            return base.OnBackButtonPressed();
        }

        public void InitializeSubscriber()
        {
            MessagingCenter.Subscribe<BaseViewModel, QuotationModel>(this, "CreateQuoChanges", (sender, arg) =>
            {
                // Only the month is compared here, so a new quotation is added when its ItemDate
                // month matches the listed month, whatever the year.
                if (ViewModel.SalesOrderMonthModel.Month == arg.ItemDate.Month)
                {
                    ViewModel.OnEditItem(arg);
                }
            });

            MessagingCenter.Subscribe<BaseViewModel, QuotationModel>(this, "UpdateQuoDetailChanges", (sender, arg) =>
            {
                // Updates are applied whatever the item's month; OnEditItem is called with its
                // default mode.
                ViewModel.OnEditItem(arg);
            });

            MessagingCenter.Subscribe<BaseViewModel, QuotationModel>(this, "DeleteQuoDetailChanges", (sender, arg) =>
            {
                // Mode 1 makes OnEditItem treat the quotation as deleted.
                ViewModel.OnEditItem(arg, 1);
            });

        }

        async void OnAddBtnTapped(System.Object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new CreateQuotationPage());
        }

        public override DataTemplate GetDataTemplate()
        {
            // The factory returns a new SalesSubmissionCell each time a cell is created, so no
            // cell instance is shared between rows.
            return new DataTemplate(() =>
            {
                return new SalesSubmissionCell();
            });
        }

        public override async void ActionOnTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast assumes every list item is a QuotationModel; any other item type would
            // throw here.
            var item = (QuotationModel)e.Item;
            var obj = DetailApprovalRouteModel.Default(item.Id);
            // The tapped quotation travels to the details page in Tag, next to the approval route
            // built from its Id.
            obj.Tag = item;
            await Navigation.PushAsync(new QuotationDetailsPage(obj));
        }


    }
}
