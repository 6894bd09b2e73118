/*
 * Shows a scrolling list of delivery order submission months, lets the user filter it, and opens a
 * month's submissions or a page for a new delivery order. The view model holds the filter state
 * and the query, and the page passes them on to the filter modal and the detail page. While the
 * page is shown, it listens through MessagingCenter for a filter tap and for create, update and
 * delete notices about delivery orders. Each of those notices sets IsRefreshing so the list
 * reloads.
 */
using System;
using System.Collections.ObjectModel;
using DaltaLio.Controls.List;
using DaltaLio.Controls.Search;
using DaltaLio.Helpers.Enums;
using DaltaLio.ListItems.Sales.SalesOrder;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.DeliveryOrder;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.DeliveryOrder.Submission;
using DaltaLio.Views.Common;
using DaltaLio.Views.Filter.SalesOrder;
using DaltaLio.Views.Sales.DeliveryOrder.Create;
using Xamarin.Forms;

namespace DaltaLio.Views.Sales.DeliveryOrder.Submission
{
    public partial class DeliveryOrderSubmissionMonthPage : BaseListViewPage<DeliveryOrderSubmissionMonthViewModel>
    {
        public DeliveryOrderSubmissionMonthPage() : base(new DeliveryOrderSubmissionMonthViewModel())
        {
            InitializeComponent();
            // This call comes after InitializeComponent so that the refresh view declared in XAML
            // exists when the base list page hooks it up.
            SetupInfiniteListview(CustomInfiniteListRefreshView);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This subscription is added on every appearance and removed in OnDisappearing, so the
            // filter modal opens only while this page is visible.
            MessagingCenter.Subscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif", async (sender) => {
                var filterPage = new SalesOrderFilterPage(PageNavigationsEnum.PageModules.DO, ViewModel.SalesPerson, ViewModel.SelectedStatusFilters, ViewModel.SelectedDocFilters);
                // The chosen sales person, statuses and document filters go back into the view
                // model, and the badge is redrawn from its FilterNotif.
                filterPage.FilterSelected += delegate (FilterModel salesPerson, ObservableCollection<FilterModel> statuses, ObservableCollection<FilterModel> docItems)
                {
                    ViewModel.UpdateFilters(salesPerson, statuses, docItems);
                    SearchView.filterBadge.Text = ViewModel.FilterNotif;
                };
                await Navigation.PushModalAsync(filterPage, false);
            });
          
            MessagingCenter.Subscribe<BaseViewModel, DeliveryOrderModel>(this, "CreateDOChanges", (sender, arg) =>
            {
                ViewModel.IsRefreshing = true;
            });

            MessagingCenter.Subscribe<BaseViewModel, DeliveryOrderModel>(this, "UpdateDODetailChanges", (sender, arg) =>
            {
                ViewModel.IsRefreshing = true;
            });

            MessagingCenter.Subscribe<BaseViewModel, DeliveryOrderModel>(this, "DeleteDODetailChanges", (sender, arg) =>
            {
                ViewModel.IsRefreshing = true;
            });

            SearchView.filterBadge.Text = ViewModel.FilterNotif;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Only the filter subscription is dropped here. The delivery order subscriptions stay,
            // so changes made on pages pushed above this one still mark the list for refresh when
            // the user returns.
            MessagingCenter.Unsubscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif");
            SearchView.filterBadge.Text = "";
        }

        protected override bool OnBackButtonPressed()
        {
            MessagingCenter.Unsubscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif");
            MessagingCenter.Unsubscribe<BaseViewModel, DeliveryOrderModel>(this, "UpdateDODetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, DeliveryOrderModel>(this, "DeleteDODetailChanges");

            return base.OnBackButtonPressed();
        }

        async void OnAddBtnTapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CreateDeliveryOrderPage("", false, false, null));
        }

        public override DataTemplate GetDataTemplate() => new DataTemplate(() => new SalesOrderSubmissionMonthCell());

        public override async void ActionOnTapped(object sender, ItemTappedEventArgs e)
        {
            // Items are cast to SalesOrderMonthModel, so an item of any other type throws
            // InvalidCastException.
            var selected = (SalesOrderMonthModel)e.Item;
            // The month is passed along with the view model's current query model.
            await Navigation.PushAsync(new DeliveryOrderSubmissionPage(selected, ViewModel.GetQueryModel()));
        }
    }
}
