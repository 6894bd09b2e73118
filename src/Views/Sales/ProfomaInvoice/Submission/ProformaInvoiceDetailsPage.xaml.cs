/*
 * Shows proforma invoice details. While visible, it listens for two proforma invoice messages and
 * sets the view model's refresh flag on either. Tapping an item pushes that item's details page.
 * It can also open approval progress for either the cancellation or the approval status list.
 */
using System;
using DaltaLio.Models.Common;
using DaltaLio.ViewModels.Sales;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.ViewModels.Sales.ProfomaInvoice.Submission;
using DaltaLio.Services;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.Views.Sales.ProfomaInvoice.Submission
{
    [XamlFilePath("Views/Sales/ProfomaInvoice/Submission/ProformaInvoiceDetailsPage.xaml")]
    public partial class ProformaInvoiceDetailsPage : DaltaLio.Views.Common.BaseViewPage<ProformaInvoiceDetailsViewModel>
    {
        readonly DetailApprovalRouteModel _routeModel;
        /// <summary>
        /// Tap gate: cleared before pushing the item page and set again once the push completes, so
        /// repeated taps during navigation are ignored.
        /// </summary>
        bool uti = true;

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Both handlers ignore the message payload and only set IsRefreshing to true.
            MessagingCenter.Subscribe<BaseViewModel, ProformaInvoiceModel>(this, "CreateProformaInvoiceChanges", (sender, arg) =>
            {
                ViewModel.IsRefreshing = true;
            });

            MessagingCenter.Subscribe<BaseViewModel, ProformaInvoiceModel>(this, "UpdateProformaInvoiceDetailChanges", (sender, arg) =>
            {
                ViewModel.IsRefreshing = true;
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<BaseViewModel>(this, "UpdateInvoiceDetailChanges");
        }

        async void OnItemTapped(System.Object sender, System.EventArgs e)
        {
            if (uti)
            {
                uti = false;

                // Any tap parameter that is not an invoice item model makes the method return
                // before navigating.
                var model = ((TappedEventArgs)e).Parameter as DaltaLio.Models.Sales.Invoice.InvoiceItemModel;

                if (model is null)
                {
                    return;
                }

                await Navigation.PushAsync(new ProformaInvoiceItemDetailsPage(model));

                uti = true;
            }
        }

        private async void NavigateToApprovalDetails(bool isForCancellation)
        {
            // isForCancellation chooses the status list and is passed on to the page.
            await Navigation.PushAsync(new Common.ApprovalProgressDetailPage(isForCancellation ? ViewModel.InvoiceModel.CancellationStatusList : ViewModel.InvoiceModel.ApprovalStatusList, isForCancellation));
        }
    }
}
