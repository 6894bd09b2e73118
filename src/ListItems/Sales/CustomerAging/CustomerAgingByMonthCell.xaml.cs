/*
 * A Frame subclass whose layout comes from its XAML markup, compiled at build time; the
 * code-behind adds no behavior.
 */
using DaltaLio.Helpers.Amount;
using DaltaLio.Models.Sales.CustomerAging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.CustomerAging
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerAgingByMonthCell : Frame
    {
        public CustomerAgingByMonthCell()
        {
            // Builds the child views declared in the XAML, so without this call the frame stays
            // empty.
            InitializeComponent();
        }
    }
}
