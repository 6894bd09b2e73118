/*
 * Shows one employee as a tappable calendar frame; a tap hands the employee bound to the gesture's
 * parameter to the RemoveEmployee callback.
 */
using DaltaLio.Models.Common;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.General.Calendar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarEmployeeCell : Frame
    {
        Action<EmployeeDetailsModel> RemoveEmployee;
        public CalendarEmployeeCell()
        {
            InitializeComponent();
        }

        private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
        {
            // The cast throws if the parameter is another type; a null parameter passes through as
            // null.
            EmployeeDetailsModel model = (EmployeeDetailsModel)e.Parameter;
            RemoveEmployee(model);
        }
    }
}
