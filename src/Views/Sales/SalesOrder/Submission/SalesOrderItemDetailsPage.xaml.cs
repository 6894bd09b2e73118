/*
 * Shows one sales order item by wrapping the given item model in a view model that both the page
 * and its ParentFrame element bind to.
 */
using DaltaLio.ViewModels.Sales.SalesOrder;
using DaltaLio.Views.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.SalesOrder.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderItemDetailsPage : ContentPage
    {
        SalesOrderItemViewModel vm;

        public SalesOrderItemDetailsPage(Models.Sales.SalesOrder.SalesOrderItemModel salesOrderItemModel)
        {
            // Must run first, because it creates ParentFrame, which is still null before this
            // call.
            InitializeComponent();

            BindingContext = vm = new SalesOrderItemViewModel(salesOrderItemModel);
            ParentFrame.BindingContext = vm;
        }
    }
}
