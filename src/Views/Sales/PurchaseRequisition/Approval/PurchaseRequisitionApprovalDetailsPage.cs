/*
 * Shows one purchase requisition awaiting approval through a Xamarin.Forms page bound to a view
 * model built from the given approval model. The view model reports request progress through
 * SubmitActions. The page answers by pushing a modal loading indicator while a request runs, then
 * removing it before showing a success or error alert. Tapping an item or the approval container
 * pushes a detail page.
 */
using System;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Amount;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.PurchaseRequisition;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Sales.PurchaseRequisition.Approval;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.PurchaseRequisition.Approval
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseRequisitionApprovalDetailsPage : ContentPage
    {
        PurchaseRequisitionApprovalDetailsViewModel vm;
        /// <summary>
        /// Set when the loading modal is pushed and cleared when it is popped, so the page only
        /// tries to pop a modal it pushed itself.
        /// </summary>
        bool isForDismissLoading = false;
        /// <summary>
        /// Blocks a second tap from pushing another item page while a push is still in progress.
        /// </summary>
        bool _canNavigate = true;
        public PurchaseRequisitionApprovalDetailsPage(PurchaseRequisitionApprovalModel approvalModel)
        {
            InitializeComponent();
            BindingContext = vm = new PurchaseRequisitionApprovalDetailsViewModel(approvalModel);
            // The header's frame is given the view model as its binding context explicitly.
            HeaderView.CustomFrame.BindingContext = vm;

            vm.SubmitActions += (result =>
            {
                SubmitResult(result);
            });
            ApprovalContainer.ShowApprovalDetails += (isForCancellation =>
            {
                NavigateToApprovalDetails(isForCancellation);
            });
        }
        //Approval History
        async void NavigateToApprovalDetails(bool isForCancellation)
        {
            // Opens the approval history built from the requisition's status list, with false
            // passed as the second argument.
            await Navigation.PushAsync(new Common.ApprovalProgressDetailPage(vm.PurchaseRequisitionModel.ApprovalStatusList, false));
        }
        async void OnItemTapped(object sender, EventArgs e)
        {
            if (this._canNavigate == true)
            {
                _canNavigate = false;
                // The Parameter is read from the TappedEventArgs, which carries the tap gesture's
                // CommandParameter.
                PurchaseRequisitionItemModel selectedItem = ((Xamarin.Forms.TappedEventArgs)e).Parameter as PurchaseRequisitionItemModel;
                if (selectedItem == null)
                {
                    return;
                }
                // Gives the item page the requisition's creation date, since the item model
                // receives it only here.
                selectedItem.CreatedAt = vm.PurchaseRequisitionModel.CreatedAt;
                await Navigation.PushAsync(new Submission.PurchaseRequisitionItemDetails(selectedItem));
                // Taps are accepted again only after the push has completed.
                _canNavigate = true;
            }
        }

        public async void OnShowLoadingAsync()
        {
            isForDismissLoading = true;
            await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
        }

        public async void OnDismissLoadingAsync()
        {
            try
            {
                isForDismissLoading = false;
                // Any exception thrown by the pop is ignored.
                await Navigation.PopModalAsync(false);
            }
            catch (Exception e)
            {

            }
        }
        async void SubmitResult(ResourceClient<object> result)
        {
            // For example, a Loading result followed by a Success result first pushes the loader,
            // then pops it before the alert appears.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }
            switch (result.RequestStatus)
            {
                case RequestStatus.Success:
                    await DisplayAlert("Success", result.Message, "OK");
                    break;
                case RequestStatus.Error:
                    await DisplayAlert("Purchase Approvals", result.Message, "OK");
                    break;
                default:
                    // Any status other than Success or Error, including Loading, shows the loader.
                    OnShowLoadingAsync();
                    break;
            }
        }
    }
}
