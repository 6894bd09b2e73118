/*
 * Shows one news item's details: the constructor builds a view model from the item's Id and routes
 * the attachment views' events to navigation, and the banner image's load callback sizes the
 * banner to the page width.
 */
using DaltaLio.ListItems.Attachment;
using DaltaLio.Models.Common;
using DaltaLio.Models.General.News;
using DaltaLio.ViewModels.General.News;
using DaltaLio.Views.Common;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.General.News
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewsDetailsPage : ContentPage
    {
        public NewsDetailsViewModel vm;

        public NewsDetailsPage(NewsModel _data)
        {
            InitializeComponent();
            // The same instance is kept in vm so that later handlers update the model the page is
            // bound to.
            BindingContext = vm = new NewsDetailsViewModel(_data.Id);
            AttachmentCount.NavigateToAttachmentList += () => { NavigateToAttachmentList(); };
            AttachmentsView.ShowAttachment += (attachment) =>
            {
                NavigateToAttachmentViewer(attachment);
            };
        }

        public async void NavigateToAttachmentList()
        {
            await Navigation.PushAsync(new AttachmentListPage(vm.FileItems, false));
        }

        public async void NavigateToAttachmentViewer(AttachmentFile attachment)
        {
            // A single attachment opens modally, while the list is pushed onto the stack.
            await Navigation.PushModalAsync(new AttachmentViewerPage(new AttachmentWrapperModel(attachment)));
        }

        private void BannerImage_Success(object sender, FFImageLoading.Forms.CachedImageEvents.SuccessEventArgs e)
        {
            double width = e.ImageInformation.OriginalWidth;
            double height = e.ImageInformation.OriginalHeight;
            double ratio = width / height;
            // Skips sizing until the page has a positive width. For example, a 1200x600 image
            // gives a ratio of 2, so a 360-wide page gets a banner height of 180.
            if (this.Width > 0 && ratio != 0)
            {
                var _img_height = this.Width / ratio;
                vm.BannerHeight = _img_height ;
            }
        }
    }
}
