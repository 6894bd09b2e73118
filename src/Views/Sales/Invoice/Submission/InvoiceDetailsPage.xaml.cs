using DaltaLio.Controls;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.Invoice.Submission;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Views.Common;

namespace DaltaLio.Views.Sales.Invoice.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvoiceDetailsPage : BaseViewPage<InvoiceDetailsViewModel>
    {

        private readonly DetailApprovalRouteModel _routeModel;

        protected override bool OnBackButtonPressed()
        {
            // Unsubscribing needs the same sender type, payload type and message name as the
            // subscription, or the page keeps receiving invoice updates.
            MessagingCenter.Unsubscribe<BaseViewModel, InvoiceModel>(this, "UpdateInvoiceDetailChanges");

            return base.OnBackButtonPressed();
        }

        #region Tap events

        private async void OnItemTapped(object sender, EventArgs e)
        {
            //Throttler will resolve multiple taps
            if (uti)
            {
                // The flag is cleared before the await, so taps made while the push is still
                // running are ignored until it finishes.
                uti = false;
                if (!(((TappedEventArgs)e).Parameter is InvoiceItemModel selectedItem))
                {
                    return;
                }
                // The detail page takes only the item, so the invoice's creation time is copied
                // onto it first.
                selectedItem.CreatedAt = ViewModel.InvoiceModel.CreatedAt;
                await Navigation.PushAsync(new InvoiceItemDetailsPage(selectedItem));
                uti = true;
            }
        }


        private async void NavigateToApprovalDetails(bool isForCancellation)
        {
            var stack = new ApprovalProgressDetailPage(ViewModel.InvoiceModel.ApprovalStatusList,
                false);
            await Navigation.PushAsync(stack);
        }       

        #endregion

        #region Menu actions

        /// <summary>
        /// Only the four titles below act; any other menu title does nothing.
        /// </summary>
        private async void MenuItemTapped(NavigationMenuModel menu)
        {
            switch(menu.Title)
            {
                case TitleValues.Accounting:
                    {
                        // With no fiscal assignment details the Accounting item does nothing.
                        if (ViewModel?.InvoiceModel?.FiscalAssignmentDetailsModel == null)
                            return;
                        await Navigation.PushAsync(new AccountingPage(ViewModel.InvoiceModel.FiscalAssignmentDetailsModel,
                            null, null, DaltaLio.Constants.Masters.HeaderConstants.SalesInvoice));
                        break;
                    }
                case TitleValues.ViewLink:
                    {
                        LinkHandler.GoToPage(typeof(SalesOrderViewLinksPage));
                        break;
                    }
                case TitleValues.AuditTrail:
                    {
                        var page = new AuditTrailListPage();
                        // The Id is null when no invoice is loaded; that null is passed on as it
                        // is.
                        page.LoadData("SALES_INVOICE", ViewModel.InvoiceModel?.Id);
                        await Navigation.PushAsync(page);
                        break;
                    }
                case TitleValues.Attachments:
                    {
                        var page = new AttachmentListPage();
                        page.LoadData("SALES_INVOICE", ViewModel.InvoiceModel?.Id);
                        await Navigation.PushAsync(page);
                        break;
                    }
            }
        }

        #endregion
    }
}
