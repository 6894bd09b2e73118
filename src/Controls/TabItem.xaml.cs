/*
 * Shows a tab bar that highlights the tab for the current page and hides tabs for modules missing
 * from the given collection. The constructor sets the theme color before calling
 * SetupSelectedItem, which reads it. A tap broadcasts the tab's ClassId as a "TabBarChanged"
 * message, unless that tab is already selected; the bar never updates its own selection.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabItem : Frame
    {
        string selectedTab = "Home";
        Color themeColor;
        public TabItem(string currentPage, ObservableCollection<ModuleEnum> modules)
        {
            themeColor = Color.FromHex("2dafdc"); 
            InitializeComponent();
            selectedTab = currentPage;
            SetupSelectedItem();
            // A null collection leaves every tab visible, and Home has no module check here.
            if (modules != null)
            {
                if (!modules.Contains(ModuleEnum.Absence))
                {
                    AbsenceStack.IsVisible = false;
                }
                if (!modules.Contains(ModuleEnum.Attendance))
                {
                    AttendanceStack.IsVisible = false; 
                }
                if (!modules.Contains(ModuleEnum.Reimbursement))
                {
                    ClaimStack.IsVisible = false; 
                }
                if (!modules.Contains(ModuleEnum.Payroll))
                {
                    PayrollStack.IsVisible = false; 
                }
            }
        }
        /// <summary>
        /// Each tab compares selectedTab with its own fixed name, so "Claim" colors only the claim
        /// label and swaps only its icon. A name that matches no tab leaves every label gray.
        /// </summary>
        void SetupSelectedItem()
        {
            home_image.Source = selectedTab == "Home" ? "ic_home_1.png" : "ic_home_2.png";
            home_label.TextColor = selectedTab == "Home" ? themeColor :  Color.Gray;
            leave_image.Source = selectedTab == "Absence" ? "ic_calendar_2.png" : "ic_calendar_4.png";
            leave_label.TextColor = selectedTab == "Absence" ?  themeColor : Color.Gray;
            attendance_image.Source = selectedTab == "Attendance" ? "ic_attendance_2.png" : "ic_time_1.png";
            attendance_label.TextColor = selectedTab == "Attendance" ?  themeColor : Color.Gray;
            claim_image.Source = selectedTab == "Claim" ? "ic_claim_1.png" : "ic_claim_2.png";
            claim_label.TextColor = selectedTab == "Claim" ? themeColor : Color.Gray;
            payroll_image.Source = selectedTab == "Payroll" ? "ic_payroll_1.png" : "ic_payroll_2.png";
            payroll_label.TextColor = selectedTab == "Payroll" ? themeColor : Color.Gray;
        }

        private void OnTabTapped(object sender, EventArgs e)
        {
            // This assumes the sender is a StackLayout whose ClassId holds a tab name.
            var selectedItem = ((StackLayout)sender).ClassId;
            // Tapping the current tab sends no message.
            if (selectedTab ==  selectedItem)
            {
                return;
            }
            MessagingCenter.Send(this, "TabBarChanged", selectedItem);
        }
    }
}
