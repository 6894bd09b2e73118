/*
 * Hosts an image cropper for a profile picture. The view model gets this page as its ICropper
 * along with the source image. When the view model raises CroppedImageSaved, the page hands the
 * image and its bytes to ApplyCroppedImage and pops itself.
 */
using DaltaLio.ViewModels.Common;
using System;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Common
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfileImageCropperPage : ContentPage, ICropper
    {
        ImageCropperViewModel vm;
        public Action<ImageSource, byte[]> ApplyCroppedImage;
        public ProfileImageCropperPage(ImageSource image)
        {
            InitializeComponent();
            BindingContext = vm = new ImageCropperViewModel(this, image);
            vm.CroppedImageSaved += (ImageSource img, byte[] bytes) =>
            {
                ImageCroppingDone(img, bytes);
            };
        }
      
        public async Task<Stream> Crop()
        {
            return await cropper.GetImageAsJpegAsync(90, 300, 300);
        }

        private async void ImageCroppingDone(ImageSource img, byte[] bytes)
        {
            // ApplyCroppedImage must be assigned by the caller before cropping completes, because
            // it is invoked directly.
            ApplyCroppedImage.Invoke(img, bytes);
            await Navigation.PopAsync();
        }

    }
}
