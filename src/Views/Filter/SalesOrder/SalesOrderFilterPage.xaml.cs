/*
 * Shows a modal filter page for sales orders, with a sales person, status items and document
 * status items, all held in a SalesOrderFilterViewModel that is the page's binding context.
 * Choosing a sales person opens a second modal list page whose pick is written back to the view
 * model. Tapping items asks the view model to update them. OK passes the current selections to
 * FilterSelected and closes the page; Close only closes it.
 */
using System;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Filter;
using DaltaLio.ViewModels.Filter;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace DaltaLio.Views.Filter.SalesOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderFilterPage : ContentPage
    {
        SalesOrderFilterViewModel vm;
        /// <summary>
        /// When left null, OK closes the page without reporting anything.
        /// </summary>
        public Action<FilterModel, ObservableCollection<FilterModel>, ObservableCollection<FilterModel>> FilterSelected = null;
        /// <summary>
        /// Neither statuses nor docItems may be null, since their Count is read; empty collections
        /// skip the extra setup.
        /// </summary>
        public SalesOrderFilterPage(PageNavigationsEnum.PageModules module, FilterModel salesPerson, ObservableCollection<FilterModel> statuses, ObservableCollection<FilterModel> docItems)
        {
            InitializeComponent();
            vm = new SalesOrderFilterViewModel(module, salesPerson, statuses, docItems);
            if (statuses.Count > 0)
                vm.UpdateStatusDataSource(statuses);

            if (docItems.Count > 0)
                vm.DocStatusFilterItems = docItems;

            BindingContext = vm;
            CTABtn.SinglePrimaryBtn.Clicked += (sender, args) => OnOkBtnTapped(sender, args);
        }

        async void OnSelectSalesPerson(System.Object sender, System.EventArgs eventArgs)
        {
            var otherPage = new ReusableFilterPage(vm.SalesPersonItems, "Select Sales Person", false, true, false);
            // Subscribed before the push, so the pick from the list page updates the view model's
            // SelectedSalesPerson.
            otherPage.UpdateSelectedItem += (FilterModel selectedUser) =>
            {
                vm.SelectedSalesPerson = selectedUser;
            };
            await Navigation.PushModalAsync(otherPage, false);
        }

        async void OnCloseBtnTapped(System.Object sender, System.EventArgs args)
        {
            // Closes without calling FilterSelected, so the choices are discarded.
            await Navigation.PopModalAsync(false);
        }

        async void OnOkBtnTapped(System.Object sender, System.EventArgs args)
        {
            if (FilterSelected != null)
                FilterSelected(vm.SelectedSalesPerson, vm.SelectedStatusFilterItems, vm.DocStatusFilterItems);
            await Navigation.PopModalAsync(false);
        }

        void StatusItem_Tapped(object sender, EventArgs e)
        {
            // The sender must be a Grid whose BindingContext is a FilterModel; anything else
            // throws InvalidCastException.
            var itemView = (Xamarin.Forms.Grid)sender;
            vm.UpdateStatusDataSource((FilterModel)itemView.BindingContext);
        }

        void DocStatusItem_Tapped(object sender, EventArgs e)
        {
            var itemView = (Xamarin.Forms.Grid)sender;
            vm.UpdateDocDataSource((FilterModel)itemView.BindingContext);
        }
    }
}
