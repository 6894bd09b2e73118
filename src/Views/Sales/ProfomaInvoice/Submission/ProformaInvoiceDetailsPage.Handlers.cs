/*
 * Event handlers for the proforma invoice details page: rejections and menu taps are forwarded
 * unchanged, while an added-item result goes to SubmitResult with a callback.
 */
using DaltaLio.Controls;
using DaltaLio.CustomRenderer;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Sales.ProfomaInvoice.Submission;
using DaltaLio.Views.Common;
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.ProfomaInvoice.Submission
{
    public partial class ProformaInvoiceDetailsPage : BaseViewPage<ProformaInvoiceDetailsViewModel>
    {
        void OnRejected(bool isForCancellation) => NavigateToApprovalDetails(isForCancellation);

        /// <summary>
        /// The callback shows the result message and waits for the alert to close before any
        /// navigation.
        /// </summary>
        void onItemAdded(ResourceClient<object> result) => SubmitResult(result, async a =>
        {
            await DisplayAlert("Success", a.Message, "OK");

            // Only string Data closes the page; any other value, including null, keeps the user
            // here.
            if (a.Data is string)
                await Navigation.PopAsync();
        });

        void OnMenuItemTapped(NavigationMenuModel menu) => OnMoreOptionClicked(menu);
    }
}
