/*
 * Contact row cell whose call button, when tapped, shrinks briefly as press feedback and then
 * dials the number shown in its label.
 */
using System;
using DaltaLio.Helpers.Utilities;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.BusinessPartner
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusinessPartnerContactCell : ViewCell
	{
		public BusinessPartnerContactCell ()
		{
			InitializeComponent ();
		}

        public async void Call_Tapped(object sender, EventArgs e)
        {
            Frame view = (Frame)sender;
            // Awaited so dialing starts only after the 50 ms shrink to 90%; the next line snaps
            // the scale back at once.
            await view.ScaleTo(0.9, 50);
            view.Scale = 1.0;

            SchemeUtilities.PlacePhoneCall(contactNumber.Text);
        }
    }
}
