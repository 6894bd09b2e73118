/*
 * Shows one stock item: the constructor wraps the passed model in an InStockViewModel and binds
 * both the page and the header's frame to it.
 */
using Plugin.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Controls;
using DaltaLio.ViewModels.Sales.StockAlert;
using DaltaLio.Models.Sales.StockAlert;
using DaltaLio.ListItems.Sales.StockAlert;

namespace DaltaLio.Views.Sales.StockAlert
{
    public partial class InStockDetailsPage : ContentPage
    {
        readonly InStockViewModel vm;

        public InStockDetailsPage(StockItemModel stockItemModel)
        {
            // Must run first, because it creates HeaderView, which is used below.
            InitializeComponent();

            BindingContext = vm = new InStockViewModel(stockItemModel);
            HeaderView.CustomFrame.BindingContext = vm;
        }
    }
}
