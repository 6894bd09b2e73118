/*
 * Lets the user build a project timesheet application. It binds a view model created for the given
 * application id, and the user adds, edits and deletes entries through a popup and through
 * messages from list cells. After each change it recomputes the total hours with the date filter
 * control. Load and submit callbacks from the view model show or hide a modal loading indicator,
 * offer a retry on load errors, and choose where to navigate after a successful submit. The
 * isForDismissLoading flag ties the two callbacks together so that only an indicator this page
 * pushed gets popped.
 */
using DaltaLio.Helpers.Constants;
using System;
using System.Threading.Tasks;
using DaltaLio.ViewModels.HR.Attendance.Create;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Linq;
using DaltaLio.Models.HR.EmpProjectTimesheet;
using DaltaLio.ListItems.HR.Attendance;
using DaltaLio.Views.HR.Attendance.Create.ProjectTimeSheet;
using DaltaLio.RestApiClient;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.Controls;
using DaltaLio.Views.HR.Attendance.Submission;
using DaltaLio.Models.Common;
using DaltaLio.Controls.Filter;

namespace DaltaLio.Views.HR.Attendance.EmpProjectTimesheet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyProjectTimesheetPage : ContentPage
    {
        private readonly ApplyProjectTimesheetViewModel vm;
        /// <summary>
        /// Set when OnShowLoadingAsync pushes the loading modal and cleared when it is popped. Both
        /// result handlers check it before dismissing.
        /// </summary>
        private bool isForDismissLoading = false;
        private bool _isFromDetails = false;
        private string applicationId = string.Empty;
        private bool haveLoadData = false;
        public TimesheetItemModel tempModel = new TimesheetItemModel();
        public ApplyProjectTimesheetPage(string applicationId, bool isFromDetails = false)
        {
            InitializeComponent();
            _isFromDetails = isFromDetails;
            this.applicationId = applicationId;
            BindingContext = vm = new ApplyProjectTimesheetViewModel(applicationId);
            // The handlers are attached before OnLoadItem runs, so any status the load reports
            // reaches GetDataResult.
            vm.SubmitActions += SubmitResult;
            vm.GetDataActions += GetDataResult;
            vm.OnLoadItem();
            EmptyView.CreateButtonClicked += (sender, args) =>
            {
                Add_Request_Clicked(sender, args);
            };

            DateFilterView.ActionSelectedDate += SetSelectedDate;
            // A delete message removes the entry by its string key and recomputes the total. An
            // update message reopens the popup with that entry. OnBackButtonPressed removes these
            // subscriptions only when it lets the page close.
            MessagingCenter.Subscribe<EmpProjectTimesheetRequestCell, string>(this, "DeleteTimesheetRequest", (sender, arg) =>
            {
                vm.DeleteItem(arg);
                ComputeTotalTimeForFilter();
            });
            MessagingCenter.Subscribe<EmpProjectTimesheetRequestCell, TimesheetItemModel>(this, "UpdateTimesheetRequest", (sender, arg) =>
            {
                NavigateToNewTimeSheet(arg);
            });
            MessagingCenter.Subscribe<ApplyProjectTimesheetViewModel>(this, "UpdateTimesheetHours", (sender) =>
            {
                ComputeTotalTimeForFilter();
            });
        }
        private void Add_Request_Clicked(object sender, EventArgs e)
        {
            NavigateToNewTimeSheet();
        }
        /// <summary>
        /// A null model opens the popup for a new entry; otherwise the given entry is passed in for
        /// editing. The popup gets a copy of the loaded project list, so it only opens when at
        /// least one project exists. Whatever the popup raises through AddNewTimeSheet goes to
        /// AddItem, and the total is then recomputed.
        /// </summary>
        private async void NavigateToNewTimeSheet(TimesheetItemModel model = null)
        {
            if (vm.ProjectList.Count > 0)
            {
                var vc = new PopupAddNewTimesheetItem(vm.ProjectList.ToList(), applicationId, vm.ApplicationDate,model);
                vc.AddNewTimeSheet += (timesheetModel) =>
                {
                    vm.AddItem(timesheetModel);
                    ComputeTotalTimeForFilter();
                };
                await Task.Delay(500);
                await this.Navigation.PushModalAsync(vc, false);
            }
            else
            {
                await DisplayAlert("Apply Time Sheet", "Project list not found.", "OK");
            }
        }
        /// <summary>
        /// The filter control works out the total from the current Requests, and TotalTime is
        /// copied from it. Call this after every change to Requests, or the shown total goes stale.
        /// </summary>
        private void ComputeTotalTimeForFilter()
        {
            DateFilterView.ActionTimesheets(vm.Requests);
            vm.TotalTime = DateFilterView.TotalWorkingTime;
        }

        private async void SetSelectedDate(DateTime data)
        {
            // Entries belong to one date. For example, with three entries on the 5th and the 6th
            // picked, the user must confirm that the entries are discarded. Then the data is
            // reloaded, the date is set and the list is cleared.
            if (vm.Requests.Count > 0 && data.Date != vm.ApplicationDate.Date)
            {
               var confirm = await DisplayAlert("Apply Employee Time Sheet", "Existing timesheet list would be deleted", "OK", "Cancel");
                if (confirm)
                {
                    vm.OnLoadItem();
                    vm.ApplicationDate = data.Date;
                    vm.Requests.Clear();
                }
                else
                {
                    // On cancel the filter is sent the old date. That re-enters this handler with
                    // a matching date, so the else branch only reassigns it.
                    DateFilterView.ActionSelectedDate(vm.ApplicationDate);
                }
            }
            else
            {
                vm.ApplicationDate = data.Date;
            }
        }
        public void HoursAdded(TimesheetItemModel model)
        {
            vm.UpdateDateTime(model);
            ComputeTotalTimeForFilter();
        }

        public void ProjectSelected(string guid, int projectId)
        {
            vm.SetSelectedProject(guid, projectId);
        }

        protected override bool OnBackButtonPressed()
        {
            // While entries exist, returning true keeps the page open. The confirmation runs on
            // the main thread, and Confirm pops the page. The subscriptions below are skipped on
            // this path.
            if (vm.Requests != null && vm.Requests.Count > 0)
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (await DisplayAlert(StringConstants.LEAVE_PAGE_POPUP_TITLE, StringConstants.LEAVE_PAGE_NOT_SAVED_CONFIRMATION, "Confirm", "Cancel"))
                    {
                        await Navigation.PopAsync();
                    }
                });
                return true;
            }

            MessagingCenter.Unsubscribe<EmpProjectTimesheetRequestCell, string>(this, "DeleteTimesheetRequest");
            MessagingCenter.Unsubscribe<EmpProjectTimesheetRequestCell, TimesheetItemModel>(this, "UpdateTimesheetRequest");
            MessagingCenter.Unsubscribe<ApplyProjectTimesheetViewModel>(this, "UpdateTimesheetHours");
            return base.OnBackButtonPressed(); ;
        }

        public async void OnShowLoadingAsync()
        {
            isForDismissLoading = true;
            await this.Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
        }

        public async void OnDismissLoadingAsync()
        {
            // PopModalAsync can throw when there is no modal to pop; the exception is ignored and
            // the flag is already cleared.
            try
            {
                isForDismissLoading = false;
                await this.Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {
                // Ignore
            }
        }

        /// <summary>
        /// Any status other than Loading dismisses an indicator that was shown earlier. On Error
        /// the user can retry with OnLoadItem or leave the page, and Loading shows the indicator.
        /// </summary>
        async void GetDataResult(ResourceClient<object> result)
        {
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            if (result.RequestStatus == RequestStatus.Error)
            {
                bool confirm2 = await DisplayAlert("Apply Employee Time Sheet", result.Message + " Try Again?", "OK", "Cancel");
                if (confirm2)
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
        /// <summary>
        /// Success and Error first dismiss a shown indicator. Any other status shows it.
        /// </summary>
        async void SubmitResult(ResourceClient<object> result)
        {
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            if (result.RequestStatus == RequestStatus.Success)
            {
                // When the page was opened from details or the data is a string, listeners receive
                // UpdateAttendanceDetailChanges with the result data before the success message is
                // shown.
                if (_isFromDetails || result.Data is string)
                {
                    MessagingCenter.Send<ApplyProjectTimesheetPage, object>(this, "UpdateAttendanceDetailChanges", result.Data);
                    await DisplayAlert("Success", result.Message, "OK");

                    if (_isFromDetails && result.Data is string)
                    {
                        // Each call indexes the stack's current last page, so the two calls remove
                        // the top two pages one after the other. For example, [List, Details,
                        // Apply] becomes [List].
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
                    var confirm = await DisplayAlert("Success", result.Message + " View time sheet?", "View Details", "Cancel");

                    if (confirm)
                    {
                        // The top page is removed, then the details page is pushed. Its id comes
                        // from the returned AttendanceModel, or is empty when Data is not one.
                        Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                        DetailApprovalRouteModel detailApprovalRouteModel = DetailApprovalRouteModel.Default((result.Data as AttendanceModel)?.Id ?? "");
                        await Navigation.PushAsync(new ProjectTimeSheetDetailsPage(detailApprovalRouteModel));
                    }
                    else
                    {
                        await Navigation.PopAsync();
                    }
                }
            }
            else if (result.RequestStatus == RequestStatus.Error)
            {
                await DisplayAlert("Apply Time Sheet", result.Message, "OK");
            }
            else
            {
                OnShowLoadingAsync();
            }
        }
    }
}
