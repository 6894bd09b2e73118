/*
 * Shows an image to crop. When CropCommand runs it asks the ICropper for the cropped stream,
 * copies it into a byte array, exposes it as ResultPhotoSource and hands both the source and the
 * bytes to CroppedImageSaved.
 */
using DaltaLio.Views.Common;
using System;
using System.IO;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Common
{
    public class ImageCropperViewModel : BaseViewModel
    {
        public Action<ImageSource, byte[]> CroppedImageSaved;

        private ImageSource _currentImage;  
        public ICommand CropCommand { get; }

        private ImageSource resultPhotoSource { get; set; }
        public ImageSource ResultPhotoSource
        {
            get => resultPhotoSource;
            set
            {
                resultPhotoSource = value;
                OnPropertyChanged(nameof(ResultPhotoSource));
            }
        }

        public ImageSource CurrentImage
        {
            get => _currentImage;
            set
            {
                _currentImage = value;
                OnPropertyChanged(nameof(CurrentImage));
            }
        }

        public ImageCropperViewModel(ICropper cropper, ImageSource img)
        {
            CurrentImage = img;

            // The command captures the cropper passed to the constructor; CroppedImageSaved must
            // be assigned before it runs, since Invoke on a null delegate throws.
            CropCommand = new Command(async () =>
            {
                var result = await cropper.Crop();
                var cropped = result;

                // The using declaration disposes the memory stream at the end of the lambda, after
                // ToArray has copied its bytes.
                using var memoryStream = new MemoryStream();
                cropped.CopyTo(memoryStream);
                var image = memoryStream.ToArray();

                // The image source reads a fresh stream over the bytes copied from the cropped stream.
                ResultPhotoSource = ImageSource.FromStream(() => new MemoryStream(image));

                CroppedImageSaved.Invoke(ResultPhotoSource, image);
            });
        }
    }
}
