/*
 * Event handlers for the credit note details page pass approval and menu taps on to page helpers,
 * and turn taps on the business partner address, email, mobile and telephone fields into map,
 * mail, message or dial actions. Each contact handler first checks that the credit note model and
 * the needed value exist and are not blank, so a missing value makes the tap do nothing. A
 * submission result goes to SubmitResult together with a callback that shows the message and may
 * leave the page.
 */
using DaltaLio.ViewModels.BusinessPartner;
using DaltaLio.ViewModels.Sales.CreditNote.Submission;
using DaltaLio.ViewModels.Sales.SalesOrder;
using DaltaLio.Views.BusinessPartner;
using DaltaLio.Views.Common;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.CreditNote.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditNoteDetailsPage : BaseViewPage<CreditNoteDetailsViewModel>
    {
        private void ApprovalContainer_ApprovalButtonTappedEvent(bool isForCancellation)
        {
            NavigateToApprovalDetails(isForCancellation);
        }
        private void MenuItems_ItemTappedEvent(Models.Common.NavigationMenuModel menu)
        {
            MenuItemTapped(menu);
        }
        private void OnClickAddressMapPin(object sender, EventArgs e)
        {
            if (ViewModel?.CreditNoteModel?.BpDetails != null)
            {
                // The null check above covers the whole chain, so the BpDetails passed to the map
                // page is not null.
                Navigation.PushAsync(new AddressMapLocationPage(ViewModel?.CreditNoteModel.BpDetails));
            }
        }
        private void OnClickSendEmail(object sender, EventArgs e)
        {
            if (ViewModel?.CreditNoteModel?.BpDetails != null &&
                !string.IsNullOrWhiteSpace(ViewModel?.CreditNoteModel?.BpDetails.Email))
            {
                // The partner name goes through an interpolated string, so a null BPName becomes
                // an empty string rather than null.
                SendEmail(ViewModel?.CreditNoteModel?.BpDetails.Email, $"{ViewModel?.CreditNoteModel?.BpDetails.BPName}");
            }
        }
        private void OnClickSendSMS(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(ViewModel?.CreditNoteModel?.MobileNum))
            {
                SendSMS(ViewModel?.CreditNoteModel?.MobileNum);
            }
        }
        private void OnClickMobileDial(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(ViewModel?.CreditNoteModel?.MobileNum))
            {
                MobileDial(ViewModel?.CreditNoteModel?.MobileNum);
            }
        }
        private void OnClickPhoneNumber1(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(ViewModel?.CreditNoteModel?.Telephone1))
            {
                MobileDial(ViewModel?.CreditNoteModel?.Telephone1);
            }
        }
        private void OnClickPhoneNumber2(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(ViewModel?.CreditNoteModel?.Telephone2))
            {
                MobileDial(ViewModel?.CreditNoteModel?.Telephone2);
            }
        }
        private void SubmitCommand_SubmitResultEvent(RestApiClient.ResourceClient<object> result)
        {
            SubmitResult(result, async a =>
            {
                await DisplayAlert("Success", a.Message, "OK");
                // Only a string Data closes this page after the alert is dismissed; any other
                // payload keeps the user on the page.
                if (a.Data is string)
                {
                    await Navigation.PopAsync();
                }
            });
        }
    }
}
