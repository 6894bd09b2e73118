/*
 * Shows video items from its own view model, lets the host refresh them, and opens a details page
 * for the tapped item.
 */
using DaltaLio.Models.General.Media;
using DaltaLio.ViewModels.General.Media;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.General.Media
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoMediaPage : Frame
    {
        private readonly VideoMediaViewModel ViewModel;
        public VideoMediaPage()
        {
            InitializeComponent();
            // One instance serves as binding source and ReloadItems target, so both act on the
            // same items.
            BindingContext = ViewModel = new VideoMediaViewModel();
        }


        public void ReloadItems()
        {
            ViewModel.ReloadItem();
        }

        public async void OnCollectionTapped(object sender, EventArgs e)
        {
            // The tapped item comes from the gesture's parameter; a non-VideoModel parameter
            // reaches the details page as null.
            var ViewModel = (e as TappedEventArgs).Parameter;
            await Navigation.PushAsync(new VideoDetailsPage(ViewModel as VideoModel));
        }

        private void CollectionView_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {
        }
    }
}
