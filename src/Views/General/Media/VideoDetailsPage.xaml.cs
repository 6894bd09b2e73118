/*
 * Plays the video behind a model's YouTube link inside a page. The constructor picks the
 * highest-quality muxed stream through YoutubeExplode and sets its URL as the player source, while
 * a loader stays visible until the media opens or loading fails. Going fullscreen, by the button
 * or on Android by a landscape size, pauses playback and pushes a VideoFullscreen page with the
 * stream and the current position. That page sends "ExitFullscreen" with a position, and this page
 * then resumes from it; isAlreadyFullscreen keeps that subscription alive while this page is
 * covered and stops repeated pushes.
 */
using DaltaLio.CustomRenderer;
using DaltaLio.Models.General.Media;
using System;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using YoutubeExplode;
using YoutubeExplode.Videos.Streams;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.CommunityToolkit.Core;
using DaltaLio.Views.General.Media.Attributes;

namespace DaltaLio.Views.General.Media
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoDetailsPage : ContentPage
    {
        private IOrientationService orientationService = DependencyService.Get<IOrientationService>();
        private readonly VideoModel mediaModel;
        private IVideoStreamInfo streamInfo;
        private TimeSpan prevPosition = TimeSpan.Zero;
        /// <summary>
        /// isFullScreen records whether the last Android size was landscape; isAlreadyFullscreen is
        /// set when the fullscreen page is pushed and cleared when it reports back.
        /// </summary>
        bool isFullScreen, isAlreadyFullscreen;
        public VideoDetailsPage(VideoModel mediaModel)
        {
            InitializeComponent();
            Title = mediaModel.Subject;
            this.mediaModel = mediaModel;

            InitializeVideo();

            this.CTABtns.SingleSecondaryBtn.Clicked += (sender, args) => OnShowDetailClicked(sender, args);

            SubscribeExitFullscreen();
        }

        private void SubscribeExitFullscreen()
        {
            // Unsubscribing first stops the constructor and each later OnAppearing from
            // registering a second handler, which would seek and play once per handler.
            MessagingCenter.Unsubscribe<VideoFullscreen, TimeSpan>(this, "ExitFullscreen");
            MessagingCenter.Subscribe<VideoFullscreen, TimeSpan>(this, "ExitFullscreen", (sender, arg) => 
            {
                isAlreadyFullscreen = false;
                videoElement.Position = arg;
                videoElement.Play();
            });
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            SubscribeExitFullscreen();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // OnDisappearing also runs when the fullscreen page is pushed over this one, so the
            // subscription is kept then to receive the return position.
            if (!isAlreadyFullscreen)
            {
                MessagingCenter.Unsubscribe<VideoFullscreen, TimeSpan>(this, "ExitFullscreen");
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (Device.RuntimePlatform == "Android")
            {
                // A landscape size, e.g. 800 by 400, counts as fullscreen.
                isFullScreen = width > height;
                // Without this flag, each further size change while in landscape would push
                // another fullscreen page.
                if (!isAlreadyFullscreen)
                {
                    if (isFullScreen)
                    {
                        TimeSpan position = videoElement.Position;
                        videoElement.Pause();
                        isAlreadyFullscreen = true;
                        Navigation.PushAsync(new VideoFullscreen(streamInfo, position));
                    }
                    videoElement.Aspect = Aspect.AspectFit;
                }
            }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Clearing the source stops playback before the page is popped; any exception from
                // doing so is ignored.
                videoElement.Source = null;
            }
            catch (Exception)
            {

            }
            if (isFullScreen)
            {
                // Leaving while in landscape switches the device back to portrait through the
                // platform orientation service.
                orientationService.Portrait();
            }
            return base.OnBackButtonPressed();
        }


        /// <summary>
        /// Being async void, this runs from the constructor without being awaited, so the page
        /// shows before the manifest arrives, and failures surface only through the alert below.
        /// </summary>
        async void InitializeVideo()
        {
            try
            {
                if (mediaModel.YoutubeLink == "" || mediaModel.YoutubeLink == null)
                {
                    throw new Exception("Invalid Link");
                }
                var youtube = new YoutubeClient();
                var streamManifest = await youtube.Videos.Streams.GetManifestAsync(mediaModel.YoutubeLink);

                // When no muxed stream exists, streamInfo stays null, no source is set and the
                // loader stays visible.
                streamInfo = streamManifest.GetMuxedStreams().TryGetWithHighestVideoQuality();

                if (streamInfo != null)
                {
                    var stream = await youtube.Videos.Streams.GetAsync(streamInfo);
                    videoElement.Source = streamInfo.Url;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Video", "Unable to play video. Error" + ex.Message, "OK");
                loader.IsVisible = false;
            }
        }

        async void OnShowDetailClicked(object sender, EventArgs e)
        {
            await Navigation.PushModalAsync(new VideoAttributesPage(mediaModel), false);
        }

        void OnMediaOpened(object sender, EventArgs e)
        {
            loader.IsVisible = false;
            videoElement.Position = prevPosition;
        }

        protected void OnFullScreenClicked(object sender, EventArgs e)
        {

            (sender as ImageButton).IsEnabled = false;
            TimeSpan position = videoElement.Position;
            videoElement.Pause();
            isAlreadyFullscreen = true;
            Navigation.PushAsync(new VideoFullscreen(streamInfo, position));
            (sender as ImageButton).IsEnabled = true;
        }
    }
}
