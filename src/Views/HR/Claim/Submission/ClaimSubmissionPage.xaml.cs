/*
 * Shows the user's claim submissions in an infinite, refreshable list bound to a
 * ClaimSubmissionViewModel and keeps that list in step with claim changes reported through
 * MessagingCenter. The constructor builds the view model, sets up the list's cell template, tap
 * handler and empty-view create button, then registers the claim create, update and delete
 * subscriptions. Date filter subscriptions are added on every appearing and removed on
 * disappearing, together with setting and resetting the toolbar filter badge. Tapping a draft
 * claim opens it for editing, while any other claim opens its details page.
 */
using System;
using System.Collections.ObjectModel;
using DaltaLio.Controls.Filter;
using DaltaLio.Controls.List;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.ListItems.HR.Claim;
using DaltaLio.Models.HR.Claim;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Filter;
using DaltaLio.ViewModels.HR.Claim.Create;
using DaltaLio.ViewModels.HR.Claim.Submission;
using DaltaLio.Views.Filter;
using DaltaLio.Views.HR.Claim.Create;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Claim.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimSubmissionPage : ContentPage
    {
        /// <summary>
        /// Cleared while a tapped claim's page is being pushed, so further taps during that await
        /// open no second page.
        /// </summary>
        bool _canNavigate;

        ClaimSubmissionViewModel vm;

        public ClaimSubmissionPage()
        {
            _canNavigate = true;
            InitializeComponent();
            // The view model is assigned here because both setup calls below dereference vm.
            BindingContext = vm = new ClaimSubmissionViewModel();

            //setup claims item cell view in infinite listview
            SetupInfiniteListview();

            //setup messagecenter subscriber
            InitializeSubscriber();
        }

        private void SetupInfiniteListview()
        {
            CustomInfiniteListRefreshView.Content.BindingContext = vm;

            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() =>
            {
                return new ClaimSubmissionCell();
            });

            CustomInfiniteListRefreshView.CellItemTapped += (sender, args) => Handle_ItemTapped(sender, args);

            CustomInfiniteListRefreshView.EmptyView.CreateButtonClicked += (sender, args) => Apply_Claim_Clicked(sender, args);
        }

        /// <summary>
        /// The constructor calls this with false to register the claim change subscriptions.
        /// OnAppearing calls it with true to register only the date filter subscriptions, which
        /// OnDisappearing then unsubscribes.
        /// </summary>
        public void InitializeSubscriber(bool isFromAppearing = false)
        {
            if (!isFromAppearing)
            {
                MessagingCenter.Subscribe<BaseViewModel, System.Collections.Generic.List<ClaimModel>>(this, "CreateClaimChanges", (sender, arg) =>
                {
                    // New claims are appended to the existing list, and clearing IsEmpty hides the
                    // empty view once at least one claim has arrived.
                    var claims = new ObservableCollection<ClaimModel>(arg);
                    vm.Claims.AddRange(claims);

                    vm.IsEmpty = false;
                });

                MessagingCenter.Subscribe<BaseViewModel, System.Collections.Generic.List<ClaimModel>>(this, "CreateMultipleClaimChanges", (sender, arg) =>
                {
                    // For a multiple-claim create, the payload is ignored and only IsRefreshing is
                    // raised, rather than merging the new claims into the list.
                    vm.IsRefreshing = true;
                });

                MessagingCenter.Subscribe<ApplyClaimViewModel, ClaimModel>(this, "UpdateClaimDetailChanges", (sender, updatedClaimModel) =>
                {
                    vm.UpdateClaimItem(updatedClaimModel, false);
                });

                MessagingCenter.Subscribe<ApplyClaimViewModel, string>(this, "DeleteClaimDetailChanges", (sender, responseMessage) =>
                {
                    // A delete passes a null model with the delete flag set, and the response
                    // message is not used.
                    vm.UpdateClaimItem(null, true);
                });
            }
            else
            {
                MessagingCenter.Subscribe<DateRangeFilterViewModel, DateTime>(this, "FromDateFilterChanged", (sender, arg) =>
                {
                    // A start date change sends only the start date, with a null end date and an
                    // empty status collection.
                    vm.OnFilterChange(startDate: arg, endDate: null, statusArr: new ObservableCollection<Models.Filter.FilterModel>());
                });

                MessagingCenter.Subscribe<DateRangeFilterViewModel, DateTime>(this, "ToDateFilterChanged", (sender, arg) =>
                {
                    vm.OnFilterChange(startDate: null, endDate: arg, statusArr: new ObservableCollection<Models.Filter.FilterModel>());
                });
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Because these subscriptions are removed in OnDisappearing, date filter messages are
            // handled only while this page is showing.
            InitializeSubscriber(isFromAppearing: true);

            //update toolbar badge count
            Device.BeginInvokeOnMainThread(() =>
            {
                ToolbarBadgeHelper.AddBadgeInToolbar(this, vm.FilterNotif);
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<DateRangeFilterViewModel, DateTime>(this, "FromDateFilterChanged");
            MessagingCenter.Unsubscribe<DateRangeFilterViewModel, DateTime>(this, "ToDateFilterChanged");

            // Leaving the page resets the badge to "0"; OnAppearing restores it from FilterNotif.
            ToolbarBadgeHelper.AddBadgeInToolbar(this, "0");
        }

        private async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            var claim = (ClaimModel)e.Item;

            if (_canNavigate)
            {
                _canNavigate = false;

                // Only claims whose status matches the DRAFT approval code open the editable
                // ApplyClaimPage, with the list index and model kept on the view model.
                if (claim != null && claim.ApprovalStatus == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT))
                {
                    //keep the tapped draft claim for editing
                    vm.EditingClaimModelIndex = e.ItemIndex;
                    vm.EditingClaimModel = claim;

                    await Navigation.PushAsync(new ApplyClaimPage(isMultipleClaim: false, claimApplicationId: claim.Id, claimType: claim.ClaimType, batchId: claim.EmployeeClaimBatchControlId));
                }

                else
                {
                    await Navigation.PushAsync(new ClaimDetailsPage(claim.Id));
                }

                // The flag is restored only after the pushed page's PushAsync call has completed.
                _canNavigate = true;
            }

            ((ListView)sender).SelectedItem = null;
        }

        protected async void OnFilterBtnTapped(object sender, EventArgs e)
        {
            if (sender == null)
            {
                // A null sender is rejected before any filter page is built.
                throw new ArgumentNullException(nameof(sender));
            }

            // The filter page starts from the view model's current status selections.
            var claimFilterPage = new ReusableFilterPage(vm.SelectedStatusFilters, "", true, false, false);

            claimFilterPage.UpdateSelectedFilters += selectedFilters =>
            {
                // Choosing filters resets both dates to null, then updates the badge from the view
                // model's new FilterNotif.
                vm.OnFilterChange(startDate: null, endDate: null, statusArr: selectedFilters);

                ToolbarBadgeHelper.AddBadgeInToolbar(this, vm.FilterNotif);
            };

            // The filter page is shown modally, without animation.
            await Navigation.PushModalAsync(claimFilterPage, false);
        }

        private async void Apply_Claim_Clicked(object sender, EventArgs e)
        {
            // This handler runs from the empty view's create button and opens the claim count page
            // flagged as coming from submission.
            await Navigation.PushAsync(new ApplyClaimCountPage(IsFromSubmission: true));
        }
    }
}
