/*
 * Switches between photo and video tabs: the tapped tab gets a blue label, an underline and
 * visible content, the other tab is hidden, and the video items reload.
 */
using System;
using DaltaLio.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.General.Media {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MediaPage : ContentPage {

        public MediaPage() {
            InitializeComponent();
        }

        public void OnTabChanged(object sender, EventArgs e) {
            // The tapped layout's ClassId names the tab; any other value greys and hides both
            // tabs.
            string tabID = ((StackLayout)sender).ClassId;
			label_photos.TextColor = (tabID == "photos") ? Color.FromHex("3999D1") : Color.Gray;
			label_videos.TextColor = (tabID == "videos") ? Color.FromHex("3999D1") : Color.Gray;
            boxview_photos.IsVisible = (tabID == "photos");
			boxview_videos.IsVisible = (tabID == "videos");
			content_photos.IsVisible = (tabID == "photos");
			content_videos.IsVisible = (tabID == "videos");

            // Runs on every tab change, including when photos is picked.
            this.content_videos.ReloadItems();
        }
    }
}
