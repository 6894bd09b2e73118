namespace DaltaLio.Views.HR.Claim.Approval
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using DaltaLio.ViewModels.Common;
    using DaltaLio.ViewModels.HR.Claim;
    using DaltaLio.ViewModels.HR.Claim.Approval;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    
    
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class ClaimApprovalDetailsPage : Xamarin.Forms.ContentPage
    {
        
        private DaltaLio.ViewModels.HR.Claim.Approval.ClaimApprovalDetailsViewModel viewModel;
        
        private bool isForDismissLoading;

        /// <summary>
        /// Class constructor of ClaimApprovalDetailsPage.
        /// </summary>
        /// <param name="claimId">claim id.</param>
        /// <param name="approvalId">approval id.</param>
        public ClaimApprovalDetailsPage(string claimId, string approvalId)
        {
            // Initialize components.
            this.InitializeComponent();

            // The view model is both the binding source and the field the event handlers read, so
            // both refer to one instance.
            this.BindingContext = this.viewModel = new ClaimApprovalDetailsViewModel(claimId, approvalId);
            // Submit results come back through this event, which drives the loading overlay and
            // the result alerts.
            this.viewModel.SubmitActions += this.SubmitResult;

            // Event delegate to be invoked when the more attachments item has been tapped.
            this.AttachmentCount.NavigateToAttachmentList += this.NavigateToAttachmentList;

            // Event delegate to be invoked when the expanded approval list item has been tapped.
            this.ApprovalContainer.ShowApprovalDetails += this.NavigateToApprovalDetails;
        }

        /// <summary>
        /// Navigates to attachment list page.
        /// </summary>
        public async void NavigateToAttachmentList()
        {
            await this.Navigation.PushAsync(new AttachmentListPage(this.viewModel.FileItems, false));
        }

        /// <summary>
        /// Navigates to approval details view.
        /// </summary>
        private async void NavigateToApprovalDetails(bool isForCancellation)
        {
             // ConvertAll copies the status list into a new List of the same item type, so the
             // progress page holds its own list rather than the model's.
             List<Models.Common.ApprovalStatusModel> list =
                this.viewModel.ClaimModel.ApprovalStatusList.ConvertAll<Models.Common.ApprovalStatusModel>(x => x);
            await this.Navigation.PushAsync(new Common.ApprovalProgressDetailPage(list, isForCancellation));
        }

        /// <summary>
        /// Submits the result.
        /// </summary>
        private async void SubmitResult(RestApiClient.ResourceClient<object> result)
        {
            // Loading pushes a modal overlay, so the next non-loading result must pop it first;
            // otherwise the alert would show under the loading page and the overlay would stay up.
            if (this.isForDismissLoading && result.RequestStatus != RestApiClient.RequestStatus.Loading)
            {
                this.isForDismissLoading = false;

                await this.Navigation.PopModalAsync(false);
            }

            if (result.RequestStatus == RestApiClient.RequestStatus.Success)
            {
                await this.DisplayAlert("Success", result.Message, "OK");
            }
            else if (result.RequestStatus == RestApiClient.RequestStatus.Error)
            {
                await this.DisplayAlert("Claim Details", result.Message, "OK");
            }
            else
            {
                // Any status other than Success or Error is treated as loading. The flag records
                // that the overlay is on the stack, so only one later result pops it.
                this.isForDismissLoading = true;

                await this.Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
            }
        }
    }
}
