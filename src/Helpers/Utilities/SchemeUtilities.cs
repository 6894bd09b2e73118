/*
 * Starts a phone call, a WhatsApp chat or an email compose window from a contact value. It shows
 * an alert instead when the value is missing, and an alert with the error message when launching
 * throws. The methods are async void, so callers cannot await them.
 */
using System.Net.Mail;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DaltaLio.Helpers.Utilities
{
    public static class SchemeUtilities
    {
        public static async void PlacePhoneCall(string number)
        {

            // Besides null or empty, the text null in any letter case counts as missing.
            if(string.IsNullOrEmpty(number) || number.ToLower().Equals("null"))
            {
                await Application.Current.MainPage.DisplayAlert("No Contact Number", "Contact number not available", "OK");
                return;
            }

            // Plus signs and spaces are removed, so +60 12 345 becomes 6012345.
            if (number.Contains("+")) number = number.Replace("+", string.Empty);
            number = number.Replace(" ", string.Empty);

            try
            {
                PhoneDialer.Open(number);
            }
            catch (System.Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Contact Number", "Unable to make a call to this number (" + number + ")." + ex.Message, "OK");
            }
        }

        public static async void OpenWhatsApp(string number)
        {

            if (string.IsNullOrEmpty(number) || number.ToLower().Equals("null"))
            {
                await Application.Current.MainPage.DisplayAlert("No Contact Number", "Contact number not available", "OK");
                return;
            }

            // Only plus signs are removed here, not spaces. The URI adds one plus back, so both
            // 60123 and +60123 become phone=+60123.
            if (number.Contains("+")) number = number.Replace("+", string.Empty);

            try
            {
                await Launcher.OpenAsync(new System.Uri($"whatsapp://send?phone=+{number}"));
            }
            catch(System.Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Whats App", ex.Message, "OK");
            }
        }

        public static async void SendEmail(string recipient, string subject, string body)
        {
            // Only null or empty counts as missing here; unlike the phone methods, the text null
            // is not checked.
            if(string.IsNullOrEmpty(recipient))
            {
                await Application.Current.MainPage.DisplayAlert("No Email", "Email not available", "OK");
                return;
            }


            try
            {
                 // Opens a compose window with one recipient rather than sending the message
                 // directly.
                 await Email.ComposeAsync(new EmailMessage
                {
                    Subject = subject,
                    Body = body,
                    To = new System.Collections.Generic.List<string>() { recipient }
                });
            }
            catch(System.Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Email", ex.Message, "OK");
            }

        }
    }


}
