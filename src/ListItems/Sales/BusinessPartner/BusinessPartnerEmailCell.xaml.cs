/*
 * A list cell that, when its email area is tapped, plays a short press animation and then opens a
 * mailto link to the displayed address, showing an alert if that fails.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.BusinessPartner
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusinessPartnerEmailCell : Frame
    {
        public BusinessPartnerEmailCell()
        {
            InitializeComponent();
        }

        public async void Email_Tapped(object sender, EventArgs e)
        {
            var ostackLayout = (StackLayout)sender;
            await ostackLayout.ScaleTo(0.9, 50);

            // Restores full size at once instead of animating back from 0.9.
            ostackLayout.Scale = 1;

            string emailSubject = "SelsaVik";
            string emailBody = "";
            // A null Text becomes "-", so the empty check below only returns for an empty string.
            string emailAddress = theEmail.Text ?? "-";
            if (string.IsNullOrEmpty(emailAddress) == true)
                return;

            try
            {
                Device.OpenUri(new Uri(string.Format("mailto:{0}?subject={1}&body={2}", emailAddress, emailSubject, emailBody)));
            }
            catch(Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Business Partner", ex.Message, "OK");
            }
        }
    }
}
