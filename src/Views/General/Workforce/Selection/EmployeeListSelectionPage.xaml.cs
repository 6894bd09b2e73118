/*
 * Shows a list of employees for the user to pick from, starting from the employees passed in and
 * keeping selection state in a view model. Row taps toggle selection, and a confirmed tap on a
 * frame removes that employee. The OK button publishes the current selection through
 * MessagingCenter and then leaves the page. Scrolling back to the top turns refreshing on.
 */
using System;
using System.Collections.Generic;
using DaltaLio.ListItems.General.Workforce;
using DaltaLio.Models.Common;
using DaltaLio.ViewModels.General.Workforce;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.General.Workforce.Selection
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeListSelectionPage : ContentPage
    {
        readonly EmployeeListSelectionViewModel vm;

        public EmployeeListSelectionPage(IList<EmployeeDetailsModel> selectedEmployees)
        {
            InitializeComponent();
            // The page and its bindings share this one view model, so changes made by the handlers
            // show up in the bound list.
            BindingContext = vm = new EmployeeListSelectionViewModel(selectedEmployees);
            CTABtns.SinglePrimaryBtn.Clicked += (sender, args) => OnOkBtnClicked(sender, args);
        }

        public void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing SelectedItem afterwards keeps the row from staying highlighted, since
            // selection is tracked by the view model.
            vm.ToggleSelectionItem((EmployeeDetailsModel)e.Item);
            ((ListView)sender).SelectedItem = null;
        }

        public void OnOkBtnClicked(object sender, EventArgs ea)
        {
            // Subscribers must match both this sender type and the message name. The message is
            // sent before the page is popped.
            MessagingCenter.Send<EmployeeListSelectionPage, List<EmployeeDetailsModel>>(this, "EmployeeListSelectionChanged", vm.GetSelectedEmployees());
            Navigation.PopAsync();
        }

        async void RemoveEmployee_Tapped(object sender, EventArgs e)
        {
            var tappedItem = ((Frame)sender).BindingContext;
            var employee = (EmployeeDetailsModel)tappedItem;
            // The employee is removed only when the user picks Confirm.
            bool remove = await DisplayAlert("Remove Attendee", "Are you sure you want to remove " + employee.Name + "?", "Confirm", "Cancel");
            if (remove)
            {
                vm.RemoveAttendee(employee);
            }
        }

        void MyListView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // Refreshing is only switched on here, never off.
            if (e.ScrollY == 0 && !vm.EnableRefreshing)
            {
                vm.EnableRefreshing = true;
            }
        }
    }
}
