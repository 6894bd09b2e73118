/*
 * Shows a paged list of invoice submission months, with a search bar whose filter button opens a
 * modal filter page and whose badge mirrors the view model's active filters. Subscriptions are
 * registered in OnAppearing. OnDisappearing removes only the filter subscription, and the back
 * button removes the filter, update and delete ones. Invoice create, update and delete messages
 * all set the view model's IsRefreshing flag and ignore their payload. Tapping a month pushes a
 * detail page with the view model's current query model.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using DaltaLio.Views.Common;
using DaltaLio.Helpers.Enums;
using DaltaLio.Controls.Search;
using DaltaLio.Controls.List;
using DaltaLio.ListItems.Sales.SalesOrder;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Sales.Invoice.Submission;
using DaltaLio.ViewModels.Common;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Views.Sales.Invoice.Create;
using DaltaLio.Views.Filter.SalesOrder;

namespace DaltaLio.Views.Sales.Invoice.Submission
{
    public partial class InvoiceSubmissionMonthPage : BaseListViewPage<InvoiceSubmissionMonthViewModel>
    {
        public InvoiceSubmissionMonthPage() : base(new InvoiceSubmissionMonthViewModel())
        {
            InitializeComponent();
            // Runs after InitializeComponent, because the named list view exists only once the
            // XAML is loaded.
            SetupInfiniteListview(CustomInfiniteListRefreshView);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            MessagingCenter.Subscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif", async (SearchWithCloseView sender) =>
            {
                // The filter page is seeded with the current salesperson, status and document
                // selections, so it opens showing what is already applied.
                SalesOrderFilterPage salesOrderFilterPage = new SalesOrderFilterPage(PageNavigationsEnum.PageModules.SI, ViewModel.SalesPerson, ViewModel.SelectedStatusFilters, ViewModel.SelectedDocFilters);
                salesOrderFilterPage.FilterSelected += (FilterModel salesPerson, ObservableCollection<FilterModel> statuses, ObservableCollection<FilterModel> docItems) =>
                {
                    // The filter page's callback hands the new selections to the view model and
                    // then reads FilterNotif back to refresh the badge text.
                    ViewModel.UpdateFilters(salesPerson, statuses, docItems);
                    SearchView.filterBadge.Text = ViewModel.FilterNotif;
                };
                // Unlike the create page, the filter page is pushed modally and without animation.
                await Navigation.PushModalAsync(salesOrderFilterPage, false);
            });

            MessagingCenter.Subscribe<BaseViewModel, InvoiceModel>(this,
            "CreateInvoiceChanges", (sender, arg) =>
            {
                ViewModel.IsRefreshing = true;
            });
            MessagingCenter.Subscribe<BaseViewModel, InvoiceModel>(this,
            "UpdateInvoiceDetailChanges", (sender, arg) =>
            {
                ViewModel.IsRefreshing = true;
            });
            MessagingCenter.Subscribe<BaseViewModel, InvoiceModel>(this,
            "DeleteInvoiceDetailChanges", (sender, arg) =>
            {
                ViewModel.IsRefreshing = true;
            });

            //Initial Value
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
            MessagingCenter.Unsubscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif");
            MessagingCenter.Unsubscribe<BaseViewModel, InvoiceModel>(this, "UpdateInvoiceDetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, InvoiceModel>(this, "DeleteInvoiceDetailChanges");
            return base.OnBackButtonPressed();
        }

        async void OnAddBtnTapped(Object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CreateInvoicePage("", IsFromDetails: false, forDuplicate: false, null));
        }

        public override DataTemplate GetDataTemplate()
        {
            return new DataTemplate(() =>
            {
                // Every row uses the sales-order month cell.
                return new SalesOrderSubmissionMonthCell();
            });
        }

        public override async void ActionOnTapped(Object sender, ItemTappedEventArgs e)
        {
            // The cast assumes every list item is a SalesOrderMonthModel; any other item type
            // throws InvalidCastException.
            var selectedSubmissionMonthModel = (SalesOrderMonthModel)e.Item;
            await Navigation.PushAsync(new InvoiceSubmissionPage(selectedSubmissionMonthModel, ViewModel.GetQueryModel()));
        }
    }
}
