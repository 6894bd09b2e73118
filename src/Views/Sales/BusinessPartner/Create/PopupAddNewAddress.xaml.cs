/*
 * Shows a modal page for entering one business-partner address and binds it to a view model built
 * from either a given model or a new one with a fresh GUID. Country and state are picked through
 * modal filter pages, and their selection callbacks write the choice back into the view model.
 * Saving checks the address name, passes the model to the AddressAdded callback and then pops this
 * page.
 */
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.BusinessPartner.Create;
using DaltaLio.ViewModels.Sales.BusinessPartner.Create;
using DaltaLio.Views.Filter;
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.BusinessPartner.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupAddNewAddress : ContentPage
    {
        /// <summary>
        /// Called only after the address-name check in Save passes; if nothing is subscribed, the
        /// call is skipped.
        /// </summary>
        public Action<BusinessPartnerApplicationAddressModel> AddressAdded;
        private CreateBusinessPartnerAddressViewModel vm;
        public PopupAddNewAddress(BusinessPartnerApplicationAddressModel requestModel = null)
        {
            InitializeComponent();
            if(requestModel == null)
            {
                requestModel = new BusinessPartnerApplicationAddressModel();
                // A new address gets a fresh GUID string as its identity, while a model passed in
                // keeps its own GuId.
                requestModel.GuId = Guid.NewGuid().ToString();
            }
            BindingContext = vm = new CreateBusinessPartnerAddressViewModel(requestModel);
        }

        async void OnSelectCountry(System.Object sender, System.EventArgs e)
        {
            var page = new ReusableFilterPage(vm.Countries, "Countries", false, false, true);
            page.UpdateSelectedItem += new Action<FilterModel>((selectedItem) => 
            {
                vm.SelectedFilterCountry = selectedItem;
                // Clearing the state keeps a state chosen under the previous country from staying
                // selected.
                vm.SelectedFilterState = null;
            });
            await Navigation.PushModalAsync(page, false);
        }

        async void OnSelectState(System.Object sender, System.EventArgs e)
        {
            if(vm.HasCountry())
            {
                await DisplayAlert("New Address", "Please select country to continue.", "Ok");
                return;
            }

            // An empty state list shows a message here instead of opening an empty picker.
            if(vm.FilteredStates.Count == 0)
            {
                await DisplayAlert("New Address", "No states to display.", "Ok");
                return;
            }

            var page = new ReusableFilterPage(vm.FilteredStates, "States", false, false, true);
            page.UpdateSelectedItem += new Action<FilterModel>((selectedItem) =>
            {
                vm.SelectedFilterState = selectedItem;
            });
            await Navigation.PushModalAsync(page, false);
        }

        async void Save_Button_Pressed(object sender, System.EventArgs e)
        {
            // Null and "" both count as missing, but a whitespace-only name such as " " passes.
            if(vm.BusinessPartnerAddressModel.AddressName == "" || vm.BusinessPartnerAddressModel.AddressName == null)
            {
                await DisplayAlert("New Address", "Please fill out all required fields.", "Ok");
                return;
            }
            
            
            AddressAdded?.Invoke(vm.BusinessPartnerAddressModel);
            CloseDialog();
        }

        async void Close_Button_Pressed(object sender, System.EventArgs e)
        {
            CloseDialog();
        }

        async void CloseDialog()
        {
            try
            {
                // Any exception from popping is caught and dropped, so Save and Close never
                // surface it.
                await Navigation.PopModalAsync(false);
            }
            catch(Exception e){ }
        }
    }
}
