/*
 * List cell whose layout comes wholly from its XAML markup, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Attendance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendanceSubmissionCell : ViewCell
	{
		public AttendanceSubmissionCell ()
		{
            #region INITIALIZE COMPONENT
            // Builds the views declared in the XAML; without it the cell stays empty.
            this.InitializeComponent();
            #endregion
        }
    }
}
