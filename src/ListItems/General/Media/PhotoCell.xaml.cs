/*
 * A Frame whose content is declared in its paired XAML, compiled ahead of time.
 */
using FFImageLoading.Forms;
using DaltaLio.Models.General.Media;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.General.Media
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhotoCell : Frame
    {
        public PhotoCell()
        {
            // Builds the children declared in the XAML; without this call the frame stays empty.
            InitializeComponent();
        }
    }
}
