/*
 * Shows payroll payout details bound to a PayoutViewModel it creates, passing the model's
 * no-permission messages and download requests up to the hosting page through public Action
 * fields. A modal month picker sends the chosen month back over MessagingCenter, which sets the
 * model's current date.
 */
using System;
using DaltaLio.CustomRenderer.CustomCalendar;
using DaltaLio.ViewModels.HR.Payroll;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Payroll
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayoutPage : Frame
    {
        PayoutViewModel vm;
        public Action DownloadPayslipStarted;
        public Action<string> ShowNoPermission;

        public PayoutPage()
        {
            InitializeComponent();
            this.BindingContext = vm = new PayoutViewModel();
            // The lambda reads ShowNoPermission when it is called, so the host must assign it
            // before the model reports a permission problem.
            vm.ShowNoPermission = (msg) => ShowNoPermission(msg);
            
            CTABtnsView.BtnWithImgClicked += new Action<object, EventArgs>((s, e) => OnDownloadTapped(s, e));
            MessagingCenter.Subscribe<MonthDatePicker, DateTime>(this, "OnMonthYearSelected", (sender, arg) =>
            {
                vm.CurrentDate = arg;
            });
        }

        public async void OnCalendarTapped(object sender, EventArgs e)
        {
            MonthDatePicker monthDatePicker = new MonthDatePicker(vm.CurrentDate);
            // The picker opens on the current month; its choice returns through the subscription
            // above.
            await Navigation.PushModalAsync(monthDatePicker, false);
        }

        public void OnDownloadTapped(object sender, EventArgs arg)
        {
            // Signals the progress bar first, then the host is notified and the download starts.
            MessagingCenter.Send<ContentView>(this,"UpdateDownloadProgressBar");
            DownloadPayslipStarted();
            vm.DownloadPayslip();
        }
    }
}
