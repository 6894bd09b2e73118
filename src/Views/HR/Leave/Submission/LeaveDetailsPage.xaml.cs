/*
 * Shows the details of one leave request and lets the user navigate from it and react to
 * submissions. The constructor builds the view model from the route model, binds it, and wires the
 * child views' events to the navigation methods. Submission results come back through
 * SubmitActions. A Loading status pushes a modal loading page and sets isForDismissLoading, and
 * the next non-loading status pops that modal before the alert is shown.
 */
using System;
using System.Collections.Generic;

using DaltaLio.ListItems.Attachment;
using DaltaLio.Models.Common;
using DaltaLio.Models.HR.Leave;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.HR.Leave.Submission;
using DaltaLio.Views.Common;
using DaltaLio.Views.HR.Leave.Create;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Leave.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveDetailsPage : ContentPage
    {
        readonly LeaveDetailViewModel vm;

        /// <summary>
        /// True only between pushing the loading modal and popping it, so SubmitResult pops a modal
        /// only when this page has pushed one.
        /// </summary>
        bool isForDismissLoading = false;

        public LeaveDetailsPage(DetailApprovalRouteModel routeModel)
        {
            InitializeComponent();

            BindingContext = vm = new LeaveDetailViewModel(routeModel);
            vm.SubmitActions += result => { SubmitResult(result); };
            AttachmentsView.ShowAttachment += attachment => { NavigateToAttachmentViewer(attachment); };
            AttachmentCount.NavigateToAttachmentList += () => { NavigateToAttachmentList(); };
            ApprovalContainer.ShowApprovalDetails += (isForCancellation) => { NavigateToApprovalDetails(isForCancellation); };

            // The draft's secondary button opens the apply page for the same detail id, with the
            // second argument set to true.
            DraftButtons.SecondaryBtn.Clicked += async (sender, args) => {
                 await Navigation.PushAsync(new ApplyLeavePage(routeModel.DetailId, true));
            };
        }

        public async void NavigateToAttachmentViewer(AttachmentFile attachment)
        {
            await Navigation.PushModalAsync(new AttachmentViewerPage(new AttachmentWrapperModel(attachment)));
        }

        public async void OnShowLoadingAsync()
        {
            isForDismissLoading = true;
            await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
        }

        public async void OnDismissLoadingAsync()
        {
            // Exceptions from popping are swallowed, for example when no modal is on the stack.
            try
            {
                isForDismissLoading = false;
                await Navigation.PopModalAsync(false);

            }
            catch (System.Exception)
            {

            }
        }

        public async void NavigateToAttachmentList()
        {
            await Navigation.PushAsync(new AttachmentListPage(vm.FileItems, false));
        }

        async void NavigateToApprovalDetails(bool isForCancellation)
        {
            // Picks the cancellation or the approval list; the cast with as turns any item that is
            // not an ApprovalStatusModel into null.
            List<ApprovalStatusModel> approvalStatusModels = isForCancellation ? vm.LeaveModel.CancellationStatusList.ConvertAll((x) => x as ApprovalStatusModel) : vm.LeaveModel.ApprovalStatusList.ConvertAll((x) => x as ApprovalStatusModel);
            await Navigation.PushAsync(new ApprovalProgressDetailPage(approvalStatusModels, isForCancellation));
        }

        async void SubmitResult(ResourceClient<object> result)
        {
            // Any status other than Loading ends a pending loading modal; the dismissal is started
            // without being awaited.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            if (result.RequestStatus == RequestStatus.Success)
            {
                await DisplayAlert("Success", result.Message, "OK");

                // Only string data closes the page; other successful results leave it open after
                // the alert.
                if (result.Data is string)
                {
                    await Navigation.PopAsync();
                }
            }
            else if (result.RequestStatus == RequestStatus.Error)
            {
                await DisplayAlert("Leave Details", result.Message, "OK");
            }
            else
            {
                // Any status other than Success or Error, such as Loading, shows the loading
                // modal.
                OnShowLoadingAsync();
            }
        }

    }
}
