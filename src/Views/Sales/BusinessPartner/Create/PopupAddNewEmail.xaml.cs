/*
 * Modal page that collects one email address for a business partner, filling either the model
 * passed in or a new one with a fresh GUID. On save it rejects blank text with an alert, otherwise
 * stores the text, hands the model to the EmailAdded callback and pops itself; Close pops without
 * saving.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using DaltaLio.Models;
using DaltaLio.Models.BusinessPartner;
using BusinessPartnerModel = DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Controls;


namespace DaltaLio.Views.Sales.BusinessPartner.Create {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PopupAddNewEmail : ContentPage {

        /// <summary>
        /// Raised only on a successful save, never when the page is closed, so subscribers must
        /// attach before Save is pressed.
        /// </summary>
        public Action<BusinessPartnerModel.BusinessPartnerEmailModel> EmailAdded;

        private readonly BusinessPartnerModel.BusinessPartnerEmailModel RequestModel;

        public PopupAddNewEmail(BusinessPartnerModel.BusinessPartnerEmailModel requestModel = null) {
            // A caller-supplied model is changed in place, so the caller sees the new Email even
            // without a subscriber.
            this.RequestModel = requestModel ?? new BusinessPartnerModel.BusinessPartnerEmailModel {
                GuId = Guid.NewGuid().ToString(),
            };

            BindingContext = this;
            InitializeComponent();
        }

        async void Save_Button_Pressed(object sender, EventArgs e) {
            // Null, empty and whitespace-only text are all rejected.
            if (string.IsNullOrWhiteSpace(emailEntry.Text)) {
                await DisplayAlert("New Email", "Please input an email.", "OK");
                return;
            }

            RequestModel.Email = emailEntry.Text;

            // The callback runs before the modal is popped.
            EmailAdded?.Invoke(RequestModel);

            CloseDialog();
        }

        async void Close_Button_Pressed(object sender, EventArgs e) {
            CloseDialog();
        }

        async void CloseDialog() {
            try {
                // The pop is not animated, and any exception it throws is swallowed.
                await Navigation.PopModalAsync(false);
            } catch (Exception) { }
        }

    }

}
