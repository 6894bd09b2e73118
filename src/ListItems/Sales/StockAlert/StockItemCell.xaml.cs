/*
 * A list cell built on Frame that exposes a bindable stock item. Tapping either stock figure
 * pushes the matching details page, built from the tap's parameter, onto the navigation stack.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.Models.Sales.StockAlert;
using DaltaLio.Views.Sales.StockAlert;

namespace DaltaLio.ListItems.Sales.StockAlert
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StockItemCell : Frame
    {
        public static readonly BindableProperty ItemProperty = BindableProperty.Create(nameof(Item), typeof(StockItemModel), typeof(StockItemCell), default(StockItemModel), BindingMode.OneWay);

        public StockItemModel Item
        {
            get => (StockItemModel)GetValue(ItemProperty);
            set => SetValue(ItemProperty, value);
        }


        public StockItemCell()
        {
            InitializeComponent();
            // Setting the cell as its own binding context makes XAML bindings resolve through Item
            // instead of an inherited context.
            this.BindingContext = this;
        }

        public async void OnInStockTapped(object o, EventArgs args)
        {
            // The model comes from the tap gesture's Parameter, not from Item.
            var model = (args as TappedEventArgs).Parameter as StockItemModel;
            await Navigation.PushAsync(new InStockDetailsPage(model));
        }

        public async void OnCommittedStockTapped(object o, EventArgs args)
        {
            var model = (args as TappedEventArgs).Parameter as StockItemModel;
            await Navigation.PushAsync(new CommittedStockDetailsPage(model));
        }
    }
}
