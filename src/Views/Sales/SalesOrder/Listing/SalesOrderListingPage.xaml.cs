/*
 * Shows a sales order list split into week and month tabs that share a single view model. The page
 * gives the view model to both tab content views, so they display data from the same source. While
 * the page is visible, a filter tap from the search control opens a filter page, and the filters
 * chosen there update the view model and the filter badge. Create, update and delete messages
 * about sales orders make the view model reload its items. Tapping a tab switches the highlighted
 * label, the underline and the visible content.
 */
using DaltaLio.Controls.Search;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.SalesOrder.Submission;
using DaltaLio.Views.Filter.SalesOrder;
using DaltaLio.Views.Sales.SalesOrder.Create;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.SalesOrder.Listing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderListingPage : ContentPage
    {
        readonly SalesOrderViewModel ViewModel;
        /// <summary>
        /// Starts true, so the week tab counts as selected until a tab is tapped.
        /// </summary>
        bool _isWeekTab = true;

        public SalesOrderListingPage()
        {
            InitializeComponent();
            // The same instance serves as this page's binding context and is handed to both tab
            // views.
            BindingContext = ViewModel = new SalesOrderViewModel();
            content_week.SetBindingFromParent(ViewModel);
            content_month.SetBindingFromParent(ViewModel);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            MessagingCenter.Subscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif", async (sender) =>
            {
                // The filter page is built fresh on each tap and seeded with the view model's
                // current selections, so it opens showing the filters already in effect.
                var filterPage = new SalesOrderFilterPage(PageNavigationsEnum.PageModules.SO, ViewModel.SalesPerson, ViewModel.SelectedStatusFilters, ViewModel.SelectedDocFilters);
                filterPage.FilterSelected += (FilterModel salesPerson, ObservableCollection<FilterModel> statuses, ObservableCollection<FilterModel> docItems) =>
                {
                    ViewModel.UpdateFilters(salesPerson, statuses, docItems);
                    SearchView.filterBadge.Text = ViewModel.FilterNotif;
                };
                // The filter page is pushed modally, without animation.
                await Navigation.PushModalAsync(filterPage, false);
            });

            // Removing the handlers before adding them again means repeated appearances leave one
            // handler for each message.
            MessagingCenter.Unsubscribe<BaseViewModel, SalesOrderModel>(this, "CreateSOChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, SalesOrderModel>(this, "UpdateSODetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, SalesOrderModel>(this, "DeleteSODetailChanges");
            // OnDisappearing does not remove these handlers, so the list can still reload while a
            // pushed create or detail page is on top.
            MessagingCenter.Subscribe<BaseViewModel, SalesOrderModel>(this, "CreateSOChanges", (sender, arg) =>
            {
                ViewModel.OnLoadItems();
            });

            MessagingCenter.Subscribe<BaseViewModel, SalesOrderModel>(this, "UpdateSODetailChanges", (sender, arg) =>
            {
                ViewModel.OnLoadItems();
            });

            MessagingCenter.Subscribe<BaseViewModel, SalesOrderModel>(this, "DeleteSODetailChanges", (sender, arg) =>
            {
                ViewModel.OnLoadItems();
            });

            SearchView.filterBadge.Text = ViewModel.FilterNotif;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif");
            // The badge is cleared while the page is hidden and set again from the view model in
            // OnAppearing.
            SearchView.filterBadge.Text = "";
        }

        protected override bool OnBackButtonPressed()
        {
            MessagingCenter.Unsubscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif");
            MessagingCenter.Unsubscribe<BaseViewModel, SalesOrderModel>(this, "UpdateSODetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, SalesOrderModel>(this, "DeleteSODetailChanges");
            return base.OnBackButtonPressed();
        }

        async void OnAddBtnTapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CreateSalesOrderPage());
        }

        public void OnTabTapped(object sender, EventArgs e)
        {
            // The tab is identified by the ClassId of the tapped StackLayout.
            var tabName = ((StackLayout)sender).ClassId;

            // Only "week" selects the week tab, and any other id selects the month tab. For
            // example, "month" sets this to false, so the month label is highlighted and its
            // underline and content are shown.
            _isWeekTab = tabName == "week";

            ViewModel.SetSelectedTab(tabName);

            SearchView.filterBadge.Text = ViewModel.FilterNotif;

            label_week.TextColor = _isWeekTab ? Color.FromHex("#3999D1") : Color.Gray;
            label_month.TextColor = !_isWeekTab ? Color.FromHex("#3999D1") : Color.Gray;

            boxview_week.IsVisible = _isWeekTab;
            boxview_month.IsVisible = !_isWeekTab;

            content_week.IsVisible = _isWeekTab;
            content_month.IsVisible = !_isWeekTab;
        }
    }
}
