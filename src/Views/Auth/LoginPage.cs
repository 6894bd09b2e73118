/*
 * Runs the login screen. It adapts the layout to the customer build, forwards company choices to
 * the view model, and reacts to login status updates raised by the view model's LoginAction. A
 * Loading status pushes a modal loading page. A later Success or Error status pops that modal.
 * Success then replaces the app's main page and starts inactivity session tracking, while Error
 * shows an alert.
 */
using System;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels;
using DaltaLio.Views.Common;
using DaltaLio.Views.Main;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace DaltaLio.Views.Auth
{
    public partial class LoginPage : BaseViewPage<LoginViewModel>
    {
        /// <summary>
        /// True while the loading modal pushed by OnShowLoadingAsync is expected to be on the
        /// stack. LoginResultAsync checks it so that only a pushed modal is popped.
        /// </summary>
        bool isForDismissLoading;

        public LoginPage() : base(new LoginViewModel())
        {
            InitializeComponent();
            SetupUIBasedOnCustomer();
            // Every status change of a login request reaches LoginResultAsync through this
            // subscription.
            ViewModel.LoginAction += LoginResultAsync;
            versionLabel.Text = $"Version: {DependencyService.Get<CustomRenderer.AppVersionGetter>().GetAppVersion()}";
            footerLabel.Text = StringConstants.COPYRIGHT;
        }

        void SetupUIBasedOnCustomer()
        {
            bool isDaltaLioCustomer = Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.DaltaLio;
            appDesc.Text = isDaltaLioCustomer ? StringConstants.APP_DESCRIPTION : "";
            appPageDesc.IsVisible = isDaltaLioCustomer;
            // Non-DaltaLio builds use a dimmed background with white footer text and a larger
            // 170-unit logo.
            backgroundImg.Source = ImageSource.FromFile(isDaltaLioCustomer ? "bg.png" : "Bg_Home.jpeg");
            backgroundImg.Opacity = isDaltaLioCustomer ? 1 : 0.8;
            logoImg.HeightRequest = isDaltaLioCustomer ? 80 : 170;
            logoImg.WidthRequest = isDaltaLioCustomer ? 80 : 170;
            ipEntryFrame.IsVisible = isDaltaLioCustomer;

            versionLabel.TextColor = isDaltaLioCustomer ? Color.FromHex("#727272") : Color.White;
            footerLabel.TextColor = isDaltaLioCustomer ? Color.FromHex("#727272") : Color.White;

            // Non-DaltaLio builds hide the IP row (row 5), so the company picker and sign-in
            // button move up one row to avoid leaving a 50-unit gap in the eight-row grid.
            Grid.SetRow(companyPickerFrame, isDaltaLioCustomer ? 6 : 5);
            Grid.SetRow(signinFrame, isDaltaLioCustomer ? 7 : 6);
            companyPickerImage.Source = ImageSource.FromFile(isDaltaLioCustomer ? "ic_building.png" : "ic_company.png");

        }

        public async void OnShowLoadingAsync()
        {
            isForDismissLoading = true;
            await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
        }

        public async void OnDismissLoadingAsync()
        {
            try
            {
                isForDismissLoading = false;
                await Navigation.PopModalAsync(false);
            }
            catch (Exception ex)
            {

            }
        }

        void Picker_Selected(object sender, System.EventArgs e)
        {
            // The label mirrors the chosen picker item, and the same text becomes the view model's
            // Customer.
            companyLabel.Text = companyPicker.Items[companyPicker.SelectedIndex];
            ViewModel.Customer = companyPicker.Items[companyPicker.SelectedIndex].ToString();
        }

         public void TogglePasswordTapped(object sender, EventArgs args)
        {
            // Each tap flips masking and swaps the icon. The "show" icon appears while the text is
            // unmasked.
            if (passwordEntry.IsPassword)
            {
                lgPasswordVisible.Source = "ic_password_show.png";

                passwordEntry.IsPassword = false;
            }
            else
            {
                lgPasswordVisible.Source = "ic_password_hide.png";

                passwordEntry.IsPassword = true;
            }
        }

        public void CompanyTapped(object sender, EventArgs args)
        {
            // The visible company row forwards taps to the picker by focusing it, so the picker's
            // selection UI opens.
            companyPicker.Focus();
        }

        public void ForgotPasswordTapped(object sender, EventArgs args)
        {
            Navigation.PushAsync(new ForgotPasswordPage());
        }

        public async void EditSettingTapped(object sender, EventArgs args) { 
        }



        async void LoginResultAsync(ResourceClient<object> result)
        {
            // For example, a Loading update shows the modal and sets the flag. A following Error
            // update finds the flag set and a non-Loading status, so it pops the modal before the
            // alert. Repeated Loading updates never pop it.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            switch (result.RequestStatus)
            {
                case RequestStatus.Success:
                    // Replacing Application.Current.MainPage swaps out the login page and its
                    // navigation stack instead of pushing on top of them.
                    Application.Current.MainPage = new MainPage();

                    await InactivitySessionHelper.Instance.StartTrackSessionAsync();
                    break;
                case RequestStatus.Error:
                   DisplayAlert("Login", result.Message, "OK");
                    break;
                // Loading, and any status other than Success or Error, shows the loading modal.
                default:
                    OnShowLoadingAsync();
                    break;

            }
        }

        async void ReloadCompaniesTapped(object sender, EventArgs e)
        {
            OnShowLoadingAsync();
            // The entered IP text is saved under "base_url" before the database list is requested.
            // Both awaits are wrapped by the loading modal.
            await SecureStorage.SetAsync("base_url", ipEntry.Text);
            await ViewModel.GetDatabases();
            OnDismissLoadingAsync();
        }

        void SubmitLoginResult(ResourceClient<object> result)
        {
            SubmitResult(result, (loginResult) =>
            {
                Application.Current.MainPage = new MainPage();
            });
        }
    }
}
