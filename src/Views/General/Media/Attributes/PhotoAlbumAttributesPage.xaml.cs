/*
 * Shows a photo album model's attributes on a modal page bound to that model. It sizes the
 * description scroller by text length and closes the modal when the single primary button is
 * clicked.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.Models.General.Media;

namespace DaltaLio.Views.General.Media.Attributes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoAlbumAttributesPage : ContentPage
    {
        public PhotoAlbumModel MediaModel;
        public PhotoAlbumAttributesPage(PhotoAlbumModel mediaModel)
        {
            InitializeComponent();
            MediaModel = mediaModel;
            if (mediaModel.Description != null)
            {
                // A 150-character description gets height 95 and a 40-character one gets 35; a
                // null description leaves the XAML height.
                this.scroller.HeightRequest = mediaModel.Description.Length > 100 ? 95 : 35;
            }
            BindingContext = MediaModel;
            CTABtns.SinglePrimaryBtn.Clicked += (sender, args) => OnCloseBtnTapped(sender, args);
        }

        async void OnCloseBtnTapped(object sender, EventArgs args)
        {
            try
            {
                // Closes without animation; any exception is caught and ignored.
                await Navigation.PopModalAsync(false);
            }
            catch (Exception) { }
        }
    }
}
