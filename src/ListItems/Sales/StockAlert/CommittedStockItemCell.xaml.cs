/*
 * A Xamarin.Forms Frame whose content is declared in paired XAML.
 */
using Xamarin.Forms;

namespace DaltaLio.ListItems.Sales.StockAlert
{
    public partial class CommittedStockItemCell : Frame
    {
        public CommittedStockItemCell()
        {
            // Builds the XAML-declared children before any use.
            InitializeComponent();
        }
    }
}
