/*
 * A list cell for one timesheet entry. Its delete button publishes the entry's GuId through
 * MessagingCenter so that a subscriber elsewhere can remove the entry.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.Models.HR.EmpProjectTimesheet;

namespace DaltaLio.ListItems.HR.Attendance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmpProjectTimesheetCell : ViewCell
    {
        public EmpProjectTimesheetCell()
        {
            InitializeComponent();
        }

        void OnSelectProject(object sender, EventArgs e)
        {
        }

        void Delete_Clicked(object sender, EventArgs e)
        {
            var btn = sender as ImageButton;
            // The button's CommandParameter carries the row's TimesheetItemModel.
            var cell = btn.CommandParameter as TimesheetItemModel;

            // Subscribers must use the same sender type, String argument and message key, or they
            // will not receive this message.
            MessagingCenter.Send<EmpProjectTimesheetCell, String>(this, "DeleteTimesheetRequest", cell.GuId);
        }
    }
}
