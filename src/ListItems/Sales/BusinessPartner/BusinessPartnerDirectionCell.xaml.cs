/*
 * Shows a location in Waze or Google Maps from two buttons in a list cell. Each handler shrinks
 * the tapped view briefly as press feedback, escapes the location text into a URL query, opens it
 * with the platform launcher, and shows any error as an alert.
 */
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.BusinessPartner
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusinessPartnerDirectionCell : Frame
    {
        public BusinessPartnerDirectionCell()
        {
            InitializeComponent();

        }
        async void WazeButton_Clicked(object sender, EventArgs e)
        {
            var view = (View)sender;

             // Shrinks to 90% over 50 ms, then snaps back to full size without animation.
             await view.ScaleTo(0.9, 50);
             view.Scale = 1;

            try
            { 
                // Null text becomes an empty query. Escaping turns "Main St" into "Main%20St".
                var location = Uri.EscapeDataString(_location.Text ?? string.Empty);
                await Launcher.OpenAsync($"https://waze.com/ul?q={location}");
            }
            catch (Exception ex)
            {
                // Launch failures are shown to the user instead of leaving the async void handler.
                await App.Current.MainPage.DisplayAlert("Business Partner", ex.Message, "OK");
            }
        }

        async void GoogleMapButton_Clicked(object sender, EventArgs e)
        {
            var view = (View)sender;

            await view.ScaleTo(0.9, 50);
            view.Scale = 1;
            try
            {
                var location = Uri.EscapeDataString(_location.Text ?? string.Empty);
                await Launcher.OpenAsync($"https://www.google.com/maps/search/?api=1&query={location}");
            }
            catch (Exception ex)
            {
                await App.Current.MainPage.DisplayAlert("Business Partner", ex.Message, "OK");
            }
        }
    }
}
