/*
 * Drives a Xamarin.Forms form for applying a shift change to the application whose id is passed
 * in. The constructor connects the view model's GetDataActions and SubmitActions callbacks to
 * GetDataResult and SubmitResult, then starts the load. Each handler reacts to a request status:
 * it shows or dismisses a modal loading page, alerts on errors, and navigates on success. Both
 * handlers share the isForDismissLoading flag so that a modal is popped only after one was pushed.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.ViewModels;
using DaltaLio.ViewModels.HR.Attendance.Create;
using DaltaLio.Models.Common;
using DaltaLio.Controls.Create.HR;
using DaltaLio.RestApiClient;

namespace DaltaLio.Views.HR.Attendance.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyChangeShiftPage : ContentPage
    {
        private readonly ApplyChangeShiftViewModel vm;
        /// <summary>
        /// Set to true once the loading modal is pushed; the next non-Loading result clears it and
        /// pops the modal.
        /// </summary>
        private bool isForDismissLoading = false;
        bool _isFromDetails = false;

        public ApplyChangeShiftPage(string applicationId, bool IsFromDetails = false)
        {
            InitializeComponent();
            _isFromDetails = IsFromDetails;
            BindingContext = vm = new ApplyChangeShiftViewModel(applicationId);
            // The handlers are attached before OnLoadItem so they receive every status that
            // loading reports.
            vm.SubmitActions += SubmitResult;
            vm.GetDataActions += GetDataResult;

            vm.OnLoadItem();

            ShiftNamePicker.BindingContext = vm;
            DayPicker.BindingContext = vm;
        }

        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
             {
                 if (await DisplayAlert(StringConstants.LEAVE_PAGE_POPUP_TITLE, StringConstants.LEAVE_PAGE_NOT_SAVED_CONFIRMATION, "Confirm", "Cancel"))
                 {
                     await Navigation.PopAsync();
                 }
             });
            // Returning true cancels the default back navigation, so the page pops only if the
            // user confirms the alert.
            return true;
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
                await Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {
                //ignore
            }
        }

        async void GetDataResult(ResourceClient<object> result)
        {
            if (isForDismissLoading)
            {
                // A Loading result leaves the modal in place, so only a final status dismisses it.
                if (result.RequestStatus != RequestStatus.Loading)
                    OnDismissLoadingAsync();
            }

            if (result.RequestStatus == RequestStatus.Error)
            {
                // OK retries the load, and the modal is pushed again when Loading is reported;
                // Cancel leaves the form.
                if (await DisplayAlert("Apply Change Shift", result.Message + " Try Again?", "OK", "Cancel"))
                {
                    vm.OnLoadItem();
                }
                else
                {
                    await Navigation.PopAsync();
                }
            }
            else if (result.RequestStatus == RequestStatus.Loading)
            {
                OnShowLoadingAsync();
            }
        }

        async void SubmitResult(ResourceClient<object> result)
        {
            if (isForDismissLoading)
            {
                if (result.RequestStatus != RequestStatus.Loading)
                    OnDismissLoadingAsync();
            }

            if (result.RequestStatus == RequestStatus.Success)
            {
                // A string result, or opening from the details page, means the details page is
                // refreshed through MessagingCenter instead of offering to open new details.
                if (_isFromDetails || result.Data is string)
                {
                    MessagingCenter.Send(this, "UpdateAttendanceDetailChanges", result.Data);
                    await DisplayAlert("Success", result.Message, "OK");
                    // Each RemovePage takes the current top of the stack, so [List, Details, Form]
                    // becomes [List, Details] and then [List], returning past the stale details
                    // page.
                    if (_isFromDetails && result.Data is string)
                    {
                        Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]); //pop current
                        Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]); //pop attendance details
                    }
                    else
                        await Navigation.PopAsync();
                }
                else if (await DisplayAlert("Success", result.Message + " View change shift?", "View Details", "Cancel"))
                {
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]); //pop form
                    // Falls back to an empty id when the data is not an AttendanceModel.
                    var detailApprovalRouteModel = DetailApprovalRouteModel.Default((result.Data as DaltaLio.Models.HR.Attendance.AttendanceModel)?.Id ?? "");
                    await Navigation.PushAsync(new DaltaLio.Views.HR.Attendance.Submission.ChangeShiftDetailsPage(detailApprovalRouteModel)); //push shift details
                }
                else
                {
                    await Navigation.PopAsync();
                }
            }
            else if (result.RequestStatus == RequestStatus.Error)
            {
                await DisplayAlert("Apply Change Shift", result.Message, "OK");
            }
            else
            {
                // Any status other than Success or Error is treated as still loading.
                OnShowLoadingAsync();
            }
        }

        void OnSelectShiftName(object sender, System.EventArgs e)
        {
            // Tapping the row focuses the picker, which opens its selection list.
            ShiftNamePicker.Focus();
        }

        void OnSelectDay(object sender, System.EventArgs e)
        {
            DayPicker.Focus();
        }
    }
}
