/*
 * Shows a stock alert by wrapping its model in a view model that is bound to the page and its
 * header frame.
 */
using DaltaLio.ViewModels.Sales.StockAlert;
using DaltaLio.Models.Sales.StockAlert;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.StockAlert
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockAlertDetailsPage : ContentPage
    {
        private readonly StockItemViewModel vm;

        public StockAlertDetailsPage(StockAlertModel stockAlertModel)
        {
            InitializeComponent();
            BindingContext = vm = new StockItemViewModel(stockAlertModel);
            // This must run after InitializeComponent, which creates HeaderView; the header frame
            // is given the view model explicitly.
            HeaderView.CustomFrame.BindingContext = vm;
        }
    }
}
