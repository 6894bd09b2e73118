/*
 * Runs a password change screen. The constructor builds the view model, subscribes to its
 * SubmitActions event so each submit result reaches ShowChangePasswordResult, and hooks the
 * floating menu's OpenFabMenu event to a blur overlay. Three tap handlers each switch one password
 * entry between masked and plain text and swap its icon.
 */
using System;
using System.Collections.ObjectModel;
using DaltaLio.Helpers.Enums;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Auth.ChangePassword;
using DaltaLio.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Auth.ChangePassword
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : BaseViewPage<ChangePasswordViewModel>
    {
        public ChangePasswordPage(ObservableCollection<ModuleEnum> modules) : base(new ChangePasswordViewModel())
        {
            // Must run before the next lines, because FABMenu and the other named XAML elements
            // are only assigned here.
            InitializeComponent();
            ViewModel.SubmitActions += ShowChangePasswordResult;
            FABMenu.OpenFabMenu += SetBlur;
            // The caller's module list goes straight to the menu.
            FABMenu.UpdateMenu(modules);
        }

        public void ShowBlurInPage(bool showBlur)
        {
            this.BGBlur.IsVisible = showBlur;
        }

        private void ShowChangePasswordResult(ResourceClient<object> result)
        {
            // The result and this callback go to the base page's SubmitResult, and the callback
            // reads a Message from the value it is given.
            SubmitResult(result, async a =>
            {
                // Navigate user back when the alert is dismissed with Cancel
                if (!await DisplayAlert("Success", a.Message, "Ok", "Cancel"))
                    await Navigation.PopAsync();

                // Runs after either button, including after the page has been popped, so the three
                // entries are emptied in both cases.
                ClearFields();
            });
        }

        /// <summary>
        /// The handler for the menu's open event, passing its flag on to ShowBlurInPage.
        /// </summary>
        private void SetBlur(bool showBlur)
        {
            ShowBlurInPage(showBlur);
        }

        private void ClearFields()
        {
            this.oldpasswordEntry.Text = "";
            this.newpasswordEntry.Text = "";
            this.confirmpasswordEntry.Text = "";
        }

        public void TogglePasswordTapped(object sender, EventArgs args)
        {
            // The entry's own IsPassword value decides the branch, so icon and masking stay
            // paired: masked text switches to visible with the "show" icon.
            if (this.oldpasswordEntry.IsPassword == true)
            {
                this.lgPasswordVisible.Source = "ic_password_show.png";
                this.oldpasswordEntry.IsPassword = false;
            }
            else
            {
                this.lgPasswordVisible.Source = "ic_password_hide.png";
                this.oldpasswordEntry.IsPassword = true;
            }
        }

        public void ToggleNewPasswordTapped(object sender, EventArgs args)
        {
            if (this.newpasswordEntry.IsPassword == true)
            {
                this.lgNewPasswordVisible.Source = "ic_password_show.png";
                this.newpasswordEntry.IsPassword = false;
            }
            else
            {
                this.lgNewPasswordVisible.Source = "ic_password_hide.png";
                this.newpasswordEntry.IsPassword = true;
            }
        }

        public void ToggleConfirmNewPasswordTapped(object sender, EventArgs args)
        {
            if (this.confirmpasswordEntry.IsPassword == true)
            {
                this.lgConfirmPasswordVisible.Source = "ic_password_show.png";
                this.confirmpasswordEntry.IsPassword = false;
            }
            else
            {
                this.lgConfirmPasswordVisible.Source = "ic_password_hide.png";
                this.confirmpasswordEntry.IsPassword = true;
            }
        }
    }
}
