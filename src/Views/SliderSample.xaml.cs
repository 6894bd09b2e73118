/*
 * Code-behind for a Xamarin.Forms page whose constructor only loads its XAML-defined layout.
 */
namespace DaltaLio.Views
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    public partial class SliderSample : ContentPage
    {

        public SliderSample()
        {
            InitializeComponent();
        }
    }
}
