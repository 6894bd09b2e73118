/*
 * A modal page that collects one overtime entry. A view model built from the passed shift types
 * and request model holds the editable state. The picker writes the chosen shift into it, and Save
 * finalizes the model, passes it to the AddNewOvertime callback, then closes the page.
 */
using DaltaLio.Models.HR.Attendance;
using DaltaLio.ViewModels.HR.Attendance.Create;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Attendance.Create.OvertimeRequest
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupAddNewOTItem : ContentPage
    {
        /// <summary>
        /// The opener assigns this callback. If it is left null, Save closes the page without
        /// passing the entry anywhere.
        /// </summary>
        public Action<OvertimeRequestModel> AddNewOvertime;
        private PopupAddNewOTItemViewModel vm;

        public PopupAddNewOTItem(ObservableCollection<AttendanceShiftTypeModel> shiftTypes, OvertimeRequestModel requestModel)
        {
            InitializeComponent();
            BindingContext = vm = new PopupAddNewOTItemViewModel(shiftTypes, requestModel);

            // The selection handler casts picker items to AttendanceShiftTypeModel, so
            // ShiftNameTypes must hold that type.
            ShiftNamePicker.ItemsSource = vm.ShiftNameTypes;
        }
        private async void Save_Button_Pressed(object sender, EventArgs e)
        {
            // The page stays open after this alert, so the user can pick a shift and press Save
            // again.
            if (vm.SelectedShiftType == null)
            {
                await Application.Current.MainPage.DisplayAlert("Apply Overtime", "Please select a shift name", "OK");
                return;
            }

            if (AddNewOvertime != null)
            {
                // The model is finalized first so the callback receives the completed entry.
                vm.FinalizeOtModel();
                AddNewOvertime(vm.OtModel);
            }

            try
            {
                await Navigation.PopModalAsync(false);
            }
            catch (Exception ex) { }
        }
        private async void Close_Button_Pressed(object sender, EventArgs e)
        {
            try
            {
                await Navigation.PopModalAsync(false);
            }
            catch (Exception ex) { }
        }
        private void OnSelectShiftName(object sender, EventArgs e)
        {
            // Focusing the picker opens its selection list.
            ShiftNamePicker.Focus();
        }
        private void ShiftNamePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            // SelectedIndex is -1 when nothing is selected; the view model then keeps its previous
            // shift.
            if (selectedIndex != -1)
            {
                vm.SelectedShiftType = (AttendanceShiftTypeModel)picker.ItemsSource[selectedIndex];
            }
        }
    }
}
