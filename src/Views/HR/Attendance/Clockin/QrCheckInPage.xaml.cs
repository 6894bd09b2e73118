using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Attendance.Clockin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QrCheckInPage : ContentPage
    {
        public QrCheckInPage(string code)
        {
            InitializeComponent();
            codeLabel.Text = code;
        }

        /// <summary>
        /// Called by the platform's camera scanner with the text read from the QR code.
        /// </summary>
        public async Task OnScanResult(string text)
        {
            await Navigation.PopAsync();
            MessagingCenter.Send(this, "QRCodeResult", text);
        }
    }
}
