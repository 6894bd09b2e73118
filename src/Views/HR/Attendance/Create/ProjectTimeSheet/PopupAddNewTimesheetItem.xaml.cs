/*
 * A modal page for entering one timesheet item. The constructor builds the view model from the
 * project list, application id, date and an item, binds it, and fills the project picker. Picking
 * a project stores it in the view model. Save checks the times and the project, passes the built
 * item to the AddNewTimeSheet callback, and closes the page.
 */
using System;
using System.Collections.Generic;
using DaltaLio.Models.HR.EmpProjectTimesheet;
using DaltaLio.ViewModels.HR.Attendance.Create;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Attendance.Create.ProjectTimeSheet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupAddNewTimesheetItem : ContentPage
    {
        /// <summary>
        /// Called once per valid save. It is not null-checked, so it must be assigned before Save
        /// is pressed.
        /// </summary>
        public Action<TimesheetItemModel> AddNewTimeSheet;

        readonly PopupAddNewTimesheetViewModel vm;

        public PopupAddNewTimesheetItem(
            List<TimeSheetProjectTypeModel> projectList,
            string applicationId,
            DateTime applicationDate,
            TimesheetItemModel model)
        {
            InitializeComponent();

            BindingContext = vm = new PopupAddNewTimesheetViewModel(
                projectList,
                applicationId,
                applicationDate,
                model);

            // The picker uses the view model's own list, so SelectedIndex points into the same
            // items the view model holds.
            this.pickerProject.ItemsSource = vm.ProjectList;
        }

        private async void Save_Button_Pressed(object sender, EventArgs e)
        {
            // Equal times fail too, so 09:00 to 09:00 is rejected.
            if (vm.FromTime >= vm.ToTime)
            {
                await Application.Current.MainPage.DisplayAlert(
                    "Apply Time Sheet",
                    "Please set a valid From Time and To Time",
                    "OK");
                return;
            }

            if (vm.SelectedProject == null)
            {
                await Application.Current.MainPage.DisplayAlert(
                    "Apply Time Sheet",
                    "Please select a project",
                    "OK");
                return;
            }

            // The callback runs before the page closes, so the caller gets the item even if the
            // pop throws.
            AddNewTimeSheet(vm.GetTimesheetDto());

            try
            {
                _ = await Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {
            }
        }

        private async void Close_Button_Pressed(object sender, EventArgs e)
        {
            try
            {
                _ = await Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {
            }
        }

        public void OnPickerTapped(object sender, EventArgs e) => pickerProject.Focus();

        private void pickerProject_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            // An index of -1 means nothing is selected, and the earlier SelectedProject is kept.
            if (selectedIndex != -1)
            {
                vm.SelectedProject = (TimeSheetProjectTypeModel)picker.ItemsSource[selectedIndex];
            }
        }
    }
}
