/*
 * Plays a video stream full screen. The constructor stores the stream info and start position,
 * then starts SetupXct, which sets the video element's source and switches the app to fullscreen.
 * When the media opens, playback jumps to the stored position. Tapping the screen fades the close
 * button in or out. Tapping close leaves fullscreen, pops the page and broadcasts the current
 * playback position.
 */
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using YoutubeExplode;
using YoutubeExplode.Videos.Streams;

namespace DaltaLio.Views.General.Media
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoFullscreen : ContentPage, System.ComponentModel.INotifyPropertyChanged
    {
        #region Properties

        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                OnPropertyChanged();
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged([CallerMemberName] string name = "") =>
        PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        #endregion


        IVideoStreamInfo streamInfo;
        TimeSpan position;
        #region Constructor

        public VideoFullscreen(IVideoStreamInfo streamInfo, TimeSpan position)
        {
            InitializeComponent();
            // Bindings in the XAML resolve against this page, so changes to IsLoading reach the
            // view.
            BindingContext = this;

            this.streamInfo = streamInfo;
            this.position = position;
            IsLoading = true;
            // SetupXct is async void and is not awaited, so the constructor returns before any
            // alert appears.
            SetupXct();
        }
        #endregion
        #region Events
        /// <summary>
        /// Returning true consumes the hardware back button, so the close button is the way out of
        /// this page.
        /// </summary>
        protected override bool OnBackButtonPressed() => true;

        #endregion

        public async void SetupXct()
        {
            try
            {
                if (streamInfo != null)
                    videoElement.Source = streamInfo.Url;
                else
                    await this.DisplayAlert("Alert", "Stream data is empty", "OK");

                (Xamarin.Forms.Application.Current as App).ScreenOrientation.SetFullscreen();
            }
            catch (Exception ex)
            {
                await this.DisplayAlert("Video", "Unable to play video. Error" + ex.Message, "OK");
            }

            IsLoading = false;
        }
        private void OnMediaOpened(object sender, EventArgs e)
        {
            // Applies the start position given to the constructor once the media has opened.
            videoElement.Position = position;

            IsLoading = false;
        }
        public async void OnStackTapped(object sender, EventArgs e)
        {
            if (ImgCloseMedia.IsVisible is true)
            {
                await ImgCloseMedia.FadeTo(0, 500);
                ImgCloseMedia.IsVisible = false;
            }
            else
            {
                ImgCloseMedia.IsVisible = true;
                await ImgCloseMedia.FadeTo(1, 500);
            }
        }
        public async void OnCloseTapped(object sender, EventArgs e)
        {
            // The cast throws InvalidCastException if the handler is attached to anything other
            // than a StackLayout.
            var view = (StackLayout)sender;
            await view.ScaleTo(0.9, 100);
            view.Scale = 1;

            // The position is read before the page is popped.
            TimeSpan time = videoElement.Position;

            (Xamarin.Forms.Application.Current as App).ScreenOrientation.ExitFullscreen();

            await Navigation.PopAsync();
            // Subscribers to "ExitFullscreen" for this sender type receive the captured TimeSpan.
            MessagingCenter.Send(this, "ExitFullscreen", time);

        }
    }


}
