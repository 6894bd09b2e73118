// Stand-in for the platform head's implementations of the app's DependencyService interfaces:
// downloads are written to the data folder, everything else a device would do is recorded.
using System.IO;
using System.Net.Http;
using DaltaLio.CustomRenderer;
using Plugin.LocalNotification;
using Xamarin.Forms;

namespace DaltaLio.Host
{
    public class HostFileDownloader : IFileDownloader
    {
        public void DownloadFile(string url, string fileName, int downloadId)
        {
            DownloadFile(new HttpClient().GetByteArrayAsync(url).Result, fileName, downloadId);
        }

        public void DownloadFile(byte[] bytes, string fileName, int downloadId)
        {
            var folder = Path.Combine(PhoneHost.DataFolder, "downloads");
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, fileName);
            File.WriteAllBytes(path, bytes);
            PhoneHost.Record("downloaded " + path);
            NotificationCenter.Current.Show(new NotificationRequest
            {
                NotificationId = downloadId,
                Title = "Download complete",
                Description = fileName,
                ReturningData = path
            });
            MessagingCenter.Send<IFileDownloader>(this, "FinishedDownloading");
        }
    }

    public class HostLocationService : ILocationService
    {
        /// <summary>
        /// A settable switch, true unless a test changes it, stands in here for the device's
        /// location setting.
        /// </summary>
        public static bool GpsAvailable { get; set; } = true;

        public bool IsGpsAvailable() => GpsAvailable;

        public void OpenSettings() => PhoneHost.Record("location settings");
    }

    public class HostToolbarItemBadgeService : IToolbarItemBadgeService
    {
        public void SetBadge(Page page, ToolbarItem item, string value, Color backgroundColor, Color textColor)
        {
            PhoneHost.Record($"badge {page.GetType().Name} {value}");
        }
    }

    public class HostAttachmentService : IAttachmentService
    {
        public void OpenPermissionSettings() => PhoneHost.Record("permission settings");
    }

    public class HostPermissionService : IPermissionService
    {
        public void AskNotificationPermission() => PhoneHost.Record("notification permission");
    }

    public class HostOpenFile : IOpenFile
    {
        public void OpenFile(string path) => PhoneHost.Record("open file " + path);
    }

    public class HostOrientationService : IOrientationService
    {
        public void Portrait() => PhoneHost.Record("portrait");
    }

    public class HostAppVersionGetter : AppVersionGetter
    {
        /// <summary>
        /// Always "1.0" in this stub, not the installed app's version.
        /// </summary>
        public string GetAppVersion() => "1.0";
    }

    public class HostLocalWebBaseUrl : ILocalWebBaseUrl
    {
        public string Get() => "file://" + PhoneHost.DataFolder + "/";
    }

    public class HostDeviceOrientation : IDeviceOrientation
    {
        public void SetFullscreen() => PhoneHost.Record("fullscreen");

        public void ExitFullscreen() => PhoneHost.Record("exit fullscreen");
    }
}
