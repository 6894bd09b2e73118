/*
 * Shows one file resource on a page bound to a view model built from the given model, and lets the
 * user close the modal, share the file's download link, download it or open it full screen. The
 * constructor keeps both the view model and the model. Sharing and full screen read the model
 * directly, while downloading asks for storage-write permission, sends a progress message and then
 * hands off to the view model.
 */
using DaltaLio.Helpers;
using DaltaLio.ViewModels.General.Resources;
using DaltaLio.Services;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Models.General.Resources;
using DaltaLio.Models.Common;
using DaltaLio.Controls;
using DaltaLio.Views.Common;

namespace DaltaLio.Views.General.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FileResourcePage : ContentPage
    {
        private readonly FileResourceViewModel vm;
        private readonly FileResourceModel resourceModel;


        public FileResourcePage(FileResourceModel model)
        {
            InitializeComponent();

            // The view model is both the binding context and kept in vm so the download handler
            // can call DownloadFile later.
            BindingContext = vm = new FileResourceViewModel(model);
            Title = model.FileName;
            resourceModel = model;
        }

        private async void OnCloseBtnTapped(object sender, EventArgs args)
        {
            try
            {
                // Pops without animation, and any exception is swallowed so a failed pop does not
                // surface to the user.
                await Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {
            }
        }

        
        private async void ShareClicked(object sender, EventArgs args)
        {
            try
            {
                ShareTextRequest parameter = new ShareTextRequest
                {
                    Uri = resourceModel.DownloadLink,
                    Title = resourceModel.FileName
                };
                // The download link is shared as the Uri, with the file name as the title.
                await Share.RequestAsync(parameter);
            }
            catch (Exception ex)
            {
                // nameof(Resources) gives the text "Resources" as the alert title.
                await DisplayAlert(nameof(Resources), ex.Message, "OK");
            }
        }

        //Download
        private async void DownloadClicked(object sender, EventArgs args)
        {
            // The download only starts when the status is Granted; any other status shows the
            // alert instead.
            var status = await Permissions.RequestAsync<Permissions.StorageWrite>();
            if (status == PermissionStatus.Granted)
            {
                //Start file download in progress
                MessagingCenter.Send<ContentPage>(this, "UpdateDownloadProgressBar");
                // The progress message is sent before DownloadFile is called.
                vm.DownloadFile();
            } else
            {
                // Notify user permission was denied.
                await DisplayAlert("Permission", "Permission is needed to download this file.", "Ok");
            }
        }

        private async void FullScreenClicked(object sender, EventArgs args)
        {
            // Opens the viewer modally, without animation, on a wrapper around the same model.
            await Navigation.PushModalAsync(new AttachmentViewerPage(new AttachmentWrapperModel(resourceModel)), false);
        }
    }
}
