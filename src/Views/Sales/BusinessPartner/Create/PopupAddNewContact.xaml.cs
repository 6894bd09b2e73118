/*
 * Modal page that collects one business-partner contact: a view model wraps the given model or a
 * new one, an employee picker writes its choice back into it, and Save either warns about
 * incomplete fields or raises ContactAdded and closes.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;

namespace DaltaLio.Views.Sales.BusinessPartner.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupAddNewContact : ContentPage
    {
        public Action<BusinessPartnerContactModel> ContactAdded;

        private readonly ViewModels.Sales.BusinessPartner.Create.CreateBusinessPartnerContactViewModel vm;
        private readonly BusinessPartnerContactModel RequestModel;

        public PopupAddNewContact(BusinessPartnerContactModel requestModel = null)
        {
            InitializeComponent();
            // With no model passed in, a new one starts with a random Guid string as its GuId.
            var rm = requestModel ?? new BusinessPartnerContactModel { GuId = Guid.NewGuid().ToString() };
            BindingContext = vm = new ViewModels.Sales.BusinessPartner.Create.CreateBusinessPartnerContactViewModel(rm);
        }

        async void OnSelectEmployee(object sender, EventArgs e)
        {
            var page = new Filter.ReusableFilterPage(vm.Employees, "Sales Employee", false, false, false);
            // The filter page's selection goes straight into the view model's SelectedEmployee.
            page.UpdateSelectedItem += (selectedItem) => vm.SelectedEmployee = selectedItem;
            await Navigation.PushModalAsync(page, false);
        }

        async void Save_Button_Pressed(object sender, EventArgs e)
        {
            // When HasIncompleteFields returns true, the alert shows and ContactAdded is not
            // raised.
            var isComplete = vm.HasIncompleteFields();
            if (isComplete)
            {
                await DisplayAlert("New Contact", "Please complete all fields.", "OK");
                return;
            }
            // Subscribers receive the view model's RequestModel before the page is popped.
            ContactAdded?.Invoke(vm.RequestModel);
            CloseDialog();
        }

        void Close_Button_Pressed(object sender, EventArgs e)
        {
            CloseDialog();
        }

        async void CloseDialog()
        {
            try
            {
                // Any exception from popping is caught and discarded, so both buttons close
                // without throwing.
                await Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {
            }
        }
    }
}
