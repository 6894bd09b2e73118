/*
 * A Xamarin.Forms page that shows attendance approval items from an AttendanceApprovalViewModel,
 * opens a detail page for a tapped item, and passes filter changes to the view model. The
 * constructor builds the view model from an optional start date, hooks its SubmitActions callback,
 * sets up the infinite list cells and subscribes to item-change messages. Date-range filter
 * messages are subscribed in OnAppearing and removed in OnDisappearing, while the item-change
 * subscription lasts until the back button is pressed. Submit results drive a loading modal: a
 * loading status pushes it, and the next non-loading status pops it before an alert is shown.
 */
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.HR.Attendance.Approval;
using DaltaLio.Views.HR.Attendance.Submission;
using System;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Attendance.Approval
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendanceApprovalListPage : ContentPage
    {
        private readonly AttendanceApprovalViewModel vm;
        /// <summary>
        /// Blocks repeated taps: cleared while a detail page is being pushed and set again once the
        /// push completes.
        /// </summary>
        private bool _canNavigate;
        /// <summary>
        /// True only while a LoadingIndicatorPage pushed by SubmitResult is expected on the modal
        /// stack; OnDismissLoadingAsync clears it.
        /// </summary>
        private bool isForDismissLoading;
       
        public AttendanceApprovalListPage(DateTime? startFilterDate)
        {
            _canNavigate = true;
            InitializeComponent();
            // The same view model instance becomes the page's binding context and is shared with
            // the list content and every cell.
            BindingContext = vm = new AttendanceApprovalViewModel(startFilterDate);
            vm.SubmitActions += result => SubmitResult(result);
            SetupInfiniteListview();
            InitializeSubscriber();
        }
        #region EventViewers
        private void SetupInfiniteListview()
        {
            CustomInfiniteListRefreshView.Content.BindingContext = vm;
            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() =>
            {
                // Each cell gets the page's view model rather than building its own.
                return new ListItems.Attendance.AttendanceApprovalCell(vm);
            });
            CustomInfiniteListRefreshView.CellItemTapped += (sender, args) =>
            {
                Handle_ItemTapped(sender, args);
                return;
            };
        }
        #endregion
        #region Methods
        /// <summary>
        /// The flag picks which subscriptions to add: true adds the two date-filter messages (from
        /// OnAppearing), false adds the item-change message (once, from the constructor). Each date
        /// message sets one bound and passes null for the other.
        /// </summary>
        private void InitializeSubscriber(bool isFromAppearing = false)
        {
            if (isFromAppearing)
            {
                MessagingCenter.Subscribe<ViewModels.Filter.DateRangeFilterViewModel, DateTime>(this, "FromDateFilterChanged", (sender, arg) =>
                {
                    vm.OnFilterChange(startDate: arg, endDate: null);
                    return;
                });
                MessagingCenter.Subscribe<ViewModels.Filter.DateRangeFilterViewModel, DateTime>(this, "ToDateFilterChanged", (sender, arg) =>
                {
                    vm.OnFilterChange(startDate: null, endDate: arg);
                    return;
                });
            }  
            else
            {
                // Not removed in OnDisappearing, so change messages sent while a detail page
                // covers this one still reach the list; the string is passed to vm.DeleteItem.
                MessagingCenter.Subscribe<ViewModels.Common.BaseViewModel, string>(this, "UpdateAttendanceApprovalDetailChanges", (sender, arg) =>
                {
                    vm.DeleteItem(arg);
                    return;
                });
            }
        }
        #endregion
        #region Functions
        protected override void OnAppearing()
        {
            base.OnAppearing();
            InitializeSubscriber(true);

            Device.BeginInvokeOnMainThread(() =>
            {
                Helpers.ToolbarBadgeHelper.AddBadgeInToolbar(this, vm.FilterNotif);
                return;
            });
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<ViewModels.Filter.DateRangeFilterViewModel, DateTime>(this, "FromDateFilterChanged");
            MessagingCenter.Unsubscribe<ViewModels.Filter.DateRangeFilterViewModel, DateTime>(this, "ToDateFilterChanged");

            // Resets the toolbar badge to "0" while the page is hidden; OnAppearing restores it
            // from vm.FilterNotif.
            Helpers.ToolbarBadgeHelper.AddBadgeInToolbar(this, "0");
        }
        protected override bool OnBackButtonPressed()
        {
            // The item-change subscription is dropped only here, when the back button leaves the
            // page.
            MessagingCenter.Unsubscribe<ViewModels.Common.BaseViewModel, string>(this, "UpdateAttendanceApprovalDetailChanges");
            return base.OnBackButtonPressed();
        }
        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }
            if (_canNavigate)
            {
                _canNavigate = false;
                // A direct cast, so an item of another type throws instead of producing null.
                var item = (Models.HR.Attendance.AttendanceApprovalStatusModel)e.Item;
                if(item != null)
                {
                    if(item.AttendanceDetails != null)
                    {
                        var detailApprovalRouteModel = Models.Common.DetailApprovalRouteModel.FromApproval(item.AttendanceDetails.Id, item.Id);
                        // Checks change-shift first, then project timesheet, and otherwise opens
                        // the overtime request page; all receive the same route model built from
                        // the detail id and the item id.
                        if (item.AttendanceDetails.IsChangeShiftType)
                        {
                            await Navigation.PushAsync(new ChangeShiftDetailsPage(detailApprovalRouteModel));
                        }
                        else if (item.AttendanceDetails.IsProjectTimesheetType)
                        {
                            await Navigation.PushAsync(new ProjectTimeSheetDetailsPage(detailApprovalRouteModel));
                        }
                        else
                        {
                            await Navigation.PushAsync(new OvertimeRequestDetailsPage(detailApprovalRouteModel));
                        }
                    }
                }
                ((ListView)sender).SelectedItem = null;
                _canNavigate = true;
            }
        }
        protected async void OnFilterBtnTapped(object sender, EventArgs e)
        {
            if (sender == null)
            {
                throw new ArgumentNullException(nameof(sender));
            }
            // Opens with the view model's current selections and allows choosing several at once.
            var filterPage = new Filter.ReusableFilterPage(vm.SelectedFilters, nameof(Filter), IsMultipleSelection: true);
            filterPage.UpdateSelectedFilters += (selectedFilters) =>
            {
                // Passes no dates, only the new selections, then refreshes the badge count.
                vm.OnFilterChange(null, null, selectedFilters);
                Helpers.ToolbarBadgeHelper.AddBadgeInToolbar(this, vm.FilterNotif);
            };
            await Navigation.PushModalAsync(filterPage, false);
        }
        public async void OnDismissLoadingAsync()
        {
            try
            {
                isForDismissLoading = false;
                // Any exception from popping the modal is ignored.
                await Navigation.PopModalAsync(false);
            }
            catch (Exception) { }
        }
        private async void SubmitResult(ResourceClient<object> result)
        {
            // Example: a Loading result pushes the loader and sets the flag; a later Success
            // result finds the flag set, pops the loader, then shows the "Success" alert.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }
            if (result.RequestStatus == RequestStatus.Success)
            {
                await DisplayAlert("Success", result.Message, "OK");
            }
            else if (result.RequestStatus == RequestStatus.Error)
            {
                await DisplayAlert("Attendance Approval", result.Message, "OK");
            }
            else
            {
                // Every status other than Success or Error is treated as loading.
                isForDismissLoading = true;
                await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
            }
        }
        #endregion
    }
}
