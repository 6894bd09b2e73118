/*
 * Page code-behind that pairs the generic sales-creation base page with the proforma invoice view
 * model and the invoice application and item models.
 */
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.ViewModels.Sales.ProfomaInvoice.Create;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.ProfomaInvoice.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateProformaInvoicePage : CreateSalesViewPage<CreateProformaInvoiceViewModel, InvoiceApplicationModel, InvoiceItemModel>
    {
        public CreateProformaInvoicePage()
        {
            // Builds the page from its compiled XAML markup; named elements declared there stay
            // unset until this call runs.
            InitializeComponent();
        }
    }
}
