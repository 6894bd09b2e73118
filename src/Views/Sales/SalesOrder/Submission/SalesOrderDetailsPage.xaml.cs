/*
 * Displays one sales order's details through SalesOrderDetailsViewModel and reacts to the results
 * of actions the view model submits. The view model reports each request through SubmitActions,
 * and SubmitResult shows a modal loading page while the request is loading, then dismisses it and
 * alerts the outcome once another status arrives. Contact buttons open the phone dialer or a mail
 * client with the order's numbers and email, and the approval container pushes the approval or
 * cancellation progress page. An "UpdateSODetailChanges" message makes the view model refresh
 * until the back button removes the subscription.
 */
using FFImageLoading;
using DaltaLio.Controls;
using DaltaLio.CustomRenderer;
using DaltaLio.Helpers;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.SalesOrder.Submission;
using DaltaLio.Views.Common;
using Plugin.Messaging;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.SalesOrder.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderDetailsPage : ContentPage
    {
        #region PROPERTIES
        string _salesOrderModelId = null;
        /// <summary>
        /// True while the loading modal is shown or being pushed, so a second Loading result does
        /// not stack another modal, and only then does a final result pop it.
        /// </summary>
        bool isForDismissLoading = false;
        SalesOrderDetailsViewModel vm;
        bool _canNavigate = true;
        #endregion

        #region CONSTRUCTOR
        public SalesOrderDetailsPage(string salesOrderModelId, string approvalId = "", bool isForApproval = false)
        {
            InitializeComponent();

            _salesOrderModelId = salesOrderModelId;

            // The page keeps the view model in vm as well as binding to it, because the handlers
            // below read SalesOrderModel from it directly.
            BindingContext = vm = new SalesOrderDetailsViewModel(salesOrderModelId, approvalId, isForApproval);

            vm.SubmitActions += (result => SubmitResult(result));
            ApprovalContainer.ShowApprovalDetails += (isForCancellation =>
            {
                NavigateToApprovalDetails(isForCancellation);
            });
            MenuItems.MenuSelected += (menu => OnMoreOptionMenuTapped(menu));

            // Any BaseViewModel sending this message only sets IsRefreshing, and the sent
            // SalesOrderModel argument is ignored.
            MessagingCenter.Subscribe<BaseViewModel, SalesOrderModel>(this, "UpdateSODetailChanges", (sender, arg) =>
            {
                vm.IsRefreshing = true;
            });
        }
        #endregion

        #region FORMS EVENTS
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
            MessagingCenter.Unsubscribe<BaseViewModel, SalesOrderModel>(this, "UpdateSODetailChanges");
           return base.OnBackButtonPressed();
        }
        #endregion

        #region LOCAL METHODS
        public void Call_Clicked(object sender, EventArgs e)
        {
            var arg = ((ImageButton)sender).ClassId ?? "";
            // ClassId picks the number: "mobile" gives MobileNum, "tel1" gives Telephone1, and any
            // other value, including a missing ClassId, gives Telephone2.
            var telephone = arg == "mobile" ? this.vm.SalesOrderModel.MobileNum : (arg == "tel1" ? this.vm.SalesOrderModel.Telephone1 : this.vm.SalesOrderModel.Telephone2);

            if (string.IsNullOrEmpty(telephone))
                return;

            // Every plus sign is removed before dialing, so "+63 912" is dialed as "63 912".
            if (telephone.Contains("+"))
            {
                telephone = telephone.Replace("+", string.Empty);
            }

            var phoneDialer = CrossMessaging.Current.PhoneDialer;

            if (phoneDialer.CanMakePhoneCall)
            {
                phoneDialer.MakePhoneCall(telephone);
            }
        }

        public async void Email_Clicked(object sender, EventArgs e)
        {
            var arg = vm.SalesOrderModel.Email ?? "";
            var subject = "SelsaVik";
            var body = "";

            // With no email on the order, nothing opens and no alert is shown.
            if (string.IsNullOrEmpty(arg))
                return;

            try
            {
                // Builds "mailto:<email>?subject=SelsaVik&body=" with an empty body.
                Device.OpenUri(new Uri(string.Format("mailto:{0}?subject={1}&body={2}", arg, subject, body)));
            }
            catch (Exception ex)
            {
                await Application.Current.MainPage.DisplayAlert("Sales Order Details", ex.Message, "OK");
            }
        }

        async void NavigateToApprovalDetails(bool isForCancellation)
        {
            // The flag picks which status list the progress page receives and is also passed on to
            // that page.
            await Navigation.PushAsync(new ApprovalProgressDetailPage(isForCancellation ? vm.SalesOrderModel.CancellationStatusList : vm.SalesOrderModel.ApprovalStatusList, isForCancellation: isForCancellation));
        }
        #endregion

        #region PUBLIC METHODS
        public async void OnShowLoadingAsync()
        {
            if (isForDismissLoading == false)
            {
                isForDismissLoading = true;

                await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
            }
        }

        public async void OnDismissLoadingAsync()
        {
            try
            {
                // Cleared before popping, so a later Loading result can push the modal again even
                // if this pop fails; any exception from the pop is discarded.
                isForDismissLoading = false;

                await Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {

            }
        }
        #endregion

        #region SUBMITTED RESULT
        async void SubmitResult(ResourceClient<object> result)
        {
            // Any status other than Loading ends the loading state, before the alert for that
            // status is shown.
            if(isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            switch (result.RequestStatus)
            {
                case RequestStatus.Success:
                    {
                        await DisplayAlert("Success", result.Message, "OK");

                        // After a success the page closes only when the result's Data is a string,
                        // and otherwise it stays open on the order.
                        if (result.Data is string)
                        {
                            await Navigation.PopAsync();
                        }
                        break;
                    }

                case RequestStatus.Error:
                    {
                        DisplayAlert("Sales Order Details", result.Message, "OK");
                        break;
                    }

                // Loading and any status not handled above both show the loading modal, which the
                // flag limits to one at a time.
                default:
                    {
                        OnShowLoadingAsync();
                        break;
                    }
            }
        }
        #endregion
    }
}
