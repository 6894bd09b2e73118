/*
 * Shows customer aging entries in an infinite list and opens a detail page for the tapped entry.
 * The constructor builds one view model, shares it with the page and the list content, sets each
 * row's cell template and routes list taps to the tap handler.
 */
using DaltaLio.ViewModels.Sales.CustomerAging;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.CustomerAging
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerAgingPage : ContentPage
    {
        private CustomerAgingViewModel vm;
        /// <summary>
        /// True while no detail push is pending; the tap handler clears it before pushing and sets
        /// it again afterwards.
        /// </summary>
        private bool _canNavigate;

        public CustomerAgingPage()
        {
            _canNavigate = true;
            InitializeComponent();
            BindingContext = vm = new CustomerAgingViewModel();
            SetupInfiniteListview();
        }

        private void SetupInfiniteListview()
        {
            CustomInfiniteListRefreshView.Content.BindingContext = vm;
            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() => { return new ListItems.Sales.CustomerAging.CustomerAgingCell(); });
            CustomInfiniteListRefreshView.CellItemTapped += (sender, args) => Handle_ItemTapped(sender, args);
        }

        public async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (_canNavigate)
            {
                // Cleared before the await so that taps arriving during the push are ignored
                // rather than opening a second detail page.
                _canNavigate = false;
                // The cast throws if the list holds items of another type.
                Models.Sales.CustomerAging.CustomerAgingModel model = (Models.Sales.CustomerAging.CustomerAgingModel) e.Item;
                await Navigation.PushAsync(new CustomerAgingDetailPage(model));
                _canNavigate = true;
            }
        }
    }
}
