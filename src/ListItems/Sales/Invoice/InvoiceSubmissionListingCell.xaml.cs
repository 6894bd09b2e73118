/*
 * Code-behind for a ViewCell list row whose content is declared in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models;

namespace DaltaLio.ListItems.Sales.Invoice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class InvoiceSubmissionListingCell : ViewCell
    {
        public InvoiceSubmissionListingCell()
        {
            // Builds the cell's content from that XAML.
            InitializeComponent();
        }
    }
}
