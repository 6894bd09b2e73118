/*
 * Builds the attendance menu page: a badge view model for the attendance module is bound, a tab
 * bar and its attendance tab appear only for one customer build, and the floating menu receives
 * the module list. Taps from the option list go through OnMenuTapped, which matches the option's
 * class id against page ids and pushes the matching page. The floating menu reports open or
 * closed, and the page shows or hides a blur overlay to match.
 */
using System;
using System.Collections.ObjectModel;
using DaltaLio.Controls;
using DaltaLio.Controls.List;
using DaltaLio.CustomRenderer.Fab;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.ViewModels.Common;
using Xamarin.CommunityToolkit.Behaviors;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Attendance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendanceOptionPage : ContentPage
    {
        /// <summary>
        /// Guards OnMenuTapped so a second tap while a push is being awaited starts no second
        /// navigation.
        /// </summary>
        private bool _canNavigate = true;
        /// <summary>
        /// Kept as a field so OnMenuTapped can read the badge model's approval start date when the
        /// approval page opens.
        /// </summary>
        MenuOptionsBadgeViewModel vm;

        public AttendanceOptionPage(ObservableCollection<ModuleEnum> modules)
        {
            InitializeComponent();
            BindingContext = vm = new MenuOptionsBadgeViewModel(PageNavigationsEnum.PageModules.ATTENDANCE);

            //Show/Hide Tab Bar
            TabBarItems.IsVisible = Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.DaltaLio;

            // Every option tap is routed into OnMenuTapped, so new menu options need a matching
            // case there to navigate.
            OptionCollection.OnClickOption += (option) => OnMenuTapped(option);

            if (Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.DaltaLio)
            {
                //Add tab items
                var attendance = new TabItem("Attendance", modules);
                TabBarItems.Children.Add(attendance);
            }

            //Fab Menu
            FABMenu.OpenFabMenu += (bool showBlur) => ShowBlurInPage(showBlur);
            // The same module list given to the tab item is handed to the floating menu.
            FABMenu.UpdateMenu(modules);
        }

        public void ShowBlurInPage(bool showBlur)
        {
            // Called with the flag from the floating menu's open event, so the overlay is visible
            // exactly while that menu reports it is open.
            BGBlur.IsVisible = showBlur;
        }

        private async void OnMenuTapped(ButtonOptionModel optionModel)
        {
            if (_canNavigate)
            {
                // Cleared before the await, so taps arriving while the page is pushed are ignored.
                _canNavigate = false;
                // Each case compares the tapped option's class id with a page id; an id matching
                // no case pushes nothing and only resets the guard.
                switch (optionModel.OptionClassId)
                {
                    case var id when id == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.APPLY_CHANGE_SHIFT):
                        await Navigation.PushAsync(new Create.ApplyChangeShiftPage(null, false));
                        break;
                    case var id when id == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.APPLY_OT):
                        await Navigation.PushAsync(new Create.OvertimeRequest.ApplyOvertimeRequestPage(null, false));
                        break;
                    case var id when id == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.APPLY_CHANGESHIFT_OT):
                        await Navigation.PushAsync(new Create.ApplyOTChangeShiftPage());
                        break;
                    case var id when id == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.ATTENDANCE_TIMESHEET):
                        await Navigation.PushAsync(new EmpProjectTimesheet.ApplyProjectTimesheetPage(null, false));
                        break;
                    case var id when id == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.SUBMISSION):
                        await Navigation.PushAsync(new Submission.AttendanceSubmissionPage());
                        break;
                    case var id when id == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.APPROVAL):
                        // The null-conditional passes a null start date when the badge model has
                        // not been set.
                        await Navigation.PushAsync(new Approval.AttendanceApprovalListPage(vm.MenuBadgeModel?.ApprovalStartDate));
                        break;
                    case var id when id == PageNavigationsEnum.GetPageId(PageNavigationsEnum.PageNavigations.ATTENDANCE_HISTORY):
                        await Navigation.PushAsync(new Timesheet.TimesheetSummaryListPage());
                        break;
                }
                // Restored after the push completes, re-enabling taps.
                _canNavigate = true;
            }
        }

        /// <summary>
        /// Clockin/ Clockout Option 
        /// </summary>
        private async void OnTopMenuTapped(ButtonOptionModel optionModel)
        {
            // Matches the literal ids "GPS" and "QR"; any other id does nothing, and this path has
            // no tap guard.
            switch (optionModel.OptionClassId)
            {
                case "GPS":
                    await Navigation.PushAsync(new Attendance.Clockin.GpsClockInPage());
                    break;
                case "QR":
                    await Navigation.PushAsync(new Attendance.Clockin.QrCodeClockOptions());
                    break;
            }
        }

        private async void GPS_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Attendance.Clockin.GpsClockInPage());
        }
    }
}
