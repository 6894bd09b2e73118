/*
 * Shows a list of batch claims and sends a tapped batch either back to the caller through
 * SelectBatchModel, then closes the page, or forward to a claim page for that batch. The
 * constructor binds one view model to both the page and the list content, wires the cell-tap and
 * empty-view button events, and subscribes to MessagingCenter messages that keep the list in step
 * with batch changes made on other pages. The _canNavigate flag keeps one tap at a time from
 * starting navigation.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DaltaLio.Helpers;
using DaltaLio.Models.HR.Claim;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.HR.Claim.Create;
using DaltaLio.ViewModels.HR.Claim.Create.BatchClaim;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Claim.Create.BatchClaim
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectBatchPage : ContentPage
    {
        private readonly BatchListViewModel vm = null;

        /// <summary>
        /// Called only in reselect mode, and skipped when no handler is set.
        /// </summary>
        public Action<BatchClaimModel> SelectBatchModel;

        /// <summary>
        /// Cleared while a tap's navigation is awaited so further taps are ignored until it
        /// finishes.
        /// </summary>
        bool _canNavigate;
        bool _isFromReselect;

        public SelectBatchPage(bool isFromReselect = false)
        {
            _canNavigate = true;
            InitializeComponent();

            BindingContext = vm = new BatchListViewModel();
            SetupInfiniteListview();
            InitializeSubscriber();
            // The field starts false, so this is the same as assigning the argument.
            _isFromReselect |= isFromReselect;
        }

        void SetupInfiniteListview()
        {
            // The list content gets the same view model set directly as its binding context.
            CustomInfiniteListRefreshView.Content.BindingContext = vm;

            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() => new ListItems.HR.Claim.BatchClaimListCell());
            CustomInfiniteListRefreshView.CellItemTapped += (sender, args) => Handle_ItemTapped(sender, args);
            CustomInfiniteListRefreshView.EmptyView.CreateButtonClicked += (sender, args) => OnAddBtnTapped(sender, args);
        }

        public void InitializeSubscriber(bool isFromAppearing = false)
        {
            // With isFromAppearing true nothing is subscribed, so later calls do not add duplicate
            // handlers.
            if (!isFromAppearing)
            {
                //add additional message subscribe when there are changes on the batch list
                MessagingCenter.Subscribe<BaseViewModel, List<BatchClaimModel>>(this, "CreateBatchChanges", (sender, arg) =>
                {
                    // New batches are appended, and the list is then marked as not empty.
                    this.vm.BatchList.AddRange(new ObservableCollection<BatchClaimModel>(arg));
                    vm.IsEmpty = false;
                });

                MessagingCenter.Subscribe<BaseViewModel, List<ClaimModel>>(this, "CreateMultipleBatchChanges", (sender, arg) =>
                {
                    // A multi-batch change triggers a refresh instead of merging the claims.
                    vm.IsRefreshing = true;
                });

                MessagingCenter.Subscribe<ApplyBatchViewModel, BatchClaimModel>(this, "UpdateBatchDetailChanges", (sender, updatedBatchModel) =>
                {
                    vm.UpdateBatchItem(updatedBatchModel, false);
                });

                MessagingCenter.Subscribe<ApplyBatchViewModel, string>(this, "DeleteBatchDetailChanges", (sender, responseMessage) =>
                {
                    vm.UpdateBatchItem(null, true);
                });
            }
        }
         
        public async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (_canNavigate)
            {
                _canNavigate = false;

                // The item template shows BatchClaimModel cells, so each tapped item is cast to
                // that type.
                var batchModel = (BatchClaimModel)e.Item;

                if (_isFromReselect)
                {
                    if (SelectBatchModel != null)
                    {
                        SelectBatchModel(batchModel);
                    }
                    await Navigation.PopAsync();
                }
                else
                {
                    await Navigation.PushAsync(new ApplyClaimWithBatchPage(batchModel), true);
                }

                // Set again only after the awaited push or pop returns.
                _canNavigate = true;
            }
        }

        async void OnAddBtnTapped(object sender, EventArgs e) => await Navigation.PushAsync(new ApplyBatchPage(-1), true);
    }
}
