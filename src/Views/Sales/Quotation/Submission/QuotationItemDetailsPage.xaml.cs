/*
 * Shows one sales order item's details by binding a view model built from the given model to the
 * page and its parent frame.
 */
using DaltaLio.ViewModels.Sales.SalesOrder;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.Quotation.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuotationItemDetailsPage : ContentPage
    {
        SalesOrderItemViewModel vm;
        public QuotationItemDetailsPage(Models.Sales.SalesOrder.SalesOrderItemModel salesOrderItemModel)
        {
            InitializeComponent();
            BindingContext = vm = new SalesOrderItemViewModel(salesOrderItemModel);

            ParentFrame.BindingContext = vm;

            // Evaluated only once here: a hidden quoNoInfo gives remarks a -20 top margin, pulling
            // them up.
            remarksInfo.Margin = new Thickness(0, quoNoInfo.IsVisible ? 00 : -20, 0, 0);
        }
    }
}
