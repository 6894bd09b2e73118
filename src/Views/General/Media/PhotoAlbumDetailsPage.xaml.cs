/*
 * Shows one photo album: the constructor titles the page with the album's name and binds a view
 * model built from it. The secondary call-to-action button opens the album's attributes modally,
 * and tapping a photo pushes that photo's detail page.
 */
using DaltaLio.Models.General.Media;
using DaltaLio.ViewModels.General.Media;
using DaltaLio.Views.General.Media.Attributes;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.General.Media
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoAlbumDetailsPage : ContentPage
    {
        /// <summary>
        /// Kept so the attributes page opens for the same album that was passed to the constructor.
        /// </summary>
        private readonly PhotoAlbumModel model;
        private readonly PhotoAlbumViewModel vm;

        public PhotoAlbumDetailsPage(PhotoAlbumModel mediaModel)
        {
            // Must run first, because CTABtns is created by the XAML and is used below.
            InitializeComponent();

            Title = mediaModel.Name;
            model = mediaModel;

            BindingContext = vm = new PhotoAlbumViewModel(mediaModel);

            CTABtns.SingleSecondaryBtn.Clicked += (sender, args) =>
            {
                OnShowDetailClicked(sender, args);
            };
        }

        async void OnShowPhotoDetailClicked(object sender, EventArgs e)
        {
            // The tapped photo arrives as the tap gesture's parameter.
            var model = (e as TappedEventArgs).Parameter;
            await Navigation.PushAsync(new PhotoDetailsPage(model as PhotoModel));
        }

        async void OnShowDetailClicked(object sender, EventArgs e)
        {
            // Passing false pushes the modal page without animation.
            await Navigation.PushModalAsync(new PhotoAlbumAttributesPage(model), false);
        }
    }
}
