/*
 * Shows the user's leave submissions in an infinite list and keeps it current through
 * MessagingCenter messages. The constructor builds the view model, wires the list's cell template,
 * its row tap and its empty-view create button, then subscribes once to leave update, delete and
 * submit messages. Each OnAppearing adds date-filter subscriptions, and OnDisappearing removes
 * them. The item-change subscriptions are removed in OnBackButtonPressed. Tapping a row opens an
 * editor for drafts or a details page otherwise, and the filter button opens a modal filter page
 * whose result goes back into the view model and the toolbar badge.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace DaltaLio.Views.HR.Leave.Submission {
    
    
    /// <summary>
    /// LeaveSubmissionPage
    /// </summary>
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class LeaveSubmissionPage : global::Xamarin.Forms.ContentPage {
        
        /// <summary>
        /// Serves as both the page's BindingContext and the list content's binding context, and
        /// every message or filter change is passed to it.
        /// </summary>
        private readonly DaltaLio.ViewModels.HR.Leave.Submission.LeaveSubmissionViewModel vm;

        /// <summary>
        /// Stops quick repeated taps from pushing several pages: it is cleared before the push and
        /// set back only after the awaited push completes.
        /// </summary>
        private bool _canNavigate;
        
        public LeaveSubmissionPage() {
            this._canNavigate = true;
            this.InitializeComponent();
            this.BindingContext = this.vm = new DaltaLio.ViewModels.HR.Leave.Submission.LeaveSubmissionViewModel();
            this.SetupInfiniteListview();
            this.InitializeSubscriber();
        }
        
        private void SetupInfiniteListview() {
            // The list content is bound separately, so it reads the same view model instance as
            // the page.
            CustomInfiniteListRefreshView.Content.BindingContext = vm;
            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() => new DaltaLio.ListItems.HR.Leave.LeaveSubmissionCell());
            CustomInfiniteListRefreshView.CellItemTapped += (sender, args) => Handle_ItemTapped(sender, args);
            CustomInfiniteListRefreshView.EmptyView.CreateButtonClicked += (sender, args) => Apply_Leave_Clicked(sender, args);
        }
        
        /// <summary>
        /// Runs with false from the constructor, which subscribes the item-change messages and
        /// returns, and with true from each OnAppearing, which subscribes only the date filters. In
        /// the OnEditItem calls, update and submit pass 0 and delete passes 1. The update message
        /// is subscribed for both LeaveLiueModel and LeaveModel payloads, since the payload type is
        /// part of the subscription.
        /// </summary>
        public void InitializeSubscriber(bool isFromAppearing = false) {
            if (!isFromAppearing) {
                MessagingCenter.Subscribe<DaltaLio.ViewModels.Common.BaseViewModel, DaltaLio.Models.HR.Leave.LeaveLiueModel>(this, "UpdateLeaveDetailChanges", (sender, arg) => {
                    this.vm.OnEditItem(arg, 0);
                });
                MessagingCenter.Subscribe<DaltaLio.ViewModels.Common.BaseViewModel, DaltaLio.Models.HR.Leave.LeaveModel>(this, "UpdateLeaveDetailChanges", (sender, arg) => {
                    this.vm.OnEditItem(arg, 0);
                });
                MessagingCenter.Subscribe<DaltaLio.ViewModels.Common.BaseViewModel, DaltaLio.Models.HR.Leave.LeaveModel>(this, "DeleteLeaveDetailChanges", (sender, arg) => {
                    this.vm.OnEditItem(arg, 1);
                });
                MessagingCenter.Subscribe<DaltaLio.ViewModels.Common.BaseViewModel, DaltaLio.Models.HR.Leave.LeaveModel>(this, "SubmitLeaveDetailChanges", (sender, arg) => {
                    this.vm.OnEditItem(arg, 0);
                });
                // The return keeps the constructor call from also subscribing the date filters,
                // which belong to the visible-page lifetime.
                return;
            }
            MessagingCenter.Subscribe<DaltaLio.ViewModels.Filter.DateRangeFilterViewModel, System.DateTime>(this, "FromDateFilterChanged", (sender, arg) => {
                // A from-date change passes only that bound, with null for the to-date and an
                // empty status filter collection; the to-date handler below mirrors this.
                this.vm.OnFilterChange(arg, null, new ObservableCollection<DaltaLio.Models.Filter.FilterModel>());
            });
            MessagingCenter.Subscribe<DaltaLio.ViewModels.Filter.DateRangeFilterViewModel, System.DateTime>(this, "ToDateFilterChanged", (sender, arg) => {
                this.vm.OnFilterChange(null, arg, new ObservableCollection<DaltaLio.Models.Filter.FilterModel>());
            });
        }
        
        protected override void OnAppearing() {
            base.OnAppearing();
            this.InitializeSubscriber(isFromAppearing: true);
            // The badge shows the view model's current filter count and is posted to the main
            // thread.
            Device.BeginInvokeOnMainThread(() => { DaltaLio.Helpers.ToolbarBadgeHelper.AddBadgeInToolbar(this, vm.FilterNotif); });
        }
        
        protected override void OnDisappearing() {
            base.OnDisappearing();
            // These calls match the two date-filter subscriptions made in OnAppearing.
            MessagingCenter.Unsubscribe<DaltaLio.ViewModels.Filter.DateRangeFilterViewModel, System.DateTime>(this, "FromDateFilterChanged");
            MessagingCenter.Unsubscribe<DaltaLio.ViewModels.Filter.DateRangeFilterViewModel, System.DateTime>(this, "ToDateFilterChanged");
            // Resets the toolbar badge to "0" while the page is hidden.
            DaltaLio.Helpers.ToolbarBadgeHelper.AddBadgeInToolbar(this, "0");
        }
        
        protected override bool OnBackButtonPressed() {
            MessagingCenter.Unsubscribe<DaltaLio.ViewModels.Common.BaseViewModel, DaltaLio.Models.HR.Leave.LeaveLiueModel>(this, "UpdateLeaveDetailChanges");
            MessagingCenter.Unsubscribe<DaltaLio.ViewModels.Common.BaseViewModel, DaltaLio.Models.HR.Leave.LeaveModel>(this, "UpdateLeaveDetailChanges");
            MessagingCenter.Unsubscribe<DaltaLio.ViewModels.Common.BaseViewModel, DaltaLio.Models.HR.Leave.LeaveModel>(this, "DeleteLeaveDetailChanges");
            MessagingCenter.Unsubscribe<DaltaLio.ViewModels.Common.BaseViewModel, DaltaLio.Models.HR.Leave.LeaveModel>(this, "SubmitLeaveDetailChanges");
            return base.OnBackButtonPressed();
        }
        
        private async void Handle_ItemTapped(object sender, ItemTappedEventArgs e) {
            // A tap with no item does nothing and leaves the selection untouched.
            if (e.Item == null) {
                return;
            }
            // The cast assumes every list item is a LeaveModel; any other item type throws
            // InvalidCastException.
            DaltaLio.Models.HR.Leave.LeaveModel leaveItem = (DaltaLio.Models.HR.Leave.LeaveModel)e.Item;
            if (this._canNavigate) {
                this._canNavigate = false;
                // Four routes. A lieu-type draft opens ApplyLeaveLieuPage with its id for editing,
                // and a lieu-type item in any other status opens LeaveLieuDetailsPage. Non-lieu
                // items split the same way between ApplyLeavePage and LeaveDetailsPage.
                if (leaveItem.IsLeaveLieuType) {
                    if (leaveItem.StatusCode == DaltaLio.Helpers.Enums.StatusEnum.ApprovalStatusEnum.DRAFT) {
                        await this.Navigation.PushAsync(new DaltaLio.Views.HR.Leave.Create.ApplyLeaveLieuPage(leaveItem.Id));
                    }
                    else {
                        await this.Navigation.PushAsync(new DaltaLio.Views.HR.Leave.Submission.LeaveLieuDetailsPage(DaltaLio.Models.Common.DetailApprovalRouteModel.Default(leaveItem.Id)));
                    }
                }
                else {
                    if (leaveItem.StatusCode == DaltaLio.Helpers.Enums.StatusEnum.ApprovalStatusEnum.DRAFT) {
                        await this.Navigation.PushAsync(new DaltaLio.Views.HR.Leave.Create.ApplyLeavePage(leaveItem.Id));
                    }
                    else {
                        await this.Navigation.PushAsync(new DaltaLio.Views.HR.Leave.Submission.LeaveDetailsPage(DaltaLio.Models.Common.DetailApprovalRouteModel.Default(leaveItem.Id)));
                    }
                }
                this._canNavigate = true;
            }
            ((ListView)sender).SelectedItem = null;
        }
        
        protected async void OnFilterBtnTapped(object sender, EventArgs e) {
            // A null sender throws before any filter page is built.
            if (sender == null) {
                throw new System.ArgumentNullException("sender");
            }
            // The view model's current status filters are passed in, so the modal opens with them
            // already selected.
            DaltaLio.Views.Filter.ReusableFilterPage reusableFilter = new DaltaLio.Views.Filter.ReusableFilterPage(this.vm.SelectedStatusFilters, "", true, false, false);
            // The new selection is applied with null date bounds, and then the badge is refreshed
            // from the updated FilterNotif.
            reusableFilter.UpdateSelectedFilters += (ObservableCollection<DaltaLio.Models.Filter.FilterModel> selectedFilters) => {
                this.vm.OnFilterChange(null, null, selectedFilters);
                DaltaLio.Helpers.ToolbarBadgeHelper.AddBadgeInToolbar(this, vm.FilterNotif);
            };
            // The modal is pushed without animation.
            await this.Navigation.PushModalAsync(reusableFilter, animated: false);
        }
        
        private async void Apply_Leave_Clicked(object sender, EventArgs e) {
            // A null id starts a blank leave application.
            await this.Navigation.PushAsync(new DaltaLio.Views.HR.Leave.Create.ApplyLeavePage(null));
        }
    }
}
