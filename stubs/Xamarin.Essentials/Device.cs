// Stand-in for the Xamarin.Essentials device readings: location, display size, files, pickers and
// camera. Pickers and the camera hand over the files the start queued (none queued: cancelled).
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync()
        {
            StandIn.Record("location");
            return Task.FromResult(StandIn.Location);
        }

        public static Task<Location> GetLastKnownLocationAsync()
        {
            return Task.FromResult(StandIn.Location);
        }
    }

    public struct DisplayInfo
    {
        public double Width { get; set; }
        public double Density { get; set; }
    }

    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => new DisplayInfo { Width = StandIn.DisplayWidth, Density = StandIn.DisplayDensity };
    }

    public static class FileSystem
    {
        /// <summary>
        /// Here the folder is made under the data folder chosen at start, not the platform's app
        /// cache folder.
        /// </summary>
        public static string CacheDirectory
        {
            get
            {
                var path = Path.Combine(StandIn.DataFolder, "cache");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }

    public class FileResult
    {
        public FileResult(string fullPath, string contentType)
        {
            FullPath = fullPath;
            ContentType = contentType;
        }

        public string FullPath { get; }
        public string ContentType { get; }
        public string FileName => Path.GetFileName(FullPath);

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(FullPath));
    }

    public class PickOptions
    {
        /// <summary>
        /// The library's Images option limits picking to image types. This one sets no types, and
        /// PickAsync ignores its options anyway.
        /// </summary>
        public static PickOptions Images { get; } = new PickOptions();
    }

    public static class FilePicker
    {
        public static Task<FileResult> PickAsync(PickOptions options)
        {
            StandIn.Record("pick file");
            return Task.FromResult(Next(StandIn.PickedFiles));
        }

        public static Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options)
        {
            StandIn.Record("pick files");
            var files = new List<FileResult>();
            while (StandIn.PickedFiles.Count > 0)
                files.Add(Next(StandIn.PickedFiles));
            return Task.FromResult<IEnumerable<FileResult>>(files);
        }

        internal static FileResult Next(Queue<string> queue)
        {
            if (queue.Count == 0)
                return null;
            var path = queue.Dequeue();
            var extension = Path.GetExtension(path).ToLowerInvariant();
            // Only .png and .jpg/.jpeg get an image type. Every other file is typed
            // application/octet-stream.
            return new FileResult(path, extension == ".png" ? "image/png" : extension == ".jpg" || extension == ".jpeg" ? "image/jpeg" : "application/octet-stream");
        }
    }

    public static class MediaPicker
    {
        public static Task<FileResult> CapturePhotoAsync()
        {
            StandIn.Record("camera");
            return Task.FromResult(FilePicker.Next(StandIn.CameraPhotos));
        }
    }
}
