/*
 * Defines a list cell whose layout comes from its companion XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.HR.Attendance.TimeSheet
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TimesheetSummaryDetailCell : ViewCell
    {
        public TimesheetSummaryDetailCell()
        {
            // Builds the XAML-declared views; without this call the cell has no content.
            InitializeComponent();
        }
    }
}
