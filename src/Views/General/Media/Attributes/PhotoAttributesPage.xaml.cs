/*
 * Shows a photo model's attributes on a modal page and lets the user download the photo. The page
 * binds to the model directly, while a view model built from the same model does the download. The
 * button event asks for storage-write permission, and only a granted permission leads to the
 * progress message and the download.
 */
using DaltaLio.Models.General.Media;
using DaltaLio.ViewModels.General.Media;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.General.Media.Attributes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoAttributesPage : ContentPage
    {
        private readonly PhotoAttributesViewModel vm;
        public PhotoAttributesPage(PhotoModel mediaModel)
        {
            InitializeComponent();
            // Bindings read the photo model itself, not the view model.
            BindingContext = mediaModel;

            vm = new PhotoAttributesViewModel(mediaModel);

            CTABtnsView.BtnWithImgClicked += (sender, args) => DownloadClicked(sender, args);
        }

        private async void OnCloseBtnTapped(object sender, EventArgs args)
        {
            try
            {
                // Closes without animation. Any exception is swallowed, so the tap cannot crash
                // the page.
                await Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {
            }
        }


        private async void DownloadClicked(object sender, EventArgs args)
        {
            var status = await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.StorageWrite>();

            if (status == PermissionStatus.Granted)
            {
                // The message goes out before the download begins, so subscribers can show
                // progress from the start.
                MessagingCenter.Send<ContentPage>(this, "UpdateDownloadProgressBar");
                vm.DownloadFile();
            }
            else
            {
                await DisplayAlert("Permission", "Permission is needed to download this file.", "Ok");
            }
        }
    }
}
