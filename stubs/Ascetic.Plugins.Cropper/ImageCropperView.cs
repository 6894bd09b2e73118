// Stand-in for Ascetic.Plugins.Cropper's ImageCropperView: a plain view that keeps the photo, the
// border and the mask settings. No image library is at hand, so nothing is cropped or re-encoded:
// GetImageAsJpegAsync returns the bytes of PhotoSource (a stream or a file) as they are.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Ascetic.UI
{
    public abstract class MaskPainter
    {
    }

    public class CircleMaskPainter : MaskPainter
    {
        public double MaskWidth { get; set; }

        public double MaskHeight { get; set; }
    }

    public class ImageCropperView : View
    {
        public static readonly BindableProperty PhotoSourceProperty =
            BindableProperty.Create(nameof(PhotoSource), typeof(ImageSource), typeof(ImageCropperView));

        public static readonly BindableProperty BorderWidthProperty =
            BindableProperty.Create(nameof(BorderWidth), typeof(double), typeof(ImageCropperView), 1d);

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(ImageCropperView), Color.White);

        public static readonly BindableProperty IsDashedProperty =
            BindableProperty.Create(nameof(IsDashed), typeof(bool), typeof(ImageCropperView), false);

        public static readonly BindableProperty DashPatternSpaceProperty =
            BindableProperty.Create(nameof(DashPatternSpace), typeof(double), typeof(ImageCropperView), 0d);

        public static readonly BindableProperty DashPatternStrokeProperty =
            BindableProperty.Create(nameof(DashPatternStroke), typeof(double), typeof(ImageCropperView), 0d);

        public ImageSource PhotoSource
        {
            get => (ImageSource)GetValue(PhotoSourceProperty);
            set => SetValue(PhotoSourceProperty, value);
        }

        public double BorderWidth
        {
            get => (double)GetValue(BorderWidthProperty);
            set => SetValue(BorderWidthProperty, value);
        }

        public Color BorderColor
        {
            get => (Color)GetValue(BorderColorProperty);
            set => SetValue(BorderColorProperty, value);
        }

        public bool IsDashed
        {
            get => (bool)GetValue(IsDashedProperty);
            set => SetValue(IsDashedProperty, value);
        }

        public double DashPatternSpace
        {
            get => (double)GetValue(DashPatternSpaceProperty);
            set => SetValue(DashPatternSpaceProperty, value);
        }

        public double DashPatternStroke
        {
            get => (double)GetValue(DashPatternStrokeProperty);
            set => SetValue(DashPatternStrokeProperty, value);
        }

        public MaskPainter MaskPainter { get; set; }

        /// <summary>
        /// In this stub, quality, width and height are ignored and the bytes keep PhotoSource's own
        /// format, so a PNG comes back as a PNG rather than the JPEG the plugin produces.
        /// </summary>
        public async Task<Stream> GetImageAsJpegAsync(int quality, int width, int height)
        {
            Stream photo;
            switch (PhotoSource)
            {
                case StreamImageSource streamSource:
                    photo = await streamSource.Stream(CancellationToken.None);
                    break;
                case FileImageSource fileSource when File.Exists(fileSource.File):
                    photo = File.OpenRead(fileSource.File);
                    break;
                default:
                    throw new InvalidOperationException("PhotoSource is not a stream or an existing file.");
            }
            var result = new MemoryStream();
            using (photo)
            {
                await photo.CopyToAsync(result);
            }
            result.Position = 0;
            return result;
        }
    }
}
