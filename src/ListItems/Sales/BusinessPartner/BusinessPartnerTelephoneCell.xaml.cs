/*
 * Shows one business partner contact in a tappable frame and starts a phone call to that contact's
 * number when tapped. The contact comes in through the bindable Item property, but the tap handler
 * reads the contact from the tap event's parameter instead.
 */
using System;
using DaltaLio.Helpers.Utilities;
using DaltaLio.Models.BusinessPartner;
using BusinessPartnerModel = DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.BusinessPartner
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusinessPartnerTelephoneCell : Frame
    {
        /// <summary>
        /// Has a null default and one-way binding, so the cell follows its binding source but never
        /// writes a value back to it.
        /// </summary>
        public static readonly BindableProperty ItemProperty =
           BindableProperty.Create(
               nameof(Item),
               typeof(BusinessPartnerModel.BusinessPartnerContactModel),
               typeof(BusinessPartnerTelephoneCell), null,
               BindingMode.OneWay);

        public BusinessPartnerModel.BusinessPartnerContactModel Item
        {
            get
            {
                return (BusinessPartnerModel.BusinessPartnerContactModel)GetValue(ItemProperty);
            }
            set
            {
                SetValue(ItemProperty, value);
            }
        }

        public BusinessPartnerTelephoneCell()
        {
            InitializeComponent();
        }

        public void OnTapped(object o, EventArgs args)
        {
            var item = (args as TappedEventArgs).Parameter as BusinessPartnerModel.BusinessPartnerContactModel;
            // A null contact passes a null number on to the call.
            SchemeUtilities.PlacePhoneCall(item?.ContactNumber);
        }
    }
}
