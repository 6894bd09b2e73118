/*
 * Code-behind for a list cell built on a Frame, with its layout taken from the compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.CustomerAging
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerAgingDetailCell : Frame
    {
        public CustomerAgingDetailCell()
        {
            // Builds the child views declared in the XAML; without it the frame stays empty.
            InitializeComponent();
        }
    }
}
