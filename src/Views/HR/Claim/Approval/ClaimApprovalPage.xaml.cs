/*
 * Shows a paged list of claims awaiting approval and opens a detail page when a row is tapped. The
 * list is bound to a view model built from an optional start date. Date-range filter messages are
 * subscribed while the page is visible and dropped when it disappears. The message that removes a
 * processed claim is subscribed once at construction and dropped only on the back button. The view
 * model reports submit progress through SubmitActions, which drives a modal loading page and
 * result alerts.
 */
using DaltaLio.Controls.Filter;
using DaltaLio.ListItems.HR.Claim;
using DaltaLio.Models.HR.Claim;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Filter;
using DaltaLio.ViewModels.HR.Claim.Approval;
using DaltaLio.Views.Common;
using DaltaLio.Views.HR.Leave;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Claim.Approval
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimApprovalPage : ContentPage
    {
        /// <summary>
        /// Blocks a second detail page from being pushed while one push is still awaited, for
        /// example on a quick double tap.
        /// </summary>
        bool _canNavigate;
        readonly ClaimApprovalViewModel vm;

        public ClaimApprovalPage(DateTime? startFilterDate)
        {
            _canNavigate = true;
            InitializeComponent();
            // vm must be set here, before SetupInfiniteListview, because the list binding and
            // every cell use it.
            BindingContext = vm = new ClaimApprovalViewModel(startFilterDate);

            vm.SubmitActions += (result) =>
            {
                SubmitResult(result);
            };

            SetupInfiniteListview();
            // Passing false registers only the detail-changes subscription; filter subscriptions
            // are left to OnAppearing.
            InitializeSubscriber(false);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            InitializeSubscriber(true);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // These are re-added in OnAppearing, so filter changes are ignored while another page
            // covers this one.
            MessagingCenter.Unsubscribe<DateRangeFilterViewModel, DateTime>(this, "FromDateFilterChanged");
            MessagingCenter.Unsubscribe<DateRangeFilterViewModel, DateTime>(this, "ToDateFilterChanged");
            
        }


        private void SetupInfiniteListview()
        {
            CustomInfiniteListRefreshView.Content.BindingContext = vm;

            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() =>
            {
                return new ClaimApprovalCell(vm);
            });

            CustomInfiniteListRefreshView.CellItemTapped += (sender, args) =>
            {
                Handle_ItemTapped(sender, args);
            };
        }

        public void InitializeSubscriber(bool isFromAppearing = false)
        {
            if (isFromAppearing)
            {
                MessagingCenter.Subscribe<DateRangeFilterViewModel, DateTime>(this, "FromDateFilterChanged", (sender, arg) =>
                {
                    // Each message carries one end of the range, so the other end is passed as
                    // null.
                    vm.OnFilterChange(startDate: arg, endDate: null);
                });
                MessagingCenter.Subscribe<DateRangeFilterViewModel, DateTime>(this, "ToDateFilterChanged", (sender, arg) =>
                {
                    vm.OnFilterChange(startDate: null, endDate: arg);
                });
            }
            else
            {
                MessagingCenter.Subscribe<BaseViewModel, string>(this, "UpdateClaimApprovalDetailChanges", (sender, arg) =>
                {
                    // arg is the identifier of the claim handled on the detail page, and that
                    // claim is removed from this list.
                    vm.DeleteItem(arg);
                    
                });
            }
        }


        protected override bool OnBackButtonPressed()
        {
            // Undoes the subscription made in the constructor.
            MessagingCenter.Unsubscribe<BaseViewModel, string>(this, "UpdateClaimApprovalDetailChanges");
            return base.OnBackButtonPressed();
        }


        private async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }

            // The tapped item is cast to ClaimApprovalStatusModel; an item of any other type
            // throws an InvalidCastException.
            string docId = ((ClaimApprovalStatusModel)e.Item).DocId.ToString();
            string approverAssignmentId = ((ClaimApprovalStatusModel)e.Item).Id;

            if (_canNavigate)
            {
                _canNavigate = false;

                await Navigation.PushAsync(new ClaimApprovalDetailsPage(docId, approverAssignmentId));

                _canNavigate = true;
            }

            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Is true while the loading page pushed by SubmitResult is showing.
        /// </summary>
        bool isForDismissLoading;

        private async void SubmitResult(ResourceClient<dynamic> result)
        {
            // A Loading result pushes the modal. The next Success or Error result pops it first
            // and then shows its alert.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                isForDismissLoading = false;
                await Navigation.PopModalAsync(false);
            }

            if (result.RequestStatus == RequestStatus.Success)
            {
                await DisplayAlert("Success", result.Message, "OK");
            }
            else if (result.RequestStatus == RequestStatus.Error)
            {
                await DisplayAlert("Claim Approvals", result.Message, "OK");
            }
            else
            {
                // The flag is set before the push, so a later result knows to pop the modal.
                isForDismissLoading = true;
                await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
            }
        }
        
    }
}
