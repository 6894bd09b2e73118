/*
 * Declares the page by closing the generic sales-creation base page over the sales order view
 * model, order model and item model, with its XAML compiled at build time.
 */
using DaltaLio.CustomRenderer;
using DaltaLio.Helpers;
using DaltaLio.ViewModels.Sales.SalesOrder.Create;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.SalesOrder.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateSalesOrderPage : CreateSalesViewPage<CreateSalesOrderViewModel, Models.Sales.SalesOrder.SalesOrderModel, Models.Sales.SalesOrder.SalesOrderItemModel>
    {
        public CreateSalesOrderPage()
        {
            // Builds the controls declared in this page's XAML; without this call the page shows
            // none of its markup.
            this.InitializeComponent();
        }
    }
}
