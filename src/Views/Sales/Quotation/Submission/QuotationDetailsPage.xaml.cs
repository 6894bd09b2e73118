/*
 * Code-behind for a quotation details page bound to QuotationDetailsViewModel, giving buttons that
 * dial or email the quotation's contact and a helper that opens approval progress details. The
 * call and email handlers read contact fields straight from ViewModel.QuotationModel, so a
 * quotation must be loaded before they run.
 */
using DaltaLio.Controls;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.Quotation.Submission;
using DaltaLio.Views.Common;
using Plugin.Messaging;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.Quotation.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuotationDetailsPage : BaseViewPage<QuotationDetailsViewModel>
    {
        private readonly DetailApprovalRouteModel _routeModel;

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        protected override bool OnBackButtonPressed()
        {
            // A hardware back press removes this page's "UpdateQuoDetailChanges" subscription
            // before the page is popped.
            MessagingCenter.Unsubscribe<BaseViewModel, QuotationModel>(this, "UpdateQuoDetailChanges");
            return base.OnBackButtonPressed();
        }

        #region Call and Email
        public void Call_Clicked(object sender, EventArgs e)
        {
            string ClassID = ((ImageButton)sender).ClassId ?? "";

            // ClassId "mobile" picks MobileNum and "tel1" picks Telephone1. Any other value,
            // including a missing ClassId turned into "", falls back to Telephone2.
            string phoneNumber = ClassID == "mobile" ? ViewModel.QuotationModel.MobileNum : ClassID == "tel1" ? ViewModel.QuotationModel.Telephone1 : ViewModel.QuotationModel.Telephone2;

            if (string.IsNullOrEmpty(phoneNumber))
                return;

            // Every plus sign is stripped, so "+1 555" is dialled as "1 555".
            if (phoneNumber.Contains("+"))
            {
                phoneNumber = phoneNumber.Replace("+", string.Empty);
            }

            var phoneDialer = CrossMessaging.Current.PhoneDialer;

            // When the device cannot place calls, the tap silently does nothing.
            if (phoneDialer.CanMakePhoneCall)
            {
                phoneDialer.MakePhoneCall(phoneNumber);
            }
        }

        public async void Email_Clicked(object sender, EventArgs e)
        {
            string email = ViewModel.QuotationModel.Email ?? "";

            string subject = "SelsaVik";
            string msg = "";

            if (string.IsNullOrEmpty(email))
                return;

            try
            {
                // With an empty body, the mail app opens with only the address and the fixed
                // subject filled in.
                Device.OpenUri(new Uri(string.Format("mailto:{0}?subject={1}&body={2}", email, subject, msg)));
            }
            catch (Exception ex)
            {
                // A failure building or opening the mailto URI is shown as an alert instead of
                // escaping this async void handler.
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("Sales Order Details", ex.Message, "OK");
            }
        }
        #endregion

        private void NavigateToApprovalDetails(bool isForCancellation)
        {
            // The flag chooses between the cancellation and approval status lists and is also
            // passed to the detail page.
            Navigate(new ApprovalProgressDetailPage(isForCancellation ? ViewModel.QuotationModel.CancellationStatusList : ViewModel.QuotationModel.ApprovalStatusList, isForCancellation));
        }
    }
}
