/*
 * Code-behind for a compiled XAML page that fixes the generic sales-creation base page to the
 * quotation view model, quotation model and sales order item types.
 */
using DaltaLio.Models.Common;
using DaltaLio.ViewModels.Sales.Quotation.Create;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.ViewModels.Sales;
using DaltaLio.Controls.Sales;
using DaltaLio.Controls.EmptyView;
using DaltaLio.Controls.Buttons;

namespace DaltaLio.Views.Sales.Quotation.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateQuotationPage : CreateSalesViewPage<CreateQuotationViewModel, Models.Sales.Quotation.QuotationModel, Models.Sales.SalesOrder.SalesOrderItemModel>
    {
        public CreateQuotationPage()
        {
            // Builds the page's controls from its compiled XAML, so named elements are null until
            // this call.
            InitializeComponent();
        }
    }
}
