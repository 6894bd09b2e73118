/*
 * List cell built from its compiled XAML, showing its quantity entry only when constructed with
 * hasQuantity true.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.Controls.Buttons;

namespace DaltaLio.ListItems.Sales
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultipleSelectSalesItemCell : ViewCell
    {
        public MultipleSelectSalesItemCell(bool hasQuantity)
        {
            InitializeComponent();

            // QuantityEntry exists only after InitializeComponent runs.
            QuantityEntry.IsVisible = hasQuantity;
        }
    }
}
