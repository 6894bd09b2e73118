/*
 * Shows one claim's details. The constructor wires the view model's submit results and the child
 * controls' events to navigation. Submit results drive a modal loading indicator. Any status other
 * than success or error pushes the indicator and sets a flag, and the next result with a
 * non-Loading status pops it before showing an alert. A successful result whose data is a string
 * also pops this page.
 */
using DaltaLio.Controls.Buttons;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.HR.Claim.Submission;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Views.Common;
using DaltaLio.Models.HR.Claim;
using DaltaLio.Views.HR.Claim.Create;
using System;
using DaltaLio.ListItems.Attachment;
using DaltaLio.CustomRenderer;

namespace DaltaLio.Views.HR.Claim.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimDetailsPage : ContentPage
    {
        ClaimSubmissionDetailViewModel viewModel;
        /// <summary>
        /// True while the loading modal is shown, so a result pops a modal only after the indicator
        /// was pushed.
        /// </summary>
        private bool _isForDismissLoading;

        public ClaimDetailsPage(string claimId)
        {
            InitializeComponent();

            BindingContext = viewModel = new ClaimSubmissionDetailViewModel(claimId);

            viewModel.SubmitActions += (result) => SubmitResult(result);
            AttachmentsView.ShowAttachment += (attachment) => NavigateToAttachmentViewer(attachment);
            AttachmentCount.NavigateToAttachmentList += () => NavigateToAttachmentList();
            ApprovalContainer.ShowApprovalDetails += (isForCancellation) => NavigateToApprovalDetails(isForCancellation);
            // The ids, claim type and batch id are read from the view model at click time, so the
            // edit page gets the claim as loaded then.
            DraftButtons.SecondaryBtn.Clicked += async (sender, args) => await Navigation.PushAsync(new ApplyClaimPage(isMultipleClaim: false, IsFromDetails: true, claimId, viewModel.ClaimModel.ClaimType, viewModel.ClaimModel.EmployeeClaimBatchControlId));
        }

        public async void NavigateToAttachmentList() => await Navigation.PushAsync(new AttachmentListPage(viewModel.FileItems, false));

        public async void NavigateToAttachmentViewer(AttachmentFile attachment) => await Navigation.PushModalAsync(new AttachmentViewerPage(new AttachmentWrapperModel(attachment)));

        private async void NavigateToApprovalDetails(bool isForCancellation)
        {
            // Builds a new list by casting each approval status entry to ApprovalStatusModel for
            // the progress page.
            var approvalStatus = viewModel.ClaimModel.ApprovalStatusList.ConvertAll(x => (ApprovalStatusModel)x);
            await Navigation.PushAsync(new ApprovalProgressDetailPage(approvalStatus, isForCancellation));
        }

        private async void SubmitResult(ResourceClient<object> result)
        {
            // Runs before the switch so the indicator is gone before any alert appears. A further
            // Loading result leaves it in place.
            if (_isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            switch (result.RequestStatus)
            {
                case RequestStatus.Success:
                    await DisplayAlert("Success", result.Message, "OK");

                    // Only string data closes the page. Other successful results show the alert
                    // and stay.
                    if (result.Data is string)
                        await Navigation.PopAsync();
                    break;
                case RequestStatus.Error:
                    await DisplayAlert("Claim Details", result.Message, "OK");
                    break;
                default:
                    OnShowLoadingAsync();
                    break;
            }
        }

        public async void OnShowLoadingAsync()
        {
            _isForDismissLoading = true;
            await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
        }

        public async void OnDismissLoadingAsync()
        {
            try
            {
                // Cleared before popping, so a later result won't pop again even if this pop
                // throws. Exceptions from the pop are swallowed.
                _isForDismissLoading = false;
                await Navigation.PopModalAsync(false);
            }
            catch (Exception) { }
        }
    }
}
