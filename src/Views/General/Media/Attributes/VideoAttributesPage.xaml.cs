/*
 * Shows a video model's attributes as a modal page through data binding, and closes itself when
 * the button bar's single primary button is clicked.
 */
using DaltaLio.Models.General.Media;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.General.Media.Attributes
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VideoAttributesPage : ContentPage
    {
        #region Constructor

        public VideoAttributesPage(VideoModel videoModel)
        {
            InitializeComponent();
            BindingContext = videoModel;
            // Clicks go to the close handler.
            CTABtns.SinglePrimaryBtn.Clicked += (sender, args) => OnCloseBtnTapped(sender, args);
        }

        #endregion

        #region Event

        async void OnCloseBtnTapped(object sender, EventArgs args)
        {
            try
            {
                // Pops without animation; any exception is caught and ignored, so the page stays
                // open.
                await Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {
            }
        }

        #endregion
    }
}
