/*
 * Shows a modal page for one business partner, with its card name as the title and a single list
 * of its shipping addresses followed by its billing addresses. Tapping a row only clears the
 * selection. The close and OK buttons both dismiss the modal without animation.
 */
using System;
using System.Collections.Generic;

using DaltaLio.Models.Sales;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.Quotation;
using DaltaLio.ListItems.Sales.SalesOrder;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.ViewModels.Sales.BusinessPartner;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Models.BusinessPartner;

namespace DaltaLio.Views.Sales.BusinessPartner
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusinessPartnerDirection : ContentPage
    {
        #region properties

        #endregion properties

        #region constructor

        public BusinessPartnerDirection(BusinessPartnerModel data)
        {
            InitializeComponent();

            TitleLabel.Text = data.CardName;

            // Shipping addresses are added first, so they always appear above the billing
            // addresses in the list.
            var AddresslList = new List<BusinessPartnerAddressModel>();
            AddresslList.AddRange(data.ShippingAddresses);
            AddresslList.AddRange(data.BillingAddresses);

            DirectionListView.ItemsSource = AddresslList;
        }

        #endregion constructor

        #region event

        /// <summary>
        /// Clearing SelectedItem straight away keeps the tapped row from staying highlighted, so
        /// the list works as display only.
        /// </summary>
        private void OnStatusItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;
        }

        private async void OnCloseBtnTapped(object sender, EventArgs args)
        {
            await Navigation.PopModalAsync(false);
        }

        private async void OnOkBtnTapped(object sender, EventArgs args)
        {
            // OK behaves exactly like close: nothing is read or saved before the modal is popped.
            await Navigation.PopModalAsync(false);
        }

        #endregion event

        #region method

        #endregion method
    }
}
