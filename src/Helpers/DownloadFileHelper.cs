/*
 * Starts file downloads through the platform IFileDownloader service, shows a local notification
 * and a toast while a download runs, and handles a failed download and opening a finished file.
 * The notification id chosen or passed in at the start is the same id the downloader gets and that
 * CancelDownloadFile later removes, so the caller must pass that same id. Failure also broadcasts
 * a "FinishedDownloading" message through MessagingCenter.
 */
using DaltaLio.CustomRenderer;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Common;
using Plugin.LocalNotification;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DaltaLio.Helpers
{
    /// <summary>
    /// Holds whether a download ended with the file saved.
    /// </summary>
    public class DownloadFileArgs
    {
        public bool FileSaved;

        public DownloadFileArgs(bool fileSaved)
        {
            FileSaved = fileSaved;
        }
    }

    public class DownloadFileHelper
    {
        public static int GetIDForDownloadNotif()
        {
            Random rand = new Random();
            // Returns 0 through 998, so two downloads running at once can get the same
            // notification id.
            return rand.Next(999);
        }

        /// <summary>
        /// The Android notification shows an indeterminate progress bar that does not auto-cancel,
        /// and it stays until CancelDownloadFile or platform code removes it by the same id.
        /// </summary>
        public static async void ShowProgress(string fileName, int downloadId)
        {
            NotificationRequest request = new NotificationRequest
            {
                Android =
                {
                    IconSmallName =
                    {
                        ResourceName = "notif_icon"
                    },
                    IsProgressBarIndeterminate = true,
                    AutoCancel = false,
                    ProgressBarMax = 100,
                    ProgressBarProgress = 30
                },
                iOS =
                {
                    HideForegroundAlert = true
                },
                Silent = true,
                NotificationId = downloadId,
                Title = Constants.Constants.APP_NAME,
                ReturningData = "DOWNLOADING",                
                Description = "Downloading " + fileName
            };

            await NotificationCenter.Current.Show(request);
            await Application.Current.MainPage.DisplayToastAsync("Download Started", 3000);
        }

        public static void DownloadFile(string url, string fileName, int downloadId)
        {
            var downloader = DependencyService.Get<IFileDownloader>();
            // ShowProgress is async void and is not awaited, so the download starts while the
            // notification and toast are still being shown.
            ShowProgress(fileName, downloadId);
            downloader.DownloadFile(url, fileName, downloadId);
        }

        public static void DownloadFile(AttachmentFile file)
        {
            var downloadId = GetIDForDownloadNotif();
            var downloader = DependencyService.Get<IFileDownloader>();
            ShowProgress(file.Name, downloadId);
            downloader.DownloadFile(file.StreamBytes, file.Name, downloadId);
        }

        /// <summary>
        /// This overload shows no progress notification, unlike the two others.
        /// </summary>
        public static void DownloadFile(byte[] bytes, string fileName, int downloadId)
        {
            var downloader = DependencyService.Get<IFileDownloader>();
            downloader.DownloadFile(bytes, fileName, downloadId);
        }

    public static async void CancelDownloadFile(int notifID, string errorMessage)
    {
            // Removes the progress notification and tells subscribers to "FinishedDownloading"
            // that the download is over before the failure alert is shown.
            NotificationCenter.Current.Cancel(new[] { notifID });
            MessagingCenter.Send(new DownloadFileHelper(), "FinishedDownloading"); 
            // A 3-millisecond pause before the alert is displayed.
            await Task.Delay(3);
            await Application.Current.MainPage.DisplayAlert("Download Failed", errorMessage, "OK");
        }

        public static async void OpenFile(string path)
        {
            try
            {
                if(path == null || path == "")
                {
                    // A null or empty path is thrown on purpose, so it gets the same "Unable to
                    // open file" alert as a failed launch.
                    throw new Exception();
                }
                await Launcher.OpenAsync(new OpenFileRequest
                {
                    File = new ReadOnlyFile(path)
                });
            }
            catch (System.Exception ex)
            {
                _ = ex;
                await Application.Current.MainPage.DisplayAlert("File", "Unable to open file", "Cancel");
            }
        }

        public static byte[] ReadFully(Stream input)
        {
            var buffer = new byte[16 * 1024];
            using (var ms = new MemoryStream())
            {
                var read = 0;
                while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
                {
                    ms.Write(buffer, 0, read);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Ordinal, case-sensitive match on Name against every file in the collection.
        /// </summary>
        public bool CheckIfFileAlreadyExists(ObservableCollection<AttachmentFile> files, AttachmentFile newFile)
        {
            var existingFiles = new ObservableCollection<string>(files.Select(p => p.Name));
            foreach(var file in existingFiles)
            {
                if(newFile.Name == file)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
