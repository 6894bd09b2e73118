/*
 * Frame-based list cell that loads its XAML layout and binds that layout to itself.
 */
using DaltaLio.Models.General.Media;
using Xamarin.Forms;
using static Xamarin.Forms.LayoutOptions;

namespace DaltaLio.ListItems.General.Media
{
    public partial class VideoMediaCell : Frame
    {

        public VideoMediaCell()
        {
            InitializeComponent();
            // Overrides any binding context the cell would otherwise inherit from its parent list.
            BindingContext = this;
        }
    }
}
