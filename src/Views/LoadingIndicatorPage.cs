using Xamarin.Forms;

namespace DaltaLio.Views
{
    /// <summary>
    /// The modal spinner pages push while a request runs.
    /// </summary>
    public class LoadingIndicatorPage : ContentPage
    {
        public LoadingIndicatorPage()
        {
            BackgroundColor = Color.FromRgba(0, 0, 0, 0.3);
            Content = new ActivityIndicator
            {
                IsRunning = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
        }
    }
}
