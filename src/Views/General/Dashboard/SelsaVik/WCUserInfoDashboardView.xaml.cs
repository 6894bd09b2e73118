/*
 * Shows a live date and clock on the dashboard and routes taps to the HR request pages. A timer
 * refreshes the clock once a minute. The clock-in taps only broadcast MessagingCenter messages,
 * and the create-request taps push a new page onto the navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Views.HR.Leave.Create;
using DaltaLio.Views.HR.Attendance.Create;
using DaltaLio.Views.HR.Attendance.Create.OvertimeRequest;
using DaltaLio.Views.HR.Claim.Create;
using DaltaLio.Views.HR.Claim;

namespace DaltaLio.Views.General.Dashboard.SelsaVik
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WCUserInfoDashboardView : ContentView
    {
        System.Timers.Timer timer;


        public WCUserInfoDashboardView()
        {
            InitializeComponent();
            // Fill the labels now so they are not blank until the first timer tick, one minute
            // later.
            SetTime();

            timer = new System.Timers.Timer(60 * 1000);
            timer.Elapsed += TimerElapsed;
            timer.Start();
        }

        private void SetTime()
        {
            clockDate.Text = string.Format("{0:dd MMMM yyyy}", DateTime.Now);
            // "hh" is 12-hour with "tt" adding AM/PM, so 14:05 shows as "02:05 PM".
            clockTime.Text = string.Format("{0:hh:mm tt}", DateTime.Now);
        }

        private void TimerElapsed(object source, System.Timers.ElapsedEventArgs e)
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the label updates are
            // marshalled back to the UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                SetTime();
            });
        }

        void Clock_In_Popup_Tapped(object sender, System.EventArgs e)
        {
            // This view only broadcasts the message with itself as sender, and whoever subscribes
            // decides what happens.
            MessagingCenter.Send(this, "ToggleClockInOptions");
        }

        void Clock_In_Btn_Tapped(object sender, System.EventArgs e)
        {
            MessagingCenter.Send(this, "UserClockInClicked");
        }

        async void CreateLeave_Tapped(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new ApplyLeavePage("", false));
        }

        async void CreateLieu_Tapped(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new ApplyLeaveLieuPage("", false));
        }

        async void CreateClaim_Tapped(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new ApplyClaimCountPage(false));
        }

        async void CreateChangeShift_Tapped(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new ApplyChangeShiftPage("", false));
        }

        async void CreateOT_Tapped(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new ApplyOvertimeRequestPage("", false));
        }
    }
}
