/*
 * Shows credit note submissions as month rows in an infinite-scrolling list built on
 * BaseListViewPage. While the page is visible it listens through MessagingCenter for filter taps
 * from the search view, which open a modal filter page whose choices go back into the view model
 * and the filter badge. It also listens for credit note create, update and delete messages, each
 * of which flags the list as refreshing. Tapping a row opens that month's submissions, and the add
 * button opens the credit note creation page.
 */
using DaltaLio.Controls.Search;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.ListItems.Sales.SalesOrder;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.CreditNote.Create;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.CreditNote.Submission;
using DaltaLio.Views.Common;
using DaltaLio.Views.Filter.SalesOrder;
using DaltaLio.Views.Sales.CreditNote.Create;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.CreditNote.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditNoteSubmissionMonthPage : BaseListViewPage<CreditNoteSubmissionMonthViewModel>
    {
        public CreditNoteSubmissionMonthPage() : base(new CreditNoteSubmissionMonthViewModel())
        {
            InitializeComponent();
            SetupInfiniteListview(CustomInfiniteListRefreshView);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
             
            // The flag stops repeated filter taps from pushing more than one filter page.
            // Resetting it each time the page appears lets the filter open again.
            _filterShown = false;
            MessagingCenter.Subscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif", async (sender) =>
            {
                if (!_filterShown)
                {
                    _filterShown = true;
                    var page = new SalesOrderFilterPage(PageNavigationsEnum.PageModules.CN, ViewModel.SalesPerson, ViewModel.SelectedStatusFilters, ViewModel.SelectedDocFilters);
                    page.FilterSelected += (salesPerson, statuses, docItems) =>
                    {
                        ViewModel.UpdateFilters(salesPerson, statuses, docItems);
                        // The badge is set right after a selection so the new filter count shows
                        // without waiting for the page to appear again.
                        SearchView.filterBadge.Text = ViewModel.FilterNotif;
                    };
                    await Navigation.PushModalAsync(page, false);
                }
            });
            // Creating, updating or deleting a credit note elsewhere flags this list as
            // refreshing.
            MessagingCenter.Subscribe<BaseViewModel, CreditNoteModel>(this, "CreateCNChanges", (sender, arg) =>
            {
                ViewModel.IsRefreshing = true; 
            });
            MessagingCenter.Subscribe<BaseViewModel, CreditNoteModel>(this, "UpdateCNDetailChanges", (sender, arg) =>
            {
                ViewModel.IsRefreshing = true; 
            });
            MessagingCenter.Subscribe<BaseViewModel, CreditNoteModel>(this, "DeleteCNDetailChanges", (sender, arg) =>
            {
                ViewModel.IsRefreshing = true; 
            });
            SearchView.filterBadge.Text = ViewModel.FilterNotif;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Only the filter subscription is dropped here, so change messages sent from pages
            // pushed on top still reach this page. The change subscriptions are dropped in
            // OnBackButtonPressed.
            MessagingCenter.Unsubscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif");
            SearchView.filterBadge.Text = "";
        }

        protected override bool OnBackButtonPressed()
        {
            MessagingCenter.Unsubscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif");
            MessagingCenter.Unsubscribe<BaseViewModel, CreditNoteModel>(this, "CreateCNChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, CreditNoteModel>(this, "UpdateCNDetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, CreditNoteModel>(this, "DeleteCNDetailChanges");
            return base.OnBackButtonPressed();
        }

        public override DataTemplate GetDataTemplate()
        {
            return new DataTemplate(() => { return new SalesOrderSubmissionMonthCell(); });
        }

        public async override void ActionOnTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast expects every item to be a SalesOrderMonthModel, and any other item type
            // throws.
            var item = (SalesOrderMonthModel)e.Item;
            // The current query model is passed along with the tapped month to the next page.
            await Navigation.PushAsync(new CreditNoteSubmissionPage(item, ViewModel.GetQueryModel()));
        }

        async void OnAddBtnTapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CreateCreditNotePage("", false, false, null));
        }
    }
}
