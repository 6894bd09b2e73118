/*
 * Provides a tappable frame for one EA form year. A tap broadcasts a progress-bar update, tells
 * the host that a download has started, and gives the view model the frame's ClassId as the
 * selected year.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.ViewModels.HR.Payroll;

namespace DaltaLio.Views.HR.Payroll
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EAFormPage : Frame
    {
        public Action DownloadEAFormStarted;
        public Action<string> ShowNoPermission;

        EAFormViewModel vm;

        public EAFormPage()
        {
            InitializeComponent();
            this.BindingContext = vm = new EAFormViewModel();

            vm.ShowNoPermission = (msg) =>
            {
                // The host must assign ShowNoPermission before the view model raises it.
                ShowNoPermission.Invoke(msg);
            };
        }

        public void OnFrameTapped(object sender, EventArgs e)
        {
            MessagingCenter.Send<ContentView>(this, "UpdateDownloadProgressBar");

            DownloadEAFormStarted.Invoke();

            Frame item = (sender as Frame);
            string selectedYear = item.ClassId;

            vm.SelectedYear = selectedYear;
        }
    }
}
