/*
 * Shows an overtime request's details and reacts to events from its view model and child controls.
 * Submission results arrive through SubmitResult, which pushes a loading modal while a request is
 * pending, pops it when a later status arrives, then alerts the user. The isForDismissLoading flag
 * pairs each pushed loading modal with one pop. The approval container opens the approval progress
 * page, and the draft secondary button opens the edit page.
 */
using DaltaLio.Controls.Buttons;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.HR.Attendance.Submission;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Models.Common;
using DaltaLio.Views.Common;
using DaltaLio.Views.HR.Attendance.Create.OvertimeRequest;

namespace DaltaLio.Views.HR.Attendance.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OvertimeRequestDetailsPage : ContentPage
    {
        AttendanceOvertimeDetailsViewModel vm;
        /// <summary>
        /// True only while a loading modal pushed by OnShowLoadingAsync is expected to be on the
        /// stack.
        /// </summary>
        bool isForDismissLoading = false;
        public OvertimeRequestDetailsPage(DetailApprovalRouteModel routeModel)
        {
            InitializeComponent();

            BindingContext = vm = new AttendanceOvertimeDetailsViewModel(routeModel);

            vm.SubmitActions += (result) => SubmitResult(result);

            ApprovalContainer.ShowApprovalDetails += (bool isForCancellation) => NavigateToApprovalDetails(isForCancellation);

            DraftButtons.SecondaryBtn.Clicked += async (sender, args) => await Navigation.PushAsync(new ApplyOvertimeRequestPage(routeModel.DetailId, true));
        }

        private async void NavigateToApprovalDetails(bool isForCancellation)
        {
            // Picks the cancellation or approval list; the "as" cast turns any item that isn't an
            // ApprovalStatusModel into null.
            List<ApprovalStatusModel> data = isForCancellation ? vm.AttendanceModel.CancellationStatusList.ConvertAll(x => x as ApprovalStatusModel) : vm.AttendanceModel.ApprovalStatusList.ConvertAll(x => x as ApprovalStatusModel);

            await Navigation.PushAsync(new ApprovalProgressDetailPage(data, isForCancellation));
        }

        public async void OnShowLoadingAsync()
        {
            isForDismissLoading = true;
            await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
        }

        public async void OnDismissLoadingAsync()
        {
            // Any failure while popping the modal is swallowed.
            try
            {
                isForDismissLoading = false;
                await Navigation.PopModalAsync(false);
            }
            catch (Exception) { }
        }

        private async void SubmitResult(ResourceClient<object> result)
        {
            // Dismisses only if a loading modal was shown and this result is no longer Loading, so
            // a repeated Loading result keeps it open.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            switch (result.RequestStatus)
            {
                case RequestStatus.Success:
                    await DisplayAlert("Success", result.Message, "OK");
                    // On success the page closes only when the data is a string.
                    if (result.Data is string)
                    {
                        await Navigation.PopAsync();
                    }
                    break;
                case RequestStatus.Error:
                    await DisplayAlert("Overtime Details", result.Message, "OK");
                    break;
                // Any other status, such as Loading, shows the loading modal.
                default:
                    OnShowLoadingAsync();
                    break;
            }
        }
    }
}
