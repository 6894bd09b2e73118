/*
 * Dashboard panel for sales information with a monthly/yearly toggle that broadcasts the chosen
 * period through MessagingCenter, plus tap handlers that each open an empty creation page for a
 * sales document. The panel keeps no state: it only sends messages and pushes pages.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ProgressRingControl.Forms.Plugin;
using DaltaLio.Views.Sales.SalesOrder.Create;
using DaltaLio.Views.Sales.PurchaseRequisition.Create;
using DaltaLio.Views.Sales.DeliveryOrder.Create;
using DaltaLio.Views.Sales.Invoice.Create;
using DaltaLio.Views.Sales.Quotation.Create;
using DaltaLio.Models.Sales.DeliveryOrder;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.SalesOrder;
using System;

namespace DaltaLio.Views.General.Dashboard.SelsaVik
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WCSalesInfoDashboardView : ContentView
    {
        public WCSalesInfoDashboardView()
        {
            InitializeComponent();
        }

        private void OnMonthlyYearlyTapped(object sender, EventArgs eventArgs)
        {
            // Sends true only when the tapped Frame's ClassId is "monthly", otherwise false;
            // subscribers must listen for "UpdateSalesInfo" with this view type as sender and a
            // bool argument.
            MessagingCenter.Send(this, "UpdateSalesInfo", ((Frame)sender).ClassId == "monthly" ? true : false);
        }

        private async void CreateSO_Tapped(object sender, EventArgs e)
        {
            // Casting each null to a model type picks the matching constructor overload.
            await Navigation.PushAsync(new CreateSalesOrderPage("", false, false, (Models.BusinessPartner.BusinessPartnerModel.BusinessPartnerModel)null, (SalesOrderModel)null));
        }

        private async void CreatePR_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CreatePurchaseRequisitionPage("", false, false));
        }

        private async void CreateSI_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CreateInvoicePage("", false, false, (InvoiceModel)null));
        }

        private async void CreateDO_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CreateDeliveryOrderPage("", false, false, (DeliveryOrderModel)null));
        }

        private async void CreateQuo_Tapped(object sender, EventArgs e)
        {
            // Each handler passes an empty string, two false flags and null models, which opens a
            // blank creation form.
            await Navigation.PushAsync(new CreateQuotationPage("", false, false, null, null));
        }
    }
}
