/*
 * Xamarin.Forms view cell whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.StockAlert
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockAlertCell : ViewCell
    {
        public StockAlertCell()
        {
            // Loads the XAML-defined layout into this cell.
            InitializeComponent();
        }
    }
}
