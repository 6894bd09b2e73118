/*
 * Shows a refreshable, infinitely scrolling list whose tapped rows are SalesOrderMonthModel items,
 * and opens a per-item QuotationSubmissionPage with the view model's current query. While the page
 * is shown, a filter tap from the search view opens a filter modal. The modal's selection is
 * written into the view model, and the filter badge is updated. Create, update and delete
 * quotation messages set IsRefreshing on the view model.
 */
#nullable enable

using DaltaLio.Controls.Search;
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.Views.Common;
using DaltaLio.Views.Filter.SalesOrder;
using System;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.Quotation.Submission;
using DaltaLio.Views.Sales.Quotation.Create;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.Quotation.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuotationSubmissionMonthPage : BaseListViewPage<QuotationSubmissionMonthViewModel>
    {
        public QuotationSubmissionMonthPage() : base(new QuotationSubmissionMonthViewModel())
        {
            InitializeComponent();
            // The named refresh view exists only after InitializeComponent, so it must be passed
            // to the base infinite-list setup after that call.
            SetupInfiniteListview(CustomInfiniteListRefreshView);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Removed again in OnDisappearing, so filter taps only open the modal while this page
            // is visible.
            MessagingCenter.Subscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif", async (sender) =>
            {
                var filterPage = new SalesOrderFilterPage(PageNavigationsEnum.PageModules.QUO, ViewModel.SalesPerson,
                    ViewModel.SelectedStatusFilters, ViewModel.SelectedDocFilters);
                filterPage.FilterSelected += (salesPerson, statuses, docItems) =>
                {
                    // Filters are applied first so FilterNotif, read on the next line, reflects
                    // the new selection.
                    ViewModel.UpdateFilters(salesPerson, statuses, docItems);
                    SearchView.filterBadge.Text = ViewModel.FilterNotif;
                };
                await Navigation.PushModalAsync(filterPage, false);
            });
            
            MessagingCenter.Subscribe<BaseViewModel, QuotationModel>(
                this, "CreateQuoChanges", (sender, arg) =>
                {
                    // The QuotationModel payload is ignored, and any change just triggers a
                    // refresh of the list.
                    ViewModel.IsRefreshing = true;
                });
            MessagingCenter.Subscribe<BaseViewModel, QuotationModel>(
                this, "UpdateQuoDetailChanges", (sender, arg) =>
                {
                    ViewModel.IsRefreshing = true;
                });
            MessagingCenter.Subscribe<BaseViewModel, QuotationModel>(
                this, "DeleteQuoDetailChanges", (sender, arg) =>
                {
                    ViewModel.IsRefreshing = true;
                });
            // OnDisappearing clears the badge, so it is restored from the view model on every
            // appearance.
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
            // Before the default back handling, the update and delete subscriptions are dropped
            // along with the filter subscription.
            MessagingCenter.Unsubscribe<BaseViewModel, QuotationModel>(
                this, "UpdateQuoDetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, QuotationModel>(
                this, "DeleteQuoDetailChanges");
            return base.OnBackButtonPressed();
        }

        private async void OnAddBtnTapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CreateQuotationPage("", false, false, null, null));
        }
        
        public override DataTemplate GetDataTemplate()
        {
            return new DataTemplate(() =>
            {
                // The template factory creates a new cell instance for each row.
                return new DaltaLio.ListItems.Sales.SalesOrder.SalesOrderSubmissionMonthCell();
            });
        }
        
        public override async void ActionOnTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast throws InvalidCastException if the list holds any other item type.
            var listItem = (SalesOrderMonthModel) e.Item;
            await Navigation.PushAsync(new QuotationSubmissionPage(listItem, ViewModel.GetQueryModel()));
        }
    }
}
