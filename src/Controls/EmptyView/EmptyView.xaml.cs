/*
 * A XAML-defined frame for empty content; its constructor shrinks the image on narrow screens.
 */
namespace DaltaLio.Controls.EmptyView
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmptyView : Frame
    {
        public EmptyView()
        {
            this.InitializeComponent();

            // Below 250 wide, e.g. at 200, the image becomes a 120 by 120 square.
            if (App.ScreenWidth < 250)
            {
                this.EmptyImage.HeightRequest = App.ScreenWidth * 0.6;
                this.EmptyImage.WidthRequest = App.ScreenWidth * 0.6;
            }
        }
    }
}
