/*
 * Displays the given business partner model as the binding context of a modal page. Both the close
 * and OK buttons pop the modal without animation, and tapping a list row clears its selection.
 */
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using MvvmHelpers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.BusinessPartner
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusinessPartnerContact : ContentPage
    {
        public BusinessPartnerContact(BusinessPartnerModel data)
        {
            InitializeComponent();
            BindingContext = data;
        }

        /// <summary>
        /// Resetting the selection removes the row's highlight, so the same row can be tapped
        /// again.
        /// </summary>
        void OnStatusItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        private async void OnCloseBtnTapped(object sender, EventArgs args)
        {
            await Navigation.PopModalAsync(false);
        }

        private async void OnOkBtnTapped(object sender, EventArgs args)
        {
            // The OK button does the same as the close button.
            await Navigation.PopModalAsync(false);
        }
    }
}
