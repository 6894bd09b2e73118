/*
 * Shows a change-shift request's details and reacts to its submission results. The view model
 * raises SubmitActions with each request state, and SubmitResult handles it: Loading opens a modal
 * loading page, while Success or Error shows an alert after closing that loading page if one was
 * opened. The approval container opens approval progress, and the draft secondary button opens the
 * apply page for this request. An update message sets the view model refreshing.
 */
using System;
using DaltaLio.Controls.Details;
using DaltaLio.Models.Common;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.HR.Attendance.Submission;
using DaltaLio.Views.Common;
using DaltaLio.Views.HR.Attendance.Create;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Attendance.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeShiftDetailsPage : ContentPage
    {
        private readonly AttendanceShiftDetailsViewModel vm;
        /// <summary>
        /// Set true when the loading modal is pushed and false when it is popped, so a result only
        /// pops a modal after a loader was shown.
        /// </summary>
        private bool isForDismissLoading;
        public ChangeShiftDetailsPage(DetailApprovalRouteModel routeModel)
        {
            InitializeComponent();
            BindingContext = vm = new AttendanceShiftDetailsViewModel(routeModel);
            vm.SubmitActions += result => { SubmitResult(result); };
            ApprovalContainer.ShowApprovalDetails += isForCancellation => { NavigateToApprovalDetails(isForCancellation); };
            // Any "UpdateAttendanceDetailChanges" message sets the view model refreshing, whatever
            // its payload.
            MessagingCenter.Subscribe<BaseViewModel, AttendanceOvertimeModel>(this, "UpdateAttendanceDetailChanges", (sender, arg) => { vm.IsRefreshing = true; });
            DraftButtons.SecondaryBtn.Clicked += async (sender, args) =>
            {
                await Navigation.PushAsync(new ApplyChangeShiftPage(routeModel.DetailId, true));
            };
        }

        public async void NavigateToAttachmentViewer(AttachmentFile attachment)
        {
            await Navigation.PushModalAsync(new AttachmentViewerPage(new AttachmentWrapperModel(attachment)));
        }

        private async void NavigateToApprovalDetails(bool isForCancellation)
        {
            // The flag picks the cancellation or the approval status list, and each element is
            // cast to ApprovalStatusModel.
            var approvalStatusList = isForCancellation ? vm.AttendanceModel.CancellationStatusList.ConvertAll(x => (ApprovalStatusModel)x) : vm.AttendanceModel.ApprovalStatusList.ConvertAll(x => (ApprovalStatusModel)x);
            await Navigation.PushAsync(new ApprovalProgressDetailPage(approvalStatusList, isForCancellation));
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
                // If the pop throws, for example because no modal is on the stack, the catch below
                // swallows it.
                await Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private async void SubmitResult(ResourceClient<object> result)
        {
            // A repeated Loading result keeps the loader open; any final status closes it first.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            if (result.RequestStatus == RequestStatus.Success)
            {
                await DisplayAlert("Success", result.Message, "OK");
                // Only a string Data payload closes this page after the alert; other success
                // payloads leave it open.
                if (result.Data is string) await Navigation.PopAsync();
            }
            else if(result.RequestStatus == RequestStatus.Error)
            {
                await DisplayAlert("Change Shift Details", result.Message, "OK");
            }
            else
            {
                // Any status other than Success or Error, such as Loading, pushes the loader.
                OnShowLoadingAsync();
            }
        }
    }
}
