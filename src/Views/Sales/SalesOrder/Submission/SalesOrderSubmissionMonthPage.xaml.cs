/*
 * Shows a list of monthly sales order submissions with infinite scrolling, and opens a month's
 * detail page when a row is tapped. A search-bar filter tap opens a modal filter page, and its
 * chosen filters go back into the view model. Messages about created, updated or deleted orders
 * set the view model's refresh flag. OnAppearing subscribes to these messages, while
 * OnDisappearing and OnBackButtonPressed each remove only some of them.
 */
using DaltaLio.Controls.Search;
using DaltaLio.ListItems.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Sales.SalesOrder.Submission;
using System;
using DaltaLio.Views.Sales.SalesOrder.Create;
using DaltaLio.Views.Filter.SalesOrder;
using DaltaLio.Views.Common;
using DaltaLio.ViewModels.Common;
using DaltaLio.Helpers.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.SalesOrder.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderSubmissionMonthPage : BaseListViewPage<SalesOrderSubmissionMonthViewModel>
    {
        public SalesOrderSubmissionMonthPage() : base(new SalesOrderSubmissionMonthViewModel())
        {
            InitializeComponent();
            // This must follow InitializeComponent, because the named refresh view only exists
            // once the XAML has loaded.
            SetupInfiniteListview(CustomInfiniteListRefreshView);
        }

        #region Life Cycle
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The filter message is subscribed on each appearance and removed on disappearing, so
            // a filter tap opens a modal only while this page is showing.
            MessagingCenter.Subscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif", async (sender) =>
            {
                // The current sales person and the selected status and document filters are passed
                // in, so the filter page opens with the existing choices.
                var filterPage = new SalesOrderFilterPage(PageNavigationsEnum.PageModules.SO, ViewModel.SalesPerson, ViewModel.SelectedStatusFilters, ViewModel.SelectedDocFilters);
                filterPage.FilterSelected += (salesPerson, statuses, docItems) =>
                {
                    ViewModel.UpdateFilters(salesPerson, statuses, docItems);
                    // The badge is updated after UpdateFilters, so it shows the newly applied
                    // filters.
                    SearchView.filterBadge.Text = ViewModel.FilterNotif;
                };
                await Navigation.PushModalAsync(filterPage, false);
            });

            MessagingCenter.Subscribe<BaseViewModel, SalesOrderModel>(this, "CreateSOChanges", (sender, arg) =>
            {
                // These handlers are not removed in OnDisappearing, so order changes made on
                // pushed pages still set the refresh flag.
                ViewModel.IsRefreshing = true;
            });
            
            MessagingCenter.Subscribe<BaseViewModel, SalesOrderModel>(this, "UpdateSODetailChanges", (sender, arg) =>
            {
                ViewModel.IsRefreshing = true;
            });
            MessagingCenter.Subscribe<BaseViewModel, SalesOrderModel>(this, "DeleteSODetailChanges", (sender, arg) =>
            {
                ViewModel.IsRefreshing = true;
            });

            // This puts the badge text back after OnDisappearing cleared it.
            SearchView.filterBadge.Text = ViewModel.FilterNotif;

        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif");
            SearchView.filterBadge.Text = "";
        }
        protected override bool OnBackButtonPressed()
        {
            // Going back also removes the update and delete handlers, not just the filter handler.
            MessagingCenter.Unsubscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif");
            MessagingCenter.Unsubscribe<BaseViewModel, SalesOrderModel>(this, "UpdateSODetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, SalesOrderModel>(this, "DeleteSODetailChanges");

            return base.OnBackButtonPressed();
        }
        #endregion
        #region event

        private async void OnAddBtnTapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CreateSalesOrderPage("", false, false, null, null));

        }
        #endregion
        public override DataTemplate GetDataTemplate()
        {
            return new DataTemplate(() =>
            {
                // A new cell object is created for each row.
                return new SalesOrderSubmissionMonthCell();
            });
        }
        public async override void ActionOnTapped(object sender, ItemTappedEventArgs e)
        {
            
            // Every tapped item is cast to SalesOrderMonthModel, so any other item type throws
            // here.
            var model = (SalesOrderMonthModel)e.Item;
            // The view model's current query model goes with the month to the submission page.
            await Navigation.PushAsync(new SalesOrderSubmissionPage(model, ViewModel.GetQueryModel()));
        }


    }
}
