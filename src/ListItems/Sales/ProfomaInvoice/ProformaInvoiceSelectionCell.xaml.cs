/*
 * Code-behind for a Xamarin.Forms list cell whose layout is defined in compiled XAML.
 */
using DaltaLio.CustomRenderer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.ProfomaInvoice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProformaInvoiceSelectionCell : ViewCell
    {
        public ProformaInvoiceSelectionCell()
        {
            // Builds the cell's views from its XAML; without this call the cell shows nothing.
            InitializeComponent();
        }
    }
}
