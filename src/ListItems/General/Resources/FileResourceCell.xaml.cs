/*
 * Code-behind for a list view cell whose layout is defined in XAML compiled at build time.
 */
using DaltaLio.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.General.Resources
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FileResourceCell : ViewCell
    {
        public FileResourceCell()
        {
            // Builds the XAML-declared child views; without it the cell stays empty.
            InitializeComponent();
        }
    }
}
