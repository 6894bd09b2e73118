/*
 * Lets the user open a QR scanner page, either for clocking in or for a tapped clock option, and
 * shows the date and time, refreshed every minute while the page is visible. Scan results come
 * back through MessagingCenter under "QRCodeResult" and go to the view model only when the sender
 * is the scanner this page last opened. The view model reports progress through SubmitActions. A
 * status other than Success or Error pushes a loading modal, and the next non-loading status pops
 * it before an alert shows the message.
 */
using DaltaLio.Models.HR.Attendance;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.HR.Attendance.ClockIn;
using Plugin.LocalNotification;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Attendance.Clockin
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QrCodeClockOptions : ContentPage
    {
        public bool isClockedIn = false;
        public bool isOnBreak = false;
        /// <summary>
        /// Blocks a second scanner push from repeated taps while a navigation is still being
        /// awaited.
        /// </summary>
        bool _canNavigate = true;
        readonly AttendanceQrClockInViewModel vm;
        /// <summary>
        /// Set while the loading modal is on the stack, so SubmitResult pops it only if this page
        /// pushed it.
        /// </summary>
        bool isForDismissLoading;
        QrCheckInPage _scanner;

        System.Timers.Timer timer;
        public QrCodeClockOptions()
        {
            InitializeComponent();

            BindingContext = vm = new AttendanceQrClockInViewModel(true);

            vm.SubmitActions += (result) =>
            {
                SubmitResult(result);
            };

            // The sender check ignores results from any scanner page other than the one stored in
            // _scanner.
            MessagingCenter.Subscribe<QrCheckInPage, string>(this, "QRCodeResult",
                (sender, arg) =>
                {
                    if (sender == _scanner)
                        vm.ProcessRequest(arg);
                });
        }

        protected override void OnAppearing()
        {
            SetTime();

            // A new 60000 ms (one minute) timer is made on each appearance and disposed on
            // disappearance, so no ticks run while the page is hidden.
            timer = new System.Timers.Timer(60000);
            timer.Elapsed += TimerElapsed;
            timer.Start();
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Elapsed -= TimerElapsed;
                timer.Dispose();
                timer = null;
            }
            base.OnDisappearing();
        }

        private void SetTime()
        {
            clockDate.Text = $"{DateTime.Now:dd MMMM, yyyy}";
            clockTime.Text = $"{DateTime.Now:h:mm tt}";
        }

        private void TimerElapsed(object source, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed fires off the UI thread, so label updates are moved onto the main thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                SetTime();
            });
        }

        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }

            var item = (ClockIndicatorModel)e.Item;

            if (!item.IsEnabled) {
                
                return;
            }

            if (_canNavigate)
            {
                _canNavigate = false;
                // _scanner is assigned before the push, so results from this page pass the sender
                // check.
                await Navigation.PushAsync(_scanner = new QrCheckInPage(item.Code));
                ((ListView)sender).SelectedItem = null;
                _canNavigate = true;
            }
        }

        public async void OnShowLoadingAsync()
        {
            isForDismissLoading = true;
            await Navigation.PushModalAsync(new LoadingIndicatorPage(), animated: false);
        }

        public async void OnDismissLoadingAsync()
        {
            try
            {
                isForDismissLoading = false;
                await Navigation.PopModalAsync(animated: false);
            }
            catch (Exception)
            {

            }
        }

        private async void SubmitResult(ResourceClient<object> result)
        {

            // For example, Loading pushes the modal and sets the flag, then a later Success pops
            // it before the alert.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            if (result.RequestStatus == RequestStatus.Success)
            {
                await DisplayAlert("Success", result.Message, "OK");
            }
            else if (result.RequestStatus == RequestStatus.Error)
            {
                await DisplayAlert("Clock In", result.Message, "OK");
            }
            else
            {
                OnShowLoadingAsync();
            }
        }

        async void timesheet_Tapped(object sender, EventArgs e)
        {
            var view = (Frame)sender;

            // Shrinks the frame to 80% over 50 ms, then resets it, as tap feedback.
            await view.ScaleTo(0.8, 50);
            view.Scale = 1;

            await Navigation.PushAsync(new Timesheet.TimesheetSummaryListPage());

        }

        async void clock_in_tapped(object sender, EventArgs e)
        {
            var view = (Frame)sender;
            await view.ScaleTo(0.8, 50);
            view.Scale = 1;

            await Navigation.PushAsync(_scanner = new QrCheckInPage("CLOCKIN"));

        }
    }
}
