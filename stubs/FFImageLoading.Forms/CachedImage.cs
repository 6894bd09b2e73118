// Stand-in for FFImageLoading.Forms' CachedImage: a Xamarin.Forms Image with the loader's settings
// kept as properties (nothing is cached or downsampled here). Success is raised on the main thread
// once the new source's size is read, which is when the source is a stream or an existing file
// holding a PNG, JPEG or GIF; for other sources (URLs, app resources) it is not raised.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using FFImageLoading.Cache;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory,
        Disk,
        All,
        None
    }
}

namespace FFImageLoading.Work
{
    public class ImageInformation
    {
        public ImageInformation(int originalWidth, int originalHeight)
        {
            OriginalWidth = originalWidth;
            OriginalHeight = originalHeight;
        }

        public int OriginalWidth { get; }

        public int OriginalHeight { get; }
    }
}

namespace FFImageLoading.Forms
{
    public static class CachedImageEvents
    {
        public class SuccessEventArgs : EventArgs
        {
            public SuccessEventArgs(ImageInformation imageInformation)
            {
                ImageInformation = imageInformation;
            }

            public ImageInformation ImageInformation { get; }
        }
    }

    public class CachedImage : Image
    {
        public static readonly BindableProperty ErrorPlaceholderProperty =
            BindableProperty.Create(nameof(ErrorPlaceholder), typeof(ImageSource), typeof(CachedImage));

        public static readonly BindableProperty CacheTypeProperty =
            BindableProperty.Create(nameof(CacheType), typeof(CacheType), typeof(CachedImage), CacheType.All);

        public static readonly BindableProperty DownsampleToViewSizeProperty =
            BindableProperty.Create(nameof(DownsampleToViewSize), typeof(bool), typeof(CachedImage), false);

        public event EventHandler<CachedImageEvents.SuccessEventArgs> Success;

        /// <summary>
        /// In this stub the placeholder is stored but never shown: when a source fails to load,
        /// nothing replaces it. FFImageLoading shows this placeholder instead.
        /// </summary>
        public ImageSource ErrorPlaceholder
        {
            get => (ImageSource)GetValue(ErrorPlaceholderProperty);
            set => SetValue(ErrorPlaceholderProperty, value);
        }

        public CacheType CacheType
        {
            get => (CacheType)GetValue(CacheTypeProperty);
            set => SetValue(CacheTypeProperty, value);
        }

        public bool DownsampleToViewSize
        {
            get => (bool)GetValue(DownsampleToViewSizeProperty);
            set => SetValue(DownsampleToViewSizeProperty, value);
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == SourceProperty.PropertyName)
            {
                ReadSize(Source);
            }
        }

        private async void ReadSize(ImageSource source)
        {
            ImageInformation information;
            try
            {
                using (var stream = await Open(source))
                {
                    information = stream == null ? null : ReadHeader(stream);
                }
            }
            catch (Exception)
            {
                return;
            }
            if (information == null)
            {
                return;
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                if (source == Source)
                {
                    Success?.Invoke(this, new CachedImageEvents.SuccessEventArgs(information));
                }
            });
        }

        private static Task<Stream> Open(ImageSource source)
        {
            switch (source)
            {
                case StreamImageSource streamSource:
                    return streamSource.Stream(CancellationToken.None);
                case FileImageSource fileSource when File.Exists(fileSource.File):
                    return Task.FromResult<Stream>(File.OpenRead(fileSource.File));
                default:
                    return Task.FromResult<Stream>(null);
            }
        }

        private static ImageInformation ReadHeader(Stream stream)
        {
            var bytes = new MemoryStream();
            stream.CopyTo(bytes);
            var data = bytes.ToArray();
            int BigEndian(int at) => (data[at] << 8) | data[at + 1];

            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                return new ImageInformation((BigEndian(16) << 16) | BigEndian(18), (BigEndian(20) << 16) | BigEndian(22));
            }
            if (data.Length >= 10 && data[0] == 'G' && data[1] == 'I' && data[2] == 'F')
            {
                return new ImageInformation(data[6] | (data[7] << 8), data[8] | (data[9] << 8));
            }
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                var at = 2;
                while (at + 9 < data.Length && data[at] == 0xFF)
                {
                    var marker = data[at + 1];
                    var isFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (isFrame)
                    {
                        return new ImageInformation(BigEndian(at + 7), BigEndian(at + 5));
                    }
                    at += 2 + BigEndian(at + 2);
                }
            }
            return null;
        }
    }
}
