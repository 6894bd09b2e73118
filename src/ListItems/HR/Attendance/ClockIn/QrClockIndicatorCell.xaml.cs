/*
 * A list cell whose layout comes entirely from its compiled XAML markup.
 */
using DaltaLio.Models.HR.Attendance;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.HR.Attendance.ClockIn
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class QrClockIndicatorCell : ViewCell
	{

		public QrClockIndicatorCell()
		{
			// Builds the views declared in XAML; without this the cell would stay empty.
			InitializeComponent();
		}
	}
}
