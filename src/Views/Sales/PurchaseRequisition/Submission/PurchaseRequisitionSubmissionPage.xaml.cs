/*
 * Lists purchase requisitions in an open and a closed tab, both bound to one listing view model.
 * The constructor subscribes to create, update and delete messages sent by any BaseViewModel with
 * a PurchaseRequisitionSubmissionModel, and forwards each to the view model. The filter-tap
 * subscription lives only while the page is shown: OnAppearing adds it and OnDisappearing removes
 * it. It opens a modal filter page whose callback pushes the chosen filters into the view model
 * and refreshes the badge.
 */
using System.Collections.ObjectModel;
using DaltaLio.Controls.Search;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.PurchaseRequisition;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.PurchaseRequisition.Submission;
using DaltaLio.Views.Filter;
using DaltaLio.Views.Sales.PurchaseRequisition.Create;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.PurchaseRequisition.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseRequisitionSubmissionPage : ContentPage
    {
        /// <summary>
        /// Serves as BindingContext and is handed to both tab contents, so every tab and message
        /// handler works on the same list state.
        /// </summary>
        readonly PurchaseRequisitionListingViewModel vm;

        public PurchaseRequisitionSubmissionPage()
        {
            InitializeComponent();
            BindingContext = vm = new PurchaseRequisitionListingViewModel();
            content_open.SetBindingFromParent(vm);
            content_closed.SetBindingFromParent(vm);

            MessagingCenter.Subscribe<BaseViewModel, PurchaseRequisitionSubmissionModel>(this, "CreatePRDetailChanges", (sender, arg) =>
            {
                vm.AddItem(arg);
            });

            MessagingCenter.Subscribe<BaseViewModel, PurchaseRequisitionSubmissionModel>(this, "UpdatePRDetailChanges", (sender, arg) =>
            {
                // The second argument is the only thing telling the two messages apart: 0 for
                // update, 1 for delete.
                vm.EditItem(arg, 0);
            });

            MessagingCenter.Subscribe<BaseViewModel, PurchaseRequisitionSubmissionModel>(this, "DeletePRDetailChanges", (sender, arg) =>
            {
                vm.EditItem(arg, 1);
            });

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // filter button tap
            MessagingCenter.Subscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif", async (sender) =>
            {
                // pass applied filters and show only/hide statuses
                var page = new ReusableFilterPage(vm.SelectedStatusFilters, "", true, false, false);

                // The badge text is read back from vm.FilterNotif after OnFilterChange, so it
                // reflects the filters just applied.
                page.UpdateSelectedFilters += (ObservableCollection<FilterModel> selectedFilters) =>
                {
                    // update filter values to vm
                    vm.OnFilterChange(selectedFilters);
                    SearchView.filterBadge.Text = vm.FilterNotif;
                };

                await Navigation.PushModalAsync(page, false);
            });

            // Set on each appearance because OnDisappearing clears the badge.
            SearchView.filterBadge.Text = vm.FilterNotif;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // OnAppearing subscribes again every time the page shows, so removing the subscription
            // here keeps only one handler active.
            MessagingCenter.Unsubscribe<SearchWithCloseView>(this, "SearchFilterTappedNotif");
            SearchView.filterBadge.Text = "";
        }

        protected override bool OnBackButtonPressed()
        {
            // The constructor's three subscriptions are removed only here, when the back button is
            // pressed.
            MessagingCenter.Unsubscribe<BaseViewModel, PurchaseRequisitionSubmissionModel>(this, "CreatePRDetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, PurchaseRequisitionSubmissionModel>(this, "UpdatePRDetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, PurchaseRequisitionSubmissionModel>(this, "DeletePRDetailChanges");

            return base.OnBackButtonPressed();
        }

        async void OnAddBtnTapped(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new CreatePurchaseRequisitionPage("", false, false));
        }

        public void OnTabTapped(object sender, System.EventArgs e)
        {
            // The tapped StackLayout's ClassId picks the tab; a value other than "open" or
            // "closed" greys both labels and hides both contents.
            var selected = ((StackLayout)sender).ClassId;
            vm.SetSelectedTab(selected);

            label_open.TextColor = selected == "open" ? Color.FromHex("#3999D1") : Color.Gray;
            label_closed.TextColor = selected == "closed" ? Color.FromHex("#3999D1") : Color.Gray;
            boxview_open.IsVisible = selected == "open";
            boxview_closed.IsVisible = selected == "closed";
            content_open.IsVisible = selected == "open";
            content_closed.IsVisible = selected == "closed";
        }
    }
}
