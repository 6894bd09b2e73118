/*
 * Lists credit notes awaiting approval, starting from an optional filter date handed to the view
 * model. Tapping an item opens its detail page, and an "UpdateCNApprovalDetailChanges" message
 * removes the item whose key it carries. Date-range filter messages are subscribed on appearing
 * and unsubscribed on disappearing, while the item-removal subscription lasts from construction
 * until the back button is pressed.
 */
using DaltaLio.Helpers;
using DaltaLio.ListItems.Sales.CreditNote;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.CreditNote;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Filter;
using DaltaLio.ViewModels.Sales.CreditNote.Approval;
using DaltaLio.Views.Common;
using DaltaLio.Views.Sales.CreditNote.Submission;
using System;
using Xamarin.Forms;

namespace DaltaLio.Views.Sales.CreditNote.Approval
{
    public partial class CreditNoteApprovalPage : BaseListViewPage<CreditNoteApprovalViewModel>
    {
        public CreditNoteApprovalPage(DateTime? startFilterDate) : base(new CreditNoteApprovalViewModel(startFilterDate))
        {
            InitializeComponent();
            SetupInfiniteListview(CustomInfiniteListRefreshView);
            // Each submit result goes to the base SubmitResult with a callback that shows the
            // result's message in a Success alert.
            ViewModel.SubmitActions += result => SubmitResult(result, async a => await DisplayAlert("Success", a.Message, "OK"));
            InitializeSubscriber();
        }

        #region Overriden Methods

        protected override void OnAppearing()
        {
            base.OnAppearing();

            InitializeSubscriber(true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<DateRangeFilterViewModel, DateTime>(this, "FromDateFilterChanged");
            MessagingCenter.Unsubscribe<DateRangeFilterViewModel, DateTime>(this, "ToDateFilterChanged");
        }

        /// <summary>
        /// True registers the two filter-date handlers; false, used by the constructor, registers
        /// the item-removal handler.
        /// </summary>
        public void InitializeSubscriber(bool isFromAppearing = false)
        {
            if (isFromAppearing)
            {
                // Each filter message changes one bound only, passing null for the other.
                MessagingCenter.Subscribe<DateRangeFilterViewModel, DateTime>(this, "FromDateFilterChanged", (sender, arg) => {
                    ViewModel.OnFilterChange(arg, null);
                });
                MessagingCenter.Subscribe<DateRangeFilterViewModel, DateTime>(this, "ToDateFilterChanged", (sender, arg) => {
                    ViewModel.OnFilterChange(null, arg);
                });
            }
            else
            {
                MessagingCenter.Subscribe<BaseViewModel, string>(this, "UpdateCNApprovalDetailChanges", (sender, arg) => {
                    ViewModel.DeleteItem(arg);
                });
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Removal is unsubscribed only here, not in OnDisappearing, so it keeps working while
            // a detail page is on top.
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "UpdateCNApprovalDetailChanges");

            return base.OnBackButtonPressed();
        }

        public override DataTemplate GetDataTemplate()
        {
            return new DataTemplate(() => { return new CreditNoteApprovalCell(ViewModel); });
        }

        public override async void ActionOnTapped(object sender, ItemTappedEventArgs e)
        {
            // Items in this list must be CreditNoteApprovalModel or the cast throws.
            CreditNoteApprovalModel data = (CreditNoteApprovalModel)e.Item;
            // The route carries both the order details id and the approval id, and Tag passes the
            // order details object itself to the detail page.
            DetailApprovalRouteModel model = DetailApprovalRouteModel.FromApproval(data.OrderDetails.Id, data.Id);
            model.Tag = data.OrderDetails;
            await Navigation.PushAsync(new CreditNoteDetailsPage(model));

            // Clearing the selection after navigation lets the same row be tapped again.
            var listView = (ListView)sender;
            listView.SelectedItem = null;
        }

        #endregion
    }
}
