/*
 * Shows the details of a lieu leave request through a view model built from the route model, and
 * turns events from the view model and child views into navigation. Submission results flow from
 * the view model into SubmitResult, which shows a modal loading page while a request is loading,
 * closes it when a later result arrives, and then alerts the outcome. The isForDismissLoading flag
 * is the state these loading steps share.
 */
using DaltaLio.CustomRenderer;
using DaltaLio.ViewModels.HR.Leave.Submission;
using DaltaLio.RestApiClient;
using DaltaLio.Models.Common;
using DaltaLio.Models.HR.Leave;
using DaltaLio.Views.Common;
using DaltaLio.Views.HR.Leave.Create;
using System;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Leave.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveLieuDetailsPage
    {
        private readonly LeaveLiueDetailViewModel vm;
        public LeaveLieuDetailsPage(DetailApprovalRouteModel routeModel)
        {
            InitializeComponent();
            BindingContext = vm = new LeaveLiueDetailViewModel(routeModel);

            vm.SubmitActions += result =>
            {
                SubmitResult(result);
            };

            AttachmentCount.NavigateToAttachmentList += () =>
            {
                NavigateToAttachmentList();
            };
            AttachmentsView.ShowAttachment += attachment =>
            {
               NavigateToAttachmentViewer(attachment);
            };

            ApprovalContainer.ShowApprovalDetails += isForCancellation =>
            {
                NavigateToApprovalDetails(isForCancellation);
            };
 
            DraftButtons.SecondaryBtn.Clicked += async (sender, args) =>
            {
                // Opens the apply page for this request's detail id, passing true as its second
                // argument.
                await Navigation.PushAsync(new ApplyLeaveLieuPage(routeModel.DetailId, true));
            };
        }

        /// <summary>
        /// Navigate to attachment viewer
        /// </summary>
        /// <param name="attachment"></param>
        public async void NavigateToAttachmentViewer(AttachmentFile attachment)
        {
            await Navigation.PushModalAsync(new AttachmentViewerPage(new AttachmentWrapperModel(attachment)));
        }

        /// <summary>
        ///  Function For Showing Loading 
        /// </summary>
        bool isForDismissLoading = false;
        public async void OnShowLoadingAsync()
        {
            // Set before awaiting the push, so the flag is already on when the next non-loading
            // result is handled.
            isForDismissLoading = true;
            await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
        }
        public async void OnDismissLoadingAsync()
        {
            try
            {
                // Cleared before popping, and any exception from the pop is swallowed, so a failed
                // pop is not reported and the flag stays cleared.
                isForDismissLoading = false;
                await Navigation.PopModalAsync(false);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Navigate to attachment list
        /// </summary>
        public async void NavigateToAttachmentList()
        {
            await Navigation.PushAsync(new AttachmentListPage(vm.FileItems, false));
        }

        /// <summary>
        ///  Navigate to approval progress detail page
        /// </summary>
        private async void NavigateToApprovalDetails(bool isForCancellation)
        {
            // Picks the cancellation or approval status list and casts each entry to
            // ApprovalStatusModel, giving a new list for the progress page.
            var progressModels = isForCancellation ? vm.LeaveModel.CancellationStatusList.ConvertAll(x => (ApprovalStatusModel)x) : vm.LeaveModel.ApprovalStatusList.ConvertAll(x => (ApprovalStatusModel)x);
            await Navigation.PushAsync(new ApprovalProgressDetailPage(progressModels, isForCancellation));
        }

        /// <summary>
        /// Handle clicked result of the page
        /// </summary>
        /// <param name="result"></param>
        private async void SubmitResult(ResourceClient<object> result)
        {
            // A Success or Error result first closes a loading modal that this page opened.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading) OnDismissLoadingAsync();
            if (result.RequestStatus == RequestStatus.Success)
            {
                await DisplayAlert("Success", result.Message, "OK");
                // The page is popped only when the result's data is a string, so other successful
                // results keep it open.
                if (result.Data is string) await Navigation.PopAsync();
            }
            else if (result.RequestStatus == RequestStatus.Error)
                await DisplayAlert("Leave Details", result.Message, "OK");
            else
            {
                // Any status other than Success or Error is treated as loading and pushes the
                // loading modal.
                OnShowLoadingAsync();
            }
        }
    }
}
