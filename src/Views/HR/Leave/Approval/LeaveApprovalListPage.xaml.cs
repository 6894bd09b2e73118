/*
 * Shows a list of leave approvals bound to a LeaveApprovalViewModel, which is built from an
 * optional start filter date. The view model reports submit progress through SubmitActions; the
 * page shows a modal loading page while a request is loading and an alert once it succeeds or
 * fails. Date-range filter messages are subscribed on appearing and dropped on disappearing. The
 * item-removal message is subscribed once in the constructor and dropped only when the back button
 * is pressed.
 */
using DaltaLio.Controls.Filter;
using DaltaLio.Helpers;
using DaltaLio.ListItems.HR.Leave;
using DaltaLio.Models.Common;
using DaltaLio.Models.HR.Leave;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Filter;
using DaltaLio.ViewModels.HR.Leave.Approval;
using DaltaLio.Views.HR.Leave.Approval;
using DaltaLio.Views.HR.Leave.Submission;
using System;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Leave.Approval
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveApprovalListPage : ContentPage
    {
        readonly LeaveApprovalViewModel vm;

        /// <summary>
        /// True while the loading modal pushed by SubmitResult is on the stack, so the next
        /// non-loading result knows it must pop that modal.
        /// </summary>
        bool isForDismissLoading = false;

        /// <summary>
        /// Cleared while a details page is being pushed, so extra taps during that await are
        /// ignored.
        /// </summary>
        bool _canNavigate;
        public LeaveApprovalListPage(DateTime? startFilterDate)
        {
            _canNavigate = true;

            InitializeComponent();

            BindingContext = vm = new LeaveApprovalViewModel(startFilterDate);
            vm.SubmitActions += new Action<ResourceClient<object>>((result) =>
            {
                SubmitResult(result);
            });

            SetupInfiniteListview();

            InitializeSubscriber();
        }

        private void SetupInfiniteListview()
        {
            this.CustomInfiniteListRefreshView.Content.BindingContext = vm;
            this.CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() =>
            {
                // Every row gets the page's own view model, so cells act on the same state as the
                // list.
                return new LeaveApprovalCell(vm);
            });

            this.CustomInfiniteListRefreshView.CellItemTapped += (sender, args) =>
            {
                Handle_ItemTapped(sender, args);
            };
        }

        /// <summary>
        /// The true branch sets up the two date messages and runs on every appearance;
        /// OnDisappearing removes them again so handlers do not pile up. The false branch runs only
        /// from the constructor, and each removal message deletes the item whose string key is
        /// passed.
        /// </summary>
        public void InitializeSubscriber(bool isFromAppearing = false)
        {
            if (isFromAppearing)
            {
                MessagingCenter.Subscribe<DateRangeFilterViewModel, DateTime>(this, "FromDateFilterChanged", (sender, arg) =>
                {
                    // Only the changed bound is passed; the other arguments stay null.
                    vm.OnFilterChange(arg,null,null);
                });

                MessagingCenter.Subscribe<DateRangeFilterViewModel, DateTime>(this, "ToDateFilterChanged", (sender, arg) =>
                {
                    vm.OnFilterChange(null, arg,null);
                });
            }
            else
            {
                MessagingCenter.Subscribe<BaseViewModel, String>(this, "UpdateLeaveApprovalDetailChanges", (sender, arg) =>
                {
                    vm.DeleteItem(arg);
                });
            }
        }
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
        /// The removal subscription lasts until back is pressed, so it still receives messages
        /// while details pages sit on top of this list.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, String>(this, "UpdateLeaveApprovalDetailChanges");
            return base.OnBackButtonPressed();
        }

        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            // The cast assumes every list item is a LeaveApprovalStatusModel; any other item type
            // throws.
            var approvalCell = (LeaveApprovalStatusModel)e.Item;

            if (_canNavigate)
            {
                _canNavigate = false;

                // Lieu-type leave opens the lieu details page. Both pages get a route built from
                // the leave id and the approval record id.
                if (approvalCell.LeaveDetails.IsLeaveLieuType)
                {
                    await Navigation.PushAsync(new LeaveLieuDetailsPage(DetailApprovalRouteModel.FromApproval(approvalCell.LeaveDetails.Id, approvalCell.Id)));
                }
                else
                {
                    await Navigation.PushAsync(new LeaveDetailsPage(DetailApprovalRouteModel.FromApproval(approvalCell.LeaveDetails.Id, approvalCell.Id)));
                }

                // PushAsync completes once the push is done, not when the page closes, so taps are
                // enabled again right after navigation.
                _canNavigate = true;
            }

            ((ListView)sender).SelectedItem = null;
        }

        public async void OnDismissLoadingAsync()
        {
            try
            {
                // The flag is cleared before popping, so a failed pop is not retried by later
                // results.
                isForDismissLoading = false;
                await Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {

            }
        }

        private async void SubmitResult(ResourceClient<object> result)
        {
            // Example: a Loading result sets the flag and pushes the modal; a later Success result
            // sees the flag, starts the pop without awaiting it, then shows the alert. Any status
            // other than Success or Error counts as loading.
            if (isForDismissLoading == true && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            if (result.RequestStatus == RequestStatus.Success)
            {
                await DisplayAlert("Success", result.Message, "OK");
            }
            else if (result.RequestStatus == RequestStatus.Error)
            {
                await DisplayAlert("Leave Approval", result.Message, "OK");
            }
            else
            {
                isForDismissLoading = true;
                await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
            }
        }
    }
}
