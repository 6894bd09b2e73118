/*
 * Drives the lieu-leave application page: the constructor hooks view-model result callbacks and
 * attachment-view events to page handlers, then starts loading. Load and submit results both
 * arrive as a ResourceClient status. A Loading status pushes a modal indicator page, and the next
 * non-Loading result pops it, tracked by isForDismissLoading. After a successful submit, the page
 * pops itself, removes itself and the page beneath it, or swaps itself for a details page,
 * depending on IsFromDetails and on whether Data is a string.
 */
using System;
using DaltaLio.Models.Common;
using DaltaLio.Models.HR.Leave;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.HR.Leave.Create;
using DaltaLio.Views.HR.Leave.Submission;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Leave.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyLeaveLieuPage
    {
        private readonly ApplyLeaveLieuViewModel vm;

        /// <summary>
        /// Set while the loading modal is up; result handlers pop a modal only when it is set, so a
        /// result with no earlier Loading status leaves other modals alone.
        /// </summary>
        private bool isForDismissLoading;
        bool _isFromDetails;

        public ApplyLeaveLieuPage(string leaveApplicationId, bool IsFromDetails = false)
        {
            InitializeComponent();

            _isFromDetails = IsFromDetails;
            vm = new ApplyLeaveLieuViewModel(leaveApplicationId);
            vm.SubmitActions += (result) =>
            {
                SubmitResult(result);
            };
            vm.GetDataActions += (result) =>
            {
                GetDataResult(result);
            };
            AddAttachmentView.NewAttachmentAdded += (AttachmentFile attachment) =>
            {
                vm.UpdateAttachments(attachment);
            };
            AttachmentsView.RemoveAttachment += (AttachmentFile attachment) =>
            {
                DeleteFile(attachment);
            };
            AttachmentCount.NavigateToAttachmentList += () =>
            {
                NavigateToAttachmentList();
            };
            // The handlers are attached before loading starts, so any status that OnLoadItem
            // reports reaches GetDataResult.
            vm.OnLoadItem();
            BindingContext = vm;
        }

        private async void DeleteFile(AttachmentFile attachment)
        {
            var result = await DisplayAlert(DaltaLio.Helpers.Constants.StringConstants.DELETE_ATTACHMENT_POPUP_TITLE, DaltaLio.Helpers.Constants.StringConstants.DELETE_ATTACHMENT_CONFIRMATION, "Confirm", "Cancel");
            // The attachment is removed only if the user confirms; Cancel leaves the list
            // unchanged.
            if (result == true)
            {
                vm.OnRemoveAttachment(attachment);
            }
        }

        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var result = await DisplayAlert(DaltaLio.Helpers.Constants.StringConstants.LEAVE_PAGE_POPUP_TITLE, DaltaLio.Helpers.Constants.StringConstants.LEAVE_PAGE_NOT_SAVED_CONFIRMATION, "Confirm", "Cancel");
                if (result == true)
                {
                    await Navigation.PopAsync();
                }
            });
            // Returning true cancels the default back navigation; the page closes only when the
            // user confirms the dialog, which pops it.
            return true;
        }

        public async void NavigateToAttachmentList()
        {
            await Navigation.PushAsync(new AttachmentListPage(vm.FileItems, true));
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
                // The flag is cleared before the pop so that a later result does not try to
                // dismiss the modal a second time; any exception from the pop is swallowed.
                isForDismissLoading = false;
                await Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {
            }
        }

        private async void GetDataResult(ResourceClient<object> result)
        {
            if (isForDismissLoading == true && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            // A load error shows the message and then closes the page, because the form has no
            // data to edit.
            if (result.RequestStatus == RequestStatus.Error)
            {
                await DisplayAlert("Apply Leave", result.Message, "OK");
                await Navigation.PopAsync();
            }
            else if (result.RequestStatus == RequestStatus.Loading)
            {
                OnShowLoadingAsync();
            }
        }

        private async void SubmitResult(ResourceClient<object> result)
        {
            if (isForDismissLoading == true && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            if (result.RequestStatus == RequestStatus.Success)
            {
                // Example: if IsFromDetails is true and Data is a string, the alert is followed by
                // removing two pages; if only one of the two holds, the page is popped.
                if (_isFromDetails || result.Data is string)
                {
                    await DisplayAlert("Success", result.Message, "OK");
                    if (_isFromDetails && result.Data is string)
                    {
                        // Each call removes the current top of the stack, so this page goes first
                        // and then the page beneath it.
                        Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                        Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                    }
                    else
                    {
                        await Navigation.PopAsync();
                    }
                }
                else
                {
                    // This branch runs when the page was not opened from details and Data is not a
                    // string.
                    var result1 = await DisplayAlert("Success", $"{result.Message} View leave?", "View Details", "Cancel");
                    if (result1 == true)
                    {
                        // This page is removed before the details page is pushed, so Back from the
                        // details page skips the form.
                        Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                        // If Data is not a LeaveModel, the id falls back to an empty string.
                        var routeModel = DetailApprovalRouteModel.Default((result.Data as LeaveModel)?.Id ?? "");
                        await Navigation.PushAsync(new LeaveLieuDetailsPage(routeModel));
                    }
                    else
                        await Navigation.PopAsync();
                }
            }
            else if (result.RequestStatus == RequestStatus.Error)
            {
                await DisplayAlert("Apply Leave", result.Message, "OK");
            }
            else
            {
                // Any status other than Success or Error is shown as loading.
                OnShowLoadingAsync();
            }
        }
    }
}
