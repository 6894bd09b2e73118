/*
 * Shows a photo album's cover in a frame cell, loading it from the album's cover URL or a bundled
 * placeholder whenever the binding context changes.
 */
using System;
using Plugin.LocalNotification;
using DaltaLio.Models.General.Media;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.General.Media
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoMediaCell : Xamarin.Forms.Frame
    {
        public PhotoMediaCell()
        {
            this.InitializeComponent();
            // Binding to itself raises OnBindingContextChanged with a non-album context, so the
            // image stays empty until an album is bound.
            this.BindingContext = this;
        }
        protected override void OnBindingContextChanged()
        {
            // Cleared first so a reused cell never keeps the previous album's cover.
            imageView.Source = null;

            PhotoAlbumModel photo = BindingContext as PhotoAlbumModel;

            if (photo == null)
            {
                return;
            }

            if (photo.CoverImage != null && photo.CoverImage != "")
            {
                var imageSource = ImageSource.FromUri(new Uri(photo.CoverImage));
                imageView.Source = imageSource;
            }
            else
            {
                imageView.Source = ImageSource.FromFile("ic_no_image.png");
            }


            base.OnBindingContextChanged();
        }
    }
}
