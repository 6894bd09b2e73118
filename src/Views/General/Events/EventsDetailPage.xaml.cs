/*
 * Shows one event's details by binding the page to a view model built from the event's id. When
 * the view model reports its data, an error raises an alert; any other result is treated as a
 * YouTube link and resolved to a playable stream for the media element. The activity indicator is
 * shown from the start of the stream lookup and hidden once the media opens. A banner image's
 * proportions set the banner height in the view model.
 */
using DaltaLio.Models.General.Events;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.General.Events;
using System;
using Xamarin.CommunityToolkit.Core;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using YoutubeExplode;
using YoutubeExplode.Videos.Streams;

namespace DaltaLio.Views.General.Events
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EventsDetailPage : ContentPage
    {
        public EventsDetailPage(EventsModel _data)
        {
            InitializeComponent();
            data = _data;
            MyMediaElement.AutoPlay = false;

            this.BindingContext = vm = new EventsDetailViewModel(_data.Id);
            vm.GetData += (result) =>
             {
                 // Every status other than Error goes to the video lookup, so a successful
                 // result's Data is expected to hold the link as a string.
                 if (result.RequestStatus == RequestStatus.Error)
                     DisplayAlert("Events", result.Message, "OK");
                 else
                     GetVideoContent(result);
             };

            // The view model's constructor starts the first load; setting IsRefreshing shows the
            // RefreshView's spinner until it ends.
            vm.IsRefreshing = true;
            // Taps on the attachment count open a list built from the view model's current file
            // items.
            AttachmentCount.NavigateToAttachmentList += () =>
            {
                NavigateToAttachmentList();
            };
        }
        private EventsDetailViewModel vm;
        public async void NavigateToAttachmentList()
        {
            await this.Navigation.PushAsync(new AttachmentListPage(vm.FileItems, false));
        }
        private EventsModel data;
        private async void GetVideoContent(ResourceClient<object> result)
        {
            try
            {
                var youtubeLink = result.Data as string;
                MyActivityIndicator.IsVisible = true;
                var youtube = new YoutubeClient();
                var videoFromYoutube = await youtube.Videos.GetAsync(youtubeLink);
                var streamManifest = await youtube.Videos.Streams
                    .GetManifestAsync(youtubeLink);

                // Muxed streams carry audio and video in one stream, so a single URL is enough for
                // the media element.
                var streamInfo = streamManifest.GetMuxedStreams().TryGetWithHighestVideoQuality();
                if (streamInfo != null)
                {
                    // Get the actual stream
                    var stream = await youtube.Videos.Streams.GetAsync(streamInfo);
                    MyMediaElement.Source = streamInfo.Url;
                }
            }
            catch (System.Exception ex)
            {
                // Any failure in the link or stream lookup hides the video area instead of showing
                // an error.
                Video.IsVisible = false;
            }
        }
        private void MediaElement_MediaOpened(object sender, EventArgs e)
        {
            MyActivityIndicator.IsVisible = false;
        }

        private async void CloseButton_Clicked(object sender, EventArgs e)
        {
            MyMediaElement.Stop();
            await Navigation.PopAsync();
        }

        private void BannerImage_Success(object sender, FFImageLoading.Forms.CachedImageEvents.SuccessEventArgs e)
        {
            double imageWidth = e.ImageInformation.OriginalWidth;
            double imageHeight = e.ImageInformation.OriginalHeight;
            var aspectRatio = imageWidth / imageHeight;

            // Width is not positive before layout, and a zero-width image gives a ratio of 0, so
            // both cases leave the height unchanged.
            if (Width > 0 && aspectRatio != 0)
            {
                // For example, a 1600 by 400 image gives a ratio of 4, so on a page 360 wide the
                // banner height becomes 90.
                var newHeight = this.Width / aspectRatio;
                this.vm.BannerHeight = newHeight;
            }
        }
    }
}
