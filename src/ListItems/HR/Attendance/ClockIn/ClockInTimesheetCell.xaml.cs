/*
 * Timesheet list cell whose location button opens the device's map app at a clocking transaction's
 * coordinates; any failure along the way ends in one alert.
 */
using DaltaLio.Models.HR.Attendance;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.HR.Attendance.ClockIn
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClockInTimesheetCell : Frame
    {
        public ClockInTimesheetCell()
        {
            InitializeComponent();    
        }

        async void OnLocationTapped(object sender, System.EventArgs e)
        {
            var view = (ImageButton)sender;

            await view.ScaleTo(0.9, 50);
            // Snaps back to full size right after the 50 ms shrink to 0.9, giving a brief press
            // effect.
            view.Scale = 1;

            // Disabled while the map opens so repeat taps can't start another open; re-enabled
            // after the try/catch either way.
            view.IsEnabled = false;
            try
            {
                var trx = view.CommandParameter as EmployeeClockingTransactionModel;
                if (!trx.HasValidAddress())
                {
                    // Caught below, so the user sees the same no-maps alert.
                    throw new System.Exception("Unable to plot address!");
                }
                
                // Missing coordinates fall back to 0.
                var location = new Location
                {
                    Latitude = trx.Latitude ?? 0,
                    Longitude = trx.Longitude ?? 0
                };
                await Map.OpenAsync(location);
            }
            catch (System.Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Timesheet", "No maps application found. Please install a map application.", "OK");
            }
            view.IsEnabled = true;
        }

        void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {

        }
    }
}
