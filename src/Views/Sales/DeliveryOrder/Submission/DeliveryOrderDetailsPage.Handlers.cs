/*
 * Event handlers for the delivery order details page that forward approval taps, submitted
 * approval results, menu taps and refresh requests to the page's own methods and view model.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.DeliveryOrder;
using DaltaLio.ViewModels.Sales.DeliveryOrder.Submission;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.CustomRenderer;
using Newtonsoft.Json;
using System.Net.Http;
using Xamarin.Essentials;
using FFImageLoading;

namespace DaltaLio.Views.Sales.DeliveryOrder.Submission
{
    public partial class DeliveryOrderDetailsPage : Views.Common.BaseViewPage<DeliveryOrderDetailsViewModel>
    {
        #region Events
        /// <summary>
        /// The cancellation flag passes through unchanged, so one handler serves both approval and
        /// cancellation taps.
        /// </summary>
        private void ApprovalContainer_ApprovalTapped(bool isForCancellation) => NavigateToApprovalDetails(isForCancellation);
        /// <summary>
        /// The callback handed to SubmitResult shows the result's message in an alert before it
        /// checks whether to leave the page.
        /// </summary>
        private void ApprovalContainer_SubmitApproval(RestApiClient.ResourceClient<object> result) => SubmitResult(result, async a => {
            await DisplayAlert("Success", a.Message, "OK");
            // The page is popped only when the result's Data is a string; any other Data leaves
            // the user on this page.
            if (a.Data is string)
            {
                await Navigation.PopAsync();
            }
        });
        private void MenuItems_MenuTapped(Models.Common.NavigationMenuModel menu) => OnMoreOptionsClicked(menu);
        /// <summary>
        /// Both the sender and the order argument are ignored; the handler only sets IsRefreshing
        /// to true.
        /// </summary>
        private void ViewModel_RefreshStateChanged(ViewModels.Common.BaseViewModel sender, DeliveryOrderModel arg)
        {
            ViewModel.IsRefreshing = true;
        }
        #endregion
    }
}
