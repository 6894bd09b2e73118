/*
 * Shows the claims of one batch in an infinite-scroll list and lets the user open, edit or add
 * claims and switch to another batch. The constructor builds the view model from the batch, wires
 * the list template, the tap handler and the empty-view button, subscribes to messages, then loads
 * the first items. MessagingCenter messages from claim view models either reload the list or pass
 * an updated or deleted claim to the view model. Tapping a draft stores its row index and model on
 * the view model before the edit page is pushed.
 */
using System;
using System.Collections.Generic;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.ListItems.HR.Claim;
using DaltaLio.Models.Common;
using DaltaLio.Models.HR.Claim;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.HR.Claim.Create;
using DaltaLio.ViewModels.HR.Claim.Create.BatchClaim;
using DaltaLio.Views.HR.Claim.Submission;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Claim.Create.BatchClaim
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyClaimWithBatchPage : ContentPage
    {
        /// <summary>
        /// Cleared while a tapped page is being pushed, so a second tap during the await cannot
        /// push another page.
        /// </summary>
        bool _canNavigate;
        ApplyClaimWithBatchViewModel vm;

        public ApplyClaimWithBatchPage(BatchClaimModel _batchModel)
        {
            _canNavigate = true;
            InitializeComponent();

            BindingContext = vm = new ApplyClaimWithBatchViewModel(_batchModel, null);

            SetupInfiniteListview();
            InitializeSubscriber();
            // The first load runs only after the list and the message handlers are wired.
            vm.OnLoadItem();
        }

        void SetupInfiniteListview()
        {
            CustomInfiniteListRefreshView.Content.BindingContext = vm;
            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() =>
            {
                return new ClaimSubmissionCell();
            });
            CustomInfiniteListRefreshView.CellItemTapped += (sender, args) =>
            {
                Handle_ItemTapped(sender, args);
            };

            EmptyView.CreateButtonClicked += (obj, e) =>
            {
                Apply_Claim_Clicked(obj, e);
            };
        }

        public void InitializeSubscriber(bool isFromAppearing = false)
        {
            // The constructor and every OnAppearing call this method. Unsubscribing first leaves
            // one handler per message. Without it, each return to the page would add another
            // handler, and one message would reload the list several times.
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "CreateClaimChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, List<ClaimModel>>(this, "CreateMultipleClaimChanges");
            MessagingCenter.Unsubscribe<ApplyClaimViewModel, ClaimModel>(this, "UpdateClaimDetailChanges");
            MessagingCenter.Unsubscribe<ApplyClaimViewModel, string>(this, "DeleteClaimDetailChanges");
            MessagingCenter.Subscribe<BaseViewModel>(this, "CreateClaimChanges", (sender) =>
            {
                vm.OnLoadItem();
            });
            MessagingCenter.Subscribe<BaseViewModel, List<ClaimModel>>(this, "CreateMultipleClaimChanges", (sender, arg) =>
            {
                vm.OnLoadItem();
            });
            MessagingCenter.Subscribe<ApplyClaimViewModel, ClaimModel>(this, "UpdateClaimDetailChanges", (sender, updatedClaimModel) =>
            {
                // The false flag marks this as an update rather than a delete.
                vm.UpdateClaimItem(updatedClaimModel, false);
            });
            MessagingCenter.Subscribe<ApplyClaimViewModel, string>(this, "DeleteClaimDetailChanges", (sender, responseMessage) =>
            {
                // A delete sends no claim, only null with the true flag. The response message is
                // not used.
                vm.UpdateClaimItem(null, true);
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            InitializeSubscriber(true);
        }

        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            var data = (ClaimModel)e.Item;

            if (_canNavigate)
            {
                _canNavigate = false;
                // Only claims whose approval status matches the DRAFT code open the edit page
                // inside this batch. Any other status opens ClaimDetailsPage by id.
                if (data != null && data.ApprovalStatus == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT))
                {
                    // Stores the tapped row's position and model on the view model while the edit
                    // page is open.
                    vm.EditingClaimModelIndex = e.ItemIndex;
                    vm.EditingClaimModel = data;
                    await this.Navigation.PushAsync(new ApplyClaimPage(false, false, data.Id, data.ClaimType, vm.BatchModel.Id));
                }
                else
                    await this.Navigation.PushAsync(new ClaimDetailsPage(data.Id));

                _canNavigate = true;
            }

            ((ListView)sender).SelectedItem = null;
        }

        async void OnEditItem(ClaimModel item)
        {
            var _page = new ApplyClaimPage(false, false, item.Id, "", vm.BatchModel.Id);
            await this.Navigation.PushAsync(_page);
        }

        async void OnSuccessResult(ResourceClient<object> result)
        {
            if (await DisplayAlert("Success", result.Message + " View claim?", "View Details", "Cancel"))
            {
                // Removes whichever page is on top of the navigation stack. If the claim data is
                // not a ClaimModel, an empty id is passed on.
                this.Navigation.RemovePage(this.Navigation.NavigationStack[this.Navigation.NavigationStack.Count - 1]);
                DetailApprovalRouteModel.Default((result.Data as ClaimModel)?.Id ?? "");
            }
            else
                await this.Navigation.PopAsync();
        }

        async void Apply_Claim_Clicked(object sender, EventArgs e)
        {
            // A null id and an empty claim type open a blank claim form tied to the current batch.
            await this.Navigation.PushAsync(new ApplyClaimPage(false, false, null, "", vm.BatchModel.Id));
        }

        async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // The selected batch comes back through the SelectBatchModel callback and replaces the
            // view model's batch.
            var _page = new SelectBatchPage(true);
            _page.SelectBatchModel += (batch) =>
            {
                vm.UpdateBatch(batch);
            };
            await this.Navigation.PushAsync(_page);
        }
    }
}
