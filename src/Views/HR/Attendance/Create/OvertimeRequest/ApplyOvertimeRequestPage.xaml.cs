/*
 * Runs a page where the user builds a list of overtime requests and submits them. It turns the
 * view model's load and submit statuses into a loading modal, alerts and navigation. The
 * constructor wires the view-model callbacks and starts the load. List cells reach the page
 * through MessagingCenter messages to delete or edit an item. Adding or editing opens a modal
 * popup whose callback hands the item back to the view model, and a shared flag records whether a
 * loading modal is open so that a later result can close it.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.ListItems.Attendance;
using DaltaLio.Models.Common;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.HR.Attendance.Create;
using DaltaLio.Views.HR.Attendance.Submission;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Attendance.Create.OvertimeRequest
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyOvertimeRequestPage : ContentPage
    {
        private readonly ApplyOvertimeViewModel vm;
        /// <summary>
        /// Set when the loading modal is pushed and cleared when it is popped, so the result
        /// handlers pop a modal only after one was shown.
        /// </summary>
        private bool isForDismissLoading;
        private bool _isFromDetails;

        //! Constructor
        public ApplyOvertimeRequestPage(string applicationId, bool IsFromDetails = false)
        {
            InitializeComponent();
            _isFromDetails = IsFromDetails;
            BindingContext = vm = new ApplyOvertimeViewModel(applicationId);
            vm.SubmitActions += (result) =>
            {
                SubmitResult(result);
            };
            vm.GetDataActions += (result) =>
            {
                GetDataResult(result);
            };
            // Called after both callbacks are attached so that statuses raised by the load reach
            // the handlers.
            vm.OnLoadItem();
            EmptyView.CreateButtonClicked += (sender, args) =>
            {
                Add_Request_Clicked(sender, args);
            };

            // Both subscriptions are keyed to this page and are removed in OnBackButtonPressed
            // when the page is left with no requests in the list.
            MessagingCenter.Subscribe<OvertimeRequestCell, string>(this, "DeleteOvertimeRequest", (sender, arg) =>
            {
                vm.DeleteItem(arg);
            });

            MessagingCenter.Subscribe<OvertimeRequestCell, OvertimeRequestModel>(this, "UpdateOvertimeRequest", (sender, arg) =>
            {
                NavigateToNewRequest(arg);
            });
        }

        protected override bool OnBackButtonPressed()
        {
            // With at least one request in the list, the back press is consumed by returning true,
            // and a confirmation alert decides whether to pop the page.
            if (vm.Requests != null && vm.Requests.Count > 0)
            {
                // The alert runs on the main thread while the method returns at once, since
                // OnBackButtonPressed must return its bool synchronously.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var result = await DisplayAlert(StringConstants.LEAVE_PAGE_POPUP_TITLE, StringConstants.LEAVE_PAGE_NOT_SAVED_CONFIRMATION, "Confirm", "Cancel");
                    if (result)
                        await Navigation.PopAsync();
                });
                return true;
            }
            MessagingCenter.Unsubscribe<OvertimeRequestCell, string>(this, "DeleteOvertimeRequest");
            MessagingCenter.Unsubscribe<OvertimeRequestCell, OvertimeRequestModel>(this, "UpdateOvertimeRequest");
            return base.OnBackButtonPressed();
        }
        //! Add new request
        void Add_Request_Clicked(object sender, EventArgs e)
        {
            NavigateToNewRequest();
        }

        //! Go to add new popup
        async void NavigateToNewRequest(OvertimeRequestModel requestModel = null)
        {
            // Add_Request_Clicked passes no model, while the UpdateOvertimeRequest message passes
            // the model of the cell being edited.
            var page = new PopupAddNewOTItem(vm.ShiftNameTypes, requestModel);
            page.AddNewOvertime += (otmodel) =>
            {
                // Add item to vm
                vm.AddItem(otmodel);
            };
            await Navigation.PushModalAsync(page, false);
        }


        //! Show loading modal
        public async void OnShowLoadingAsync()
        {
            isForDismissLoading = true;
            await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
        }

        //! Dismiss the loading modal
        public async void OnDismissLoadingAsync()
        {
            try
            {
                isForDismissLoading = false;
                // Any exception from popping is swallowed so this async void method does not throw
                // onto the UI thread.
                await Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {
                return;
            }
        }

        //! Result handler
        async void GetDataResult(ResourceClient<object> result)
        {
            // A Success or Error status first closes a loading modal left open by an earlier
            // Loading status.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            if (result.RequestStatus == RequestStatus.Error)
            {
                var res = await DisplayAlert("Apply Overtime", result.Message + " Try Again?", "OK", "Cancel");
                // Choosing OK retries the load; Cancel leaves the page.
                if (res)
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

        //! Result handler for Submit
        async void SubmitResult(ResourceClient<object> result)
        {
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            if (result.RequestStatus == RequestStatus.Success)
            {
                // Data is broadcast to UpdateAttendanceDetailChanges listeners when the page was
                // opened from details or when the submit returned a string.
                if (_isFromDetails || result.Data is string)
                {
                    MessagingCenter.Send<ApplyOvertimeRequestPage, Object>(this, "UpdateAttendanceDetailChanges", result.Data);
                    await DisplayAlert("Success", result.Message, "OK");
                    if (_isFromDetails && result.Data is string)
                    {
                        // These two calls remove the two topmost stack entries. The stack is read
                        // again before the second call because the first removal shortens it.
                        Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                        Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                    }
                    else await Navigation.PopAsync();
                    
                }
                else
                {
                    // The user may open the new request: this page is removed and a details page
                    // is pushed, routed by the returned AttendanceModel's Id, or by an empty
                    // string if Data is not an AttendanceModel.
                    var res = await DisplayAlert("Success", result.Message + " View overtime request?", "View Details", "Cancel");
                    if (res == true)
                    {
                        //Remove "Apply Overtime" page from the stack
                        Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                        var route = DetailApprovalRouteModel.Default((result.Data as AttendanceModel)?.Id ?? "");
                        await Navigation.PushAsync(new OvertimeRequestDetailsPage(route));
                    }
                    else await Navigation.PopAsync();
                }


            }
            else if (result.RequestStatus == RequestStatus.Error)
            {
                await DisplayAlert("Apply Overtime", result.Message, "OK");
            }
            else
            {
                // Any status other than Success or Error, such as Loading, pushes the loading
                // modal.
                OnShowLoadingAsync();
            }
        }
    }
}
