/*
 * Builds a photo details page around the given PhotoModel. The constructor makes a
 * PhotoDetailsViewModel from the model as the binding context, titles the page with the file name,
 * and wires the secondary button to open the photo's attributes page modally. When the banner
 * image finishes loading, the view model's banner height is recomputed from the display width and
 * the photo's aspect ratio.
 */
using System;
using FFImageLoading.Forms;
using DaltaLio.ViewModels.General.Media;
using DaltaLio.Models.General.Media;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.General.Media
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoDetailsPage : ContentPage
    {
        private double BannerHeight { get; set; }
        private readonly PhotoDetailsViewModel vm;
        public PhotoDetailsPage(PhotoModel mediaModel)
        {
            InitializeComponent();
            BannerHeight = 250;

            Title = mediaModel.FileName;

            // The view model is stored in vm before any handler runs, because both the button
            // handler and the image-success handler read it.
            BindingContext = vm = new PhotoDetailsViewModel(mediaModel);

            CTABtns.SingleSecondaryBtn.Clicked += (sender, args) => OnShowDetailClicked(sender, args);
        }

        private async void OnShowDetailClicked(object sender, EventArgs e)
        {
            // Passing false pushes the attributes page without an animation.
            await Navigation.PushModalAsync(new Attributes.PhotoAttributesPage(vm.PhotoModel), false);
        }

        private void BannerImage_Success(object sender, CachedImageEvents.SuccessEventArgs e)
        {
            double ow = e.ImageInformation.OriginalWidth;
            double oh = e.ImageInformation.OriginalHeight;

            double ratio = ow / oh;
            // A zero-width image gives a ratio of 0, and a zero display width would give no
            // height, so both cases keep the existing banner height.
            if (DeviceDisplay.MainDisplayInfo.Width > 0 && ratio != 0)
            {
                // Scale the display width, in layout units, by the photo's proportions. A 4000x3000 photo gives
                // ratio 1.33, so a display 1080 pixels wide at density 3 yields a height of 270.
                double height = DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density / ratio;
                vm.BannerHeight = height;
            }
        }
    }
}
