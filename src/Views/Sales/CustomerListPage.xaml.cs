/*
 * Shows a scrolling customer list bound to a CustomerViewModel and hands the tapped customer back
 * to whoever opened the page. A tap pops this page and then invokes CustomerSelected with the
 * tapped model. The add button pushes a page for creating a new business partner.
 */
using System;
using DaltaLio.Controls.List;
using DaltaLio.ListItems.Sales;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.ViewModels.Sales;
using DaltaLio.Views.Sales.BusinessPartner.Create;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerListPage : ContentPage
    {
        public Action<BusinessPartnerModel> CustomerSelected;
        private CustomerViewModel vm;
        /// <summary>
        /// Blocks a second tap from popping twice while a pop is still awaited.
        /// </summary>
        private bool _canNavigate = true;

        public CustomerListPage()
        {
            InitializeComponent();
            this.BindingContext = vm = new CustomerViewModel();
            SetupInfiniteListview();
        }

        private void SetupInfiniteListview()
        {
            CustomInfiniteListRefreshView.Content.BindingContext = vm;
            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() => { return new SalesCustomerCell(); });
            CustomInfiniteListRefreshView.CellItemTapped += (sender, args) => Handle_ItemTapped(sender, args);
        }

        /// <summary>
        /// The flag is cleared before the first await and set again only after the pop and the
        /// callback finish, so taps in between are ignored. CustomerSelected runs after the pop has
        /// completed.
        /// </summary>
        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (null == e.Item)
                return;

            if (_canNavigate)
            {
                _canNavigate = false;
                var item = (BusinessPartnerModel)e.Item;
                await Navigation.PopAsync();
                if (CustomerSelected != null) CustomerSelected(item);
                _canNavigate = true;
                
            }
        }

        async void OnAddBtnTapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CreateBPPage(""));
        }
    }
}
