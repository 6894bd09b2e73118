/*
 * Code-behind for a Frame whose visual content comes from its paired XAML markup.
 */
using Xamarin.Forms;

using DaltaLio.ViewModels.Sales.CreditNote.Create;
using DaltaLio.ViewModels.Sales.Invoice.Create;

namespace DaltaLio.ListItems.Sales.CreditNote
{
    public partial class CreditNoteItemCell : Frame
    {
        public CreditNoteItemCell()
        {
            // Loads the XAML-defined layout; without this call the Frame has no content.
            InitializeComponent();
        }
    }
}
