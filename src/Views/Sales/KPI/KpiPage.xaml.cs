/*
 * Code-behind for a KPI page that makes its own view model the binding context, opens a modal
 * filter page whose chosen item is written back to that view model, and passes refresh taps on to
 * it.
 */
using DaltaLio.Models.Sales.KPI;
using DaltaLio.ViewModels.Sales.KPI;
using DaltaLio.Views.Filter;
using System;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.KPI
{
    public partial class KpiPage : ContentPage
    {
        readonly KpiViewModel vm;
        public KpiPage()
        {
            InitializeComponent();
            // Keeping the view model in a field lets both handlers reach it.
            BindingContext = vm = new KpiViewModel();


        }
        async void ViewByAllClicked(object sender, EventArgs args)
        {
            var page = new ReusableFilterPage(vm.Filters, "Select Sales Person");
            // This handler is attached before the push, so a selection on the modal page sets
            // vm.SelectedSalesPerson.
            page.UpdateSelectedItem += (selectedUser) =>
            {
                vm.SelectedSalesPerson = selectedUser;
            };
            // Passing false shows the modal page without animation.
            await Navigation.PushModalAsync(page, false);
        }
        void OnRefreshBtnTapped(object sender, EventArgs args)
        {
            vm.RefreshItems();
        }
    }
}
