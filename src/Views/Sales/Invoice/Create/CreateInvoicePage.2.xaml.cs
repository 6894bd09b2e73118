using DaltaLio.Controls.Sales;
using DaltaLio.CustomRenderer;
using DaltaLio.ViewModels.Sales.Invoice.Create;
using Xamarin.Forms;

namespace DaltaLio.Views.Sales.Invoice.Create
{
    public partial class CreateInvoicePage : CreateSalesViewPage<CreateInvoiceViewModel, Models.Sales.Invoice.InvoiceApplicationModel, Models.Sales.Invoice.InvoiceItemModel>
    {
    }
}
