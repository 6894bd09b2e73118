/*
 * Shows photo media in a Xamarin.Forms frame bound to a PhotoMediaViewModel, and pushes an album
 * details page when an item is tapped.
 */
using DaltaLio.Models.General.Media;
using DaltaLio.ViewModels.General.Media;
using System;
using Xamarin.Forms;

namespace DaltaLio.Views.General.Media
{
    public partial class PhotoMediaPage : Frame
    {
        private readonly PhotoMediaViewModel ViewModel;
        public PhotoMediaPage()
        {
            InitializeComponent();
            BindingContext = ViewModel = new PhotoMediaViewModel();
        }
        public async void OnCollectionTapped(object sender, EventArgs e)
        {
            // The tap gesture's parameter carries the tapped item; anything not a PhotoAlbumModel
            // reaches the details page as null.
            var selectedItem = ((TappedEventArgs)e).Parameter;
            await  Navigation.PushAsync(new PhotoAlbumDetailsPage(selectedItem as PhotoAlbumModel));
        }

        private void CollectionView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
        }
    }
}
