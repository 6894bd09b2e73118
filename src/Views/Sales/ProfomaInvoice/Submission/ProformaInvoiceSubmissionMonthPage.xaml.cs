/*
 * Shows proforma invoice submissions grouped by month in an infinite-scroll list, and lets the
 * user filter the list, create a proforma invoice or open one month's submissions. Each time the
 * page appears, it subscribes to a filter-tap message and to change messages from view models. A
 * filter tap opens a filter modal, whose result goes to the view model and is shown on the filter
 * badge. The change messages mark the list as refreshing. Leaving the page drops the filter
 * subscription and clears the badge, and the back button drops more subscriptions.
 */
using System;
using DaltaLio.Controls.Search;
using DaltaLio.Helpers.Enums;
using DaltaLio.ListItems.Sales.SalesOrder;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.ProfomaInvoice.Submission;
using DaltaLio.Views.Common;
using DaltaLio.Views.Filter.SalesOrder;
using DaltaLio.Views.Sales.ProfomaInvoice.Create;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.ProfomaInvoice.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProformaInvoiceSubmissionMonthPage : BaseListViewPage<ProfomaInvoiceSubmissionMonthViewModel>
    {
        public ProformaInvoiceSubmissionMonthPage() : base(new ProfomaInvoiceSubmissionMonthViewModel())
        {
            InitializeComponent();
            // The list view declared in XAML exists only after InitializeComponent, so it can be
            // handed to the base class only after that call.
            SetupInfiniteListview(CustomInfiniteListRefreshView);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This flag is reset on every appearance so the filter can be opened again after
            // returning, and it stops repeated taps from stacking several filter modals.
            _filterShown = false;

            MessagingCenter.Subscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif", async (sender) =>
            {
                if (!_filterShown)
                {
                    _filterShown = true;
                    var popup = new SalesOrderFilterPage(PageNavigationsEnum.PageModules.SI, ViewModel.SalesPerson, ViewModel.SelectedStatusFilters, ViewModel.SelectedDocFilters);
                    // When the user confirms the filter, the view model stores the chosen
                    // salesperson, statuses and document items, and the badge then shows the new
                    // FilterNotif text.
                    popup.FilterSelected += (salesPerson, statuses, docItems) =>
                    {
                        ViewModel.UpdateFilters(salesPerson, statuses, docItems);
                        SearchView.filterBadge.Text = ViewModel.FilterNotif;
                    };
                    await Navigation.PushModalAsync(popup, false);
                }
            });

            MessagingCenter.Subscribe<BaseViewModel, ProformaInvoiceModel>(this, "CreateProformaInvoiceChanges", (sender, arg) =>
            {
                // This marks the list as refreshing after a proforma invoice is created elsewhere,
                // and the two handlers below do the same for invoice updates and proforma
                // deletions.
                ViewModel.IsRefreshing = true;
            });

            MessagingCenter.Subscribe<BaseViewModel, InvoiceModel>(this, "UpdateInvoiceDetailChanges", (sender, arg) =>
            {
                ViewModel.IsRefreshing = true;
            });

            MessagingCenter.Subscribe<BaseViewModel, ProformaInvoiceModel>(this, "DeleteProformaInvoiceDetailChanges", (sender, arg) =>
            {
                ViewModel.IsRefreshing = true;
            });

            SearchView.filterBadge.Text = ViewModel.FilterNotif;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif");
            // The badge is cleared here and filled again from FilterNotif in OnAppearing.
            SearchView.filterBadge.Text = string.Empty;
        }

        protected override bool OnBackButtonPressed()
        {
            // Apart from the filter tap, these subscriptions end only on the back button, not on
            // OnDisappearing, so they stay active while pages pushed from here are open.
            MessagingCenter.Unsubscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif");
            MessagingCenter.Unsubscribe<BaseViewModel, InvoiceModel>(this, "UpdateInvoiceDetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, ProformaInvoiceModel>(this, "DeleteProformaInvoiceDetailChanges");
            return base.OnBackButtonPressed();
        }

        async void OnAddBtnTapped(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new CreateProformaInvoicePage("", false, false, null));
        }

        #region TemplateSelector
        public override DataTemplate GetDataTemplate()
        {
            // Every row uses the same cell type, whatever its item.
            return new DataTemplate(() => new SalesOrderSubmissionMonthCell());
        }
        #endregion

        public override async void ActionOnTapped(object sender, ItemTappedEventArgs e)
        {
            // Each row's item is cast to SalesOrderMonthModel and passed to the detail page
            // together with the view model's current query model.
            var item = (SalesOrderMonthModel)e.Item;
            await Navigation.PushAsync(new ProformaInvoiceSubmissionPage(item, ViewModel.GetQueryModel()));
        }
    }
}
