/*
 * Shows one month's credit notes in an infinitely scrolling list backed by
 * CreditNoteSubmissionViewModel. The constructor builds the view model from the month and query,
 * wires the list, and registers create, update and delete listeners that stay active until the
 * back button is pressed. OnAppearing subscribes to the search bar's filter tap and to month
 * changes: a filter tap opens a modal filter page whose selection updates the view model and the
 * badge, and a new month or year triggers a reload. Tapping a row opens its details, and the add
 * button opens the creation page.
 */
using System;
using DaltaLio.Controls.List;
using DaltaLio.Controls.Search;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.CreditNote.Create;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Common.Query;
using DaltaLio.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.ViewModels.Sales.CreditNote.Submission;
using DaltaLio.Views.Filter.SalesOrder;
using DaltaLio.ViewModels.Common;
using DaltaLio.ListItems.Sales;
using DaltaLio.Views.Sales.CreditNote.Create;

namespace DaltaLio.Views.Sales.CreditNote.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditNoteSubmissionPage : BaseListViewPage<CreditNoteSubmissionViewModel>
    {
        public CreditNoteSubmissionPage(SalesOrderMonthModel salesOrderMonthModel, QueryModel queryModel)
            : base(new CreditNoteSubmissionViewModel(salesOrderMonthModel, queryModel))
        {
            InitializeComponent();
            SetupInfiniteListview(CustomInfiniteListRefreshView);
            InitializeSubscriber();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The flag is cleared on every appearance so the next filter tap can open the page
            // again, while repeated taps before then cannot push a second filter page.
            _filterShown = false;
            MessagingCenter.Subscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif", async sender =>
            {
                if (!_filterShown)
                {
                    _filterShown = true;
                    SalesOrderFilterPage page = new SalesOrderFilterPage(PageNavigationsEnum.PageModules.CN, ViewModel.SalesPerson, ViewModel.SelectedStatusFilters, ViewModel.SelectedDocFilters);
                    page.FilterSelected += (salesPerson, statuses, docItems) =>
                    {
                        ViewModel.UpdateFilters(salesPerson, statuses, docItems);
                        // The badge is rewritten after UpdateFilters so it shows the notification
                        // text for the new selection.
                        SearchView.filterBadge.Text = ViewModel.FilterNotif;
                    };
                    await Navigation.PushModalAsync(page, false);
                }
            });

            MessagingCenter.Subscribe<ContentPage, SalesOrderMonthModel>(this, "UpdateMonthYearListing",
           async (sender, args) => {
               // Both month and year are compared, so a change to either one reloads the list.
               if (ViewModel.SalesOrderMonthModel.Month != args.Month || ViewModel.SalesOrderMonthModel.Year != args.Year)
               {
                   // A new month model is assigned rather than the old one being changed, and
                   // IsRefreshing is then set to start the reload.
                   ViewModel.SalesOrderMonthModel = new SalesOrderMonthModel { Month = args.Month, Year = args.Year };
                   ViewModel.IsRefreshing = true;
               }
           });

            SearchView.filterBadge.Text = ViewModel.FilterNotif;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif");
            // The badge is cleared when the page is left and filled again in OnAppearing.
            SearchView.filterBadge.Text = "";
        }

        protected override bool OnBackButtonPressed()
        {
            // The listeners registered in InitializeSubscriber are removed only here, so they keep
            // updating the list while detail or create pages sit on top of it.
            MessagingCenter.Unsubscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif");
            MessagingCenter.Unsubscribe<BaseViewModel, CreditNoteModel>(this, "UpdateCNDetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, CreditNoteModel>(this, "DeleteCNDetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, CreditNoteModel>(this, "CreateCNChanges");
            return base.OnBackButtonPressed();
        }

        public void InitializeSubscriber()
        {
            MessagingCenter.Subscribe<BaseViewModel, CreditNoteModel>(this, "CreateCNChanges", (sender, arg) =>
            {
                // Only the month of ItemDate is compared, so a note with no date or from another
                // month is not added to the list.
                if (arg.ItemDate != null && ViewModel.SalesOrderMonthModel.Month == arg.ItemDate?.Month)
                {
                    ViewModel.OnEditItem(arg, 0);
                }
            });
            MessagingCenter.Subscribe<BaseViewModel, CreditNoteModel>(this, "UpdateCNDetailChanges", (sender, arg) =>
            {
                ViewModel.OnEditItem(arg, 0);
            });
            MessagingCenter.Subscribe<BaseViewModel, CreditNoteModel>(this, "DeleteCNDetailChanges", (sender, arg) =>
            {
                // Deletions pass 1 to OnEditItem, while creates and updates pass 0.
                ViewModel.OnEditItem(arg, 1);
            });
        }

        public override DataTemplate GetDataTemplate()
        {
            return new DataTemplate(() =>
            {
                return new SalesSubmissionCell(false);
            });
        }

        public override async void ActionOnTapped(object sender, ItemTappedEventArgs e)
        {
            CreditNoteModel model = (CreditNoteModel)e.Item;
            // The route is built from the note's id, and the tapped model is attached as Tag so
            // the details page receives the list row as well.
            DetailApprovalRouteModel detailApprovalRouteModel = DetailApprovalRouteModel.Default(model.Id);
            detailApprovalRouteModel.Tag = model;
            await Navigation.PushAsync(new CreditNoteDetailsPage(detailApprovalRouteModel));
        }

        private async void OnAddBtnTapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CreateCreditNotePage("", false, false, null));
        }
    }
}
