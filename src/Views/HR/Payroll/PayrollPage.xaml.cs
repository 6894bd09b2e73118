/*
 * Builds the payroll screen around a PayrollViewModel, which serves as binding context and reloads
 * employee details each time the page appears. A tab bar is filled only for one customer type. The
 * floating action menu toggles a blur overlay. The payout and EA form content views raise download
 * and permission events, which the page turns into toasts and alerts. Notification permission is
 * requested from the constructor.
 */
using DaltaLio.CustomRenderer.Fab;
using DaltaLio.Models;
using System;
using System.Collections.ObjectModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using DaltaLio.ViewModels.HR.Payroll;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using Xamarin.CommunityToolkit.Extensions;
using Plugin.LocalNotification;
using DaltaLio.Helpers;

namespace DaltaLio.Views.HR.Payroll
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PayrollPage : ContentPage
    {
        PayrollViewModel vm;
        public PayrollPage(ObservableCollection<Helpers.Enums.ModuleEnum> modules)
        {
            InitializeComponent();
            On<iOS>().SetUseSafeArea(true);
            // Kept in a field so OnAppearing can reach the same view model the bindings use.
            BindingContext = vm = new PayrollViewModel();
            Title = "Payroll";

            // The same check guards the tab insertion below, so any other customer gets a hidden,
            // empty bar.
            TabBarItems.IsVisible = Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.DaltaLio;
            if (Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.DaltaLio)
            {
                DaltaLio.Controls.TabItem item_payroll = new DaltaLio.Controls.TabItem("Payroll", modules);
                TabBarItems.Children.Add(item_payroll);
            }

            // The menu passes whether it is opening, and the blur overlay's visibility follows
            // that flag.
            FABMenu.OpenFabMenu += (showBlur) =>
            {
                ShowBlurInPage(showBlur);
            };

            FABMenu.UpdateMenu(modules);


            // Event handler to show the toast when download starts
            content_payout.DownloadPayslipStarted += () =>
            {
                ShowToastForDownload();
            };

            content_payout.ShowNoPermission += async (msg) =>
            {
                await DisplayAlert("Permission Denied", msg, "OK");
            };

            content_eaform.DownloadEAFormStarted += ShowToastForDownload;
            content_eaform.ShowNoPermission += async (msg) => await DisplayAlert("Permission Denied", msg, "OK");
            PermissionManager.Instance.RequestNotificationPermissions();
        }

        protected override void OnAppearing()
        {
            // Runs on every appearance, not only the first, so returning to the page refreshes the
            // details.
            vm.GetEmployeeDetails();
        }

        public void ShowBlurInPage(bool showBlur)
        {
            BGBlur.IsVisible = showBlur;
        }

        private async void ShowToastForDownload()
        {
            // The toast stays for 3000 milliseconds.
            await this.DisplayToastAsync("Download Started", 3000);
        }
    }
}
