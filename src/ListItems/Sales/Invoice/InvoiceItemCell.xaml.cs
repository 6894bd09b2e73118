/*
 * Frame whose content comes entirely from its compiled XAML, adding no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.ListItems.Sales.Invoice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
		  public partial class InvoiceItemCell: Frame
    {
        public InvoiceItemCell()
        {
            // Builds the views declared in the XAML; without this call the frame stays empty.
            InitializeComponent();
        }
    }
}
