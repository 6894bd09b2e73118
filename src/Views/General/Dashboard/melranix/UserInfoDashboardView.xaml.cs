/*
 * Turns taps on the dashboard's clock-in elements into MessagingCenter messages sent from this
 * view, so subscribers elsewhere handle toggling clock-in options and clicking clock-in.
 */
using DaltaLio.Controls.List;
using DaltaLio.Helpers;
using Xamarin.CommunityToolkit.Converters;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.General.Dashboard.melranix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserInfoDashboardView : ContentView
    {
        public UserInfoDashboardView()
        {
            InitializeComponent();
        }

        void Clock_In_Popup_Tapped(System.Object sender, System.EventArgs e)
        {
            // Subscribers receive this only if they subscribe with UserInfoDashboardView as the
            // sender type and use the same message string.
            MessagingCenter.Send(this, "ToggleClockInOptions");
        }

        void Clock_In_Btn_Tapped(System.Object sender, System.EventArgs e)
        {
            MessagingCenter.Send(this, "UserClockInClicked");
        }
    }
}
