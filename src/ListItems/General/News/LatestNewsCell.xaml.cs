/*
 * A Frame, not a list cell, whose content comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.General.News
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LatestNewsCell : Frame
    {
        public LatestNewsCell()
        {
            InitializeComponent();
        }
    }
}
