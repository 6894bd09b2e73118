/*
 * A Frame subclass whose content comes entirely from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.StockAlert
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InStockItemCell : Frame
    {
        public InStockItemCell()
        {
            // Builds the XAML-declared children; without it the frame stays empty.
            InitializeComponent();
        }
    }
}
