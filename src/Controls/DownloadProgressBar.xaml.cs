/*
 * Shows an estimated download progress bar that is driven by messages rather than real byte
 * counts. An "UpdateDownloadProgressBar" message starts a timed loop that creeps the bar toward
 * 90%, and a "FinishedDownloading" message hides the bar and resets it. The IsLoading flag is
 * shared between the two paths: it blocks overlapping loops and lets the finish handler stop a
 * running loop.
 */
using DaltaLio.CustomRenderer;
using DaltaLio.Helpers;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DaltaLio.Controls
{
    public partial class DownloadProgressBar : Frame
    {
        #region Fields
        /// <summary>
        /// True from the first update message until the finish handler runs; the animation loop
        /// reads it on each pass to know when to stop.
        /// </summary>
        private bool IsLoading;
        #endregion

        #region Constructor
        public DownloadProgressBar()
        {
            InitializeComponent();

            MessagingCenter.Subscribe<ContentView>(this, "UpdateDownloadProgressBar", sender =>
            {
                UpdateProgress();
            });

            MessagingCenter.Subscribe<ContentPage>(this, "UpdateDownloadProgressBar", sender =>
            {
                UpdateProgress();
            });

            MessagingCenter.Subscribe<DownloadFileHelper>(this, "FinishedDownloading", sender =>
            {
                FinishedDownload();
            });

            MessagingCenter.Subscribe<IFileDownloader>(this, "FinishedDownloading", async sender =>
            {
                FinishedDownload();
            });

        }
        #endregion

        #region Event Handlers
        private async void UpdateProgress()
        {
            // A repeated update message while a loop is running is ignored, so only one loop
            // animates the bar at a time.
            if (!IsLoading)
            {
                IsLoading = true;
                ParentFrameView.IsVisible = true;

                var ctr = 0.0;
                // Each pass adds 0.05 with a 750 ms animation and then a 2 s pause, so the bar
                // stops just short of full unless a finish message ends the loop sooner.
                while (ctr < 0.90 && IsLoading)
                {
                    ctr += .05;
                    await CustomDownloadProgressBar.ProgressTo(ctr, 750, Easing.Linear);
                    await Task.Delay(2000);
                }
                // If a finish message ended the loop, the frame stays hidden; if the loop ran out
                // on its own, the bar stays visible near 90% until a finish message arrives.
                ParentFrameView.IsVisible = IsLoading;
            }            
        }

        private async void FinishedDownload()
        {
            await Task.Delay(2000);

            ParentFrameView.IsVisible = false;
            CustomDownloadProgressBar.Progress = 0.0;
            // Clearing the flag ends any running loop at its next check and lets a later update
            // message start a new run.
            IsLoading = false;
        }
        #endregion

    }
}
