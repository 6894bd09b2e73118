/*
 * Lists attendance submissions in an infinite-scrolling list and keeps that list current through
 * MessagingCenter messages sent by other view models. The constructor creates the view model,
 * wires the list's cell template, tap handler and empty-view button, and registers the update,
 * delete, submit and create subscriptions once. Date-filter subscriptions are added in OnAppearing
 * and removed in OnDisappearing, so they are active only while the page is visible. Tapping a row
 * opens either an edit form (draft) or a details page, chosen by the item's type. The filter
 * button opens a modal status filter whose result re-filters the view model and refreshes the
 * toolbar badge.
 */
using System;
using DaltaLio.ViewModels.HR.Attendance.Submission;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Views.HR.Attendance.Create;
using DaltaLio.ListItems.Attendance;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.Models.Filter;
using System.Collections.ObjectModel;
using DaltaLio.Views.Filter;
using DaltaLio.Views.HR.Attendance.EmpProjectTimesheet;
using DaltaLio.Models.HR.EmpProjectTimesheet;
using DaltaLio.Models.Common;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Filter;
using DaltaLio.Views.HR.Attendance.Create.OvertimeRequest;

namespace DaltaLio.Views.HR.Attendance.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendanceSubmissionPage : ContentPage
    {
        readonly AttendanceSubmissionViewModel vm;
        /// <summary>
        /// Guards against double taps. It is cleared while a tapped item's page is being pushed and
        /// set again once the push finishes.
        /// </summary>
        bool _canNavigate;

        public AttendanceSubmissionPage()
        {
            _canNavigate = true;
            InitializeComponent();
            BindingContext = vm = new AttendanceSubmissionViewModel();
            // Runs after BindingContext is set, because the list's content is bound to the same vm
            // instance.
            SetupInfiniteListview();
            // Called with the default false, so only the once-per-page subscriptions are
            // registered here.
            InitializeSubscribers();
        }

        private void SetupInfiniteListview()
        {
            CustomInfiniteListRefreshView.Content.BindingContext = vm;
            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() => new AttendanceSubmissionCell());
            CustomInfiniteListRefreshView.CellItemTapped += (object sender, ItemTappedEventArgs args) => Handle_ItemTapped(sender, args);
            CustomInfiniteListRefreshView.EmptyView.CreateButtonClicked += (object sender, EventArgs args) => Change_Shift_Clicked(sender, args);
        }

        /// <summary>
        /// The flag picks which subscription set is registered. With false (the constructor), the
        /// update, delete, submit and create messages are registered. With true (each OnAppearing),
        /// only the date-filter messages are registered, and OnDisappearing removes them, so
        /// repeated appearances do not stack handlers.
        /// </summary>
        public void InitializeSubscribers(bool isFromAppearing = false)
        {
            if (!isFromAppearing)
            {
                // Several subscriptions share this message name with different payload types.
                // MessagingCenter keys on the sender and argument types, so each lambda receives
                // only its own model type.
                MessagingCenter.Subscribe<BaseViewModel, AttendanceOvertimeModel>(this, "UpdateAttendanceDetailChanges", (sender, arg) =>
                {
                    // Update and submit messages pass type 0 to EditItem, and the delete messages
                    // pass type 1.
                    vm.EditItem(arg, type: 0);
                });

                MessagingCenter.Subscribe<BaseViewModel, AttendanceShiftModel>(this, "UpdateAttendanceDetailChanges", (sender, arg) =>
                {
                    vm.EditItem(arg, type: 0);
                });

                MessagingCenter.Subscribe<BaseViewModel, ProjectTimeSheetModel>(this, "UpdateAttendanceDetailChanges", (sender, arg) =>
                {
                    // Status is overwritten with ApprovalStatus before the item is handed to
                    // EditItem.
                    arg.Status = arg.ApprovalStatus;
                    // Converts decimal hours to whole minutes. For example, 7.5 gives 0.5 * 60 =
                    // 30, so the duration is 7h30m. A value of 7.26 gives 15.6, which the int cast
                    // truncates to 15 minutes. A whole value such as 8.0 takes the else branch and
                    // gives 8h.
                    var minuteIfAny = Math.Round((arg.TotalDuration - Math.Truncate(arg.TotalDuration)) * 60, 2);
                    if (minuteIfAny > 0)
                    {
                        arg.Duration = new TimeSpan((int)arg.TotalDuration, (int)minuteIfAny, 0);
                    }
                    else
                    {
                        arg.Duration = new TimeSpan((int)arg.TotalDuration, 0, 0);
                    }
                    vm.EditItem(arg, type: 0);
                });

                MessagingCenter.Subscribe<BaseViewModel, AttendanceModel>(this, "DeleteAttendanceDetailChanges", (sender, arg) =>
                {
                    vm.EditItem(arg, type: 1);
                });

                MessagingCenter.Subscribe<BaseViewModel, AttendanceModel>(this, "DeleteProjectTimeSheetDetailChanges", (sender, arg) =>
                {
                    vm.EditItem(arg, type: 1);
                });

                MessagingCenter.Subscribe<BaseViewModel, AttendanceOvertimeModel>(this, "SubmitOTDetailChanges", (sender, updatedModel) =>
                {
                    vm.EditItem(updatedModel, type: 0);
                });

                MessagingCenter.Subscribe<BaseViewModel, AttendanceShiftModel>(this, "SubmitChangeShiftDetailChanges", (sender, updatedModel) =>
                {
                    vm.EditItem(updatedModel, type: 0);
                });

                MessagingCenter.Subscribe<BaseViewModel, AttendanceTimeSheetModel>(this, "SubmitTimesheetDetailChanges", (sender, updatedModel) =>
                {
                    vm.EditItem(updatedModel, type: 0);
                });

                MessagingCenter.Subscribe<BaseViewModel, AttendanceModel>(this, "CreateAttendanceChanges", (sender, arg) =>
                {
                    // A newly created item goes to the top of the list, and IsEmpty is cleared so
                    // the list no longer reports being empty.
                    vm.Items.Insert(0, arg);
                    vm.IsEmpty = false;
                });
            }
            else
            {
                MessagingCenter.Subscribe<DateRangeFilterViewModel, DateTime>(this, "FromDateFilterChanged", (sender, arg) =>
                {
                    // Each date message changes only its own end of the range and passes null for
                    // the other.
                    vm.OnFilterChange(startDate: arg, endDate: null);
                });
                MessagingCenter.Subscribe<DateRangeFilterViewModel, DateTime>(this, "ToDateFilterChanged", (sender, arg) =>
                {
                    vm.OnFilterChange(startDate: null, endDate: arg);
                });
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            InitializeSubscribers(true);
            // The badge reflects the view model's current filter count each time the page appears.
            Device.BeginInvokeOnMainThread(() =>
            {
                ToolbarBadgeHelper.AddBadgeInToolbar(this, vm.FilterNotif);
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<DateRangeFilterViewModel, DateTime>(this, "FromDateFilterChanged");
            MessagingCenter.Unsubscribe<DateRangeFilterViewModel, DateTime>(this, "ToDateFilterChanged");
            // Resets the badge to "0" while the page is not shown.
            ToolbarBadgeHelper.AddBadgeInToolbar(this, "0");
        }

        protected override bool OnBackButtonPressed()
        {
            // These unsubscriptions run only on a hardware or software back press. The base result
            // is returned so the default back navigation still happens.
            MessagingCenter.Unsubscribe<BaseViewModel, AttendanceOvertimeModel>(this, "UpdateAttendanceDetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, AttendanceShiftModel>(this, "UpdateAttendanceDetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, AttendanceModel>(this, "DeleteAttendanceDetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, AttendanceOvertimeModel>(this, "SubmitOTDetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, AttendanceShiftModel>(this, "SubmitChangeShiftDetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, AttendanceTimeSheetModel>(this, "SubmitTimesheetDetailChanges");
            MessagingCenter.Unsubscribe<BaseViewModel, AttendanceModel>(this, "CreateAttendanceChanges");

            return base.OnBackButtonPressed();
        }

        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }

            // Taps that arrive while a push is still in progress are ignored.
            if (_canNavigate)
            {
                _canNavigate = false;
                // The list's items are expected to be AttendanceModel, and any other type fails
                // this cast.
                var model = (AttendanceModel)e.Item;
                // Change-shift and project-timesheet items get their own pages, and every other
                // item is treated as an overtime request. In each branch, a DRAFT item opens its
                // apply form by Id for editing, and any other status opens a details page built
                // from DetailApprovalRouteModel.Default.
                if (model.IsChangeShiftType)
                {
                    if (model.Status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT))
                    {
                        await Navigation.PushAsync(new ApplyChangeShiftPage(model.Id));
                    }
                    else
                    {
                        await Navigation.PushAsync(new ChangeShiftDetailsPage(DetailApprovalRouteModel.Default(model.Id)));
                    }
                }
                else if (model.IsProjectTimesheetType)
                {
                    if (model.Status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT))
                    {
                        await Navigation.PushAsync(new ApplyProjectTimesheetPage(model.Id));
                    }
                    else
                    {
                        await Navigation.PushAsync(new ProjectTimeSheetDetailsPage(DetailApprovalRouteModel.Default(model.Id)));
                    }
                }
                else
                {
                    if (model.Status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT))
                    {
                        await Navigation.PushAsync(new ApplyOvertimeRequestPage(model.Id));
                    }
                    else
                    {
                        await Navigation.PushAsync(new OvertimeRequestDetailsPage(DetailApprovalRouteModel.Default(model.Id)));
                    }
                }
                // Navigation is re-enabled only after the push completes, and the selection is
                // cleared so the same row can be tapped again.
                _canNavigate = true;
                ((ListView)sender).SelectedItem = null;
            }
        }

        protected async void OnFilterBtnTapped(object sender, EventArgs e)
        {
            if (sender == null)
                throw new ArgumentNullException(nameof(sender));

            // The filter page starts from the view model's current status selections.
            var selectedFilterModels = new ReusableFilterPage(vm.SelectedStatusFilters, "", true, false, false);
            // Sends only the new status selections, with both dates null, then redraws the badge
            // from the updated FilterNotif.
            selectedFilterModels.UpdateSelectedFilters += (ObservableCollection<FilterModel> selectedFilters) =>
            {
                vm.OnFilterChange(null, null, selectedFilters);
                ToolbarBadgeHelper.AddBadgeInToolbar(this, vm.FilterNotif);
            };
            // Shown modally without animation.
            await Navigation.PushModalAsync(selectedFilterModels, false);
        }

        async void Change_Shift_Clicked(object sender, EventArgs e)
        {
            // A null id opens a blank change-shift form. This is the
            // empty-state shortcut.
            await Navigation.PushAsync(new ApplyChangeShiftPage(null));
        }
    }
}
