/*
 * Lets the user pick an employee from a list bound to a relief-staff view model, then broadcasts
 * the choice through MessagingCenter as "EmployeeListSelectionChanged" and pops the page. Tapping
 * a row sends at once, while the button resends the last tapped employee.
 */
using DaltaLio.Controls;
using DaltaLio.Helpers;
using DaltaLio.Models.Common;
using DaltaLio.ViewModels.General.Workforce;
using System;
using Xamarin.Forms;

namespace DaltaLio.Views.General.Workforce.Selection
{
    public partial class StaffListSelectionPage : ContentPage
    {
        /// <summary>
        /// Stays null until a row is tapped, so the button does nothing before a first tap.
        /// </summary>
        public EmployeeDetailsModel SelectedEmployeeDetail;
        private ReliefStaffListSelectionViewModel vm;
        public StaffListSelectionPage()
        {
            InitializeComponent();

            BindingContext = vm = new ReliefStaffListSelectionViewModel();
        }

        public void OnItemTapped(object sender, ItemTappedEventArgs ea)
        {
            var review = (EmployeeDetailsModel)ea.Item;
            ((ListView)sender).SelectedItem = ea.Item; //allow viewcell selection

            if (review != null)
            {
                // Stored before sending so the button can resend the same employee.
                SelectedEmployeeDetail = review;
                MessagingCenter.Send(this, "EmployeeListSelectionChanged", SelectedEmployeeDetail);
                Navigation.PopAsync();
            }
        }

        public void SelectEmployeeClicked(object sender, EventArgs ea)
        {
            if (SelectedEmployeeDetail != null)
            {
                MessagingCenter.Send(this, "EmployeeListSelectionChanged", SelectedEmployeeDetail);
                Navigation.PopAsync();
            }
        }

        void MyListView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // Refreshing is switched back on only when the list sits exactly at its top.
            if (e.ScrollY == 0)
            {
                if (vm.EnableRefreshing == false)
                {
                    vm.EnableRefreshing = true;
                }
            }
        }
    }
}
