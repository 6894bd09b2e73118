/*
 * Shows committed-stock details for one stock item by wrapping it in a view model that drives the
 * page's bindings.
 */
using DaltaLio.Models.Sales.StockAlert;
using DaltaLio.ViewModels.Sales.StockAlert;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.StockAlert
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommittedStockDetailsPage : ContentPage
    {
        private readonly CommittedStockViewModel vm;

        public CommittedStockDetailsPage(StockItemModel stockItemModel)
        {
            InitializeComponent();
            BindingContext = vm = new CommittedStockViewModel(stockItemModel);
            // The header frame is pointed at the same view model explicitly; this must follow
            // InitializeComponent, which creates HeaderView.
            HeaderView.CustomFrame.BindingContext = vm;
        }
    }
}
