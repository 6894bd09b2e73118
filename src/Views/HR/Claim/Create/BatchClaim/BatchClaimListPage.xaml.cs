/*
 * Shows batch claims in an infinite list view bound to a BatchListViewModel, and opens
 * ApplyBatchPage either for a tapped batch's Id or with -1 from the empty view's create button.
 * MessagingCenter messages from other view models either set the list's IsRefreshing flag or pass
 * an edited or deleted batch to the view model.
 */
using DaltaLio.ListItems.HR.Claim;
using DaltaLio.Models.HR.Claim;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.HR.Claim.Create.BatchClaim;
using System;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Claim.Create.BatchClaim
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BatchClaimListPage : ContentPage
    {
        BatchListViewModel vm;
        /// <summary>
        /// Cleared while a tapped item's page is being pushed, so further taps before PushAsync
        /// completes don't push extra pages.
        /// </summary>
        bool _canNavigate;

        public BatchClaimListPage()
        {
            _canNavigate = true;
            InitializeComponent();
            // The field is set here because the list setup and the subscriber callbacks below both
            // read vm, so this must run before them.
            BindingContext = vm = new BatchListViewModel();

            SetupInfiniteListview();
            InitializeSubscriber();
        }

        private void SetupInfiniteListview()
        {
            CustomInfiniteListRefreshView.Content.BindingContext = vm;
            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() => { return new BatchClaimListCell(); });

            CustomInfiniteListRefreshView.CellItemTapped += (sender, args) =>
            Handle_ItemTapped(sender, args);

            CustomInfiniteListRefreshView.EmptyView.CreateButtonClicked += (sender, args) =>
            this.OnAddBtnTapped(sender, args);
        }

        // Added to cater for the event whereby from appearing, to allow changes
        // to subscribed page whenever they need to know about changes made in another viewmodel
        public void InitializeSubscriber(bool isFromAppearing = false)
        {
            // Both create messages only set IsRefreshing; their list payloads, which differ only
            // in element type, are ignored.
            MessagingCenter.Subscribe<BaseViewModel, System.Collections.Generic.List<BatchClaimModel>>(this, "CreateBatchChanges", (sender, arg) =>
            {
                vm.IsRefreshing = true;
            });

            MessagingCenter.Subscribe<BaseViewModel, System.Collections.Generic.List<ClaimModel>>(this, "CreateMultipleBatchChanges", (sender, arg) =>
            {
                vm.IsRefreshing = true;
            });

            // An update passes the edited model with false, while a delete passes null with true
            // and ignores the response message.
            MessagingCenter.Subscribe<ApplyBatchViewModel, BatchClaimModel>(this, "UpdateBatchDetailChanges", (sender, updatedBatchModel) =>
            { 
                vm.UpdateBatchItem(updatedBatchModel, false);
            });

            MessagingCenter.Subscribe<ApplyBatchViewModel, string>(this, "DeleteBatchDetailChanges", (sender, responseMessage) =>
            {
                vm.UpdateBatchItem(null, true);
            });
        }

        public async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (_canNavigate)
            {
                _canNavigate = false;

                BatchClaimModel selectedItem = (BatchClaimModel)e.Item;
                // The row index and model are stored on the view model before navigating, while
                // ApplyBatchPage is open.
                vm.EditingBatchModelIndex = e.ItemIndex;
                vm.EditingBatchModel = selectedItem;
                await Navigation.PushAsync(new ApplyBatchPage(selectedItem.Id));

                _canNavigate = true;
            }
        }

        private async void OnAddBtnTapped(object sender, EventArgs e)
        {
            // Passes -1 in place of an existing batch's Id.
            await Navigation.PushAsync(new ApplyBatchPage(-1));
        }
    }
}
