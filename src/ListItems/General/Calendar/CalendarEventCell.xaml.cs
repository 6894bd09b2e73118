/*
 * A Xamarin.Forms list cell whose layout comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.General.Calendar
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarEventCell : ViewCell
    {
		public CalendarEventCell()
		{
			// Builds the XAML-declared views; named elements are null until this runs.
			InitializeComponent();
		}
	}
}
