/*
 * Modal page that binds to a profile view model supplied by the caller, and whose close and OK
 * taps both dismiss it.
 */
using System;
using DaltaLio.ViewModels.General.MyProfile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.MyProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateProfileStatusPage : ContentPage
    {
        private MyProfilePageViewModel vm;

        public UpdateProfileStatusPage(MyProfilePageViewModel myProfilePageViewModel)
        {
            InitializeComponent();
            // Uses the caller's view model instance as the binding context and keeps it in a
            // field, rather than creating a new one.
            BindingContext = vm = myProfilePageViewModel;
        }

        private async void OnCloseBtnTapped(object sender, EventArgs args)
        {
            // Passing false dismisses the modal page without animation.
            await Navigation.PopModalAsync(false);
        }

        private async void OnOkBtnTapped(object sender, EventArgs args)
        {
            await Navigation.PopModalAsync(false);
        }
    }
}
