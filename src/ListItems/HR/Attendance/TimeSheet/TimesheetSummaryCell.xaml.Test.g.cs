using global::System;

namespace DaltaLio.ListItems.HR.Attendance.TimeSheet
{
	[global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class TimesheetSummaryCell : global::Xamarin.Forms.ViewCell
	{
		public TimesheetSummaryCell()
		{
			InitializeComponent();
		}
	}
}
