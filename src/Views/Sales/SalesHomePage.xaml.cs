/*
 * Serves as a sales hub page that turns taps on menu options into navigation to the matching sales
 * screens. The constructor links two controls from the XAML: the FAB menu's open event toggles a
 * blur overlay, and the option collection's click event sends the chosen option to OnMenuTapped.
 * OnMenuTapped maps the option's class id to a page and pushes it, with a flag that ignores
 * further taps until the push finishes.
 */
using System;
using DaltaLio.Views.Sales.KPI;
using DaltaLio.Controls.List;
using System.Runtime.ExceptionServices;
using DaltaLio.Views.Sales.BusinesPartner.Listing;
using DaltaLio.ViewModels.Sales;
using DaltaLio.Views.Sales.DeliveryOrder;
using DaltaLio.Views.Sales.Invoice;
using DaltaLio.Views.Sales.StockAlert;
using DaltaLio.Views.Sales.CustomerAging;
using DaltaLio.Views.Sales.CreditNote;
using DaltaLio.Views.Sales.SalesOrder;
using DaltaLio.Views.Sales.ProfomaInvoice;
using DaltaLio.Views.Sales.Quotation;
using DaltaLio.Views.Sales.PurchaseRequisition;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Models.Common;

using DaltaLio.ViewModels;

using Plugin.LocalNotification;
using DaltaLio.CustomRenderer.Fab;

namespace DaltaLio.Views.Sales
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesHomePage : ContentPage
    {
        /// <summary>
        /// Cleared just before a push and set again after it completes, so taps that arrive while a
        /// push is in progress do nothing.
        /// </summary>
        private bool _canNavigate = true;

        public SalesHomePage()
        {
            InitializeComponent();

            // The FAB menu reports whether it is opening, and that flag decides whether the blur
            // overlay is shown.
            FABMenu.OpenFabMenu += (showBlur) =>
            {
                ShowBlurInPage(showBlur);
            };

			// Each option tapped in the collection is routed to OnMenuTapped.
			OptionCollection.OnClickOption += (option) =>
			{
				OnMenuTapped(option);
			};
		}

        public void ShowBlurInPage(bool showBlur)
        {
            BGBlur.IsVisible = showBlur;
        }

        private async void OnMenuTapped(ButtonOptionModel optionModel)
        {
            if (_canNavigate == true)
            {
                _canNavigate = false;

                // Matches the class id exactly, including case and spaces, against the fixed
                // labels below.
                switch (optionModel.OptionClassId)
                {
                    case "Credit Note":
                        await Navigation.PushAsync(new CreditNoteOptionPage());
                        break;
                    case "Customer Aging":
                        await Navigation.PushAsync(new CustomerAgingPage());
                        break;
                    case "Delivery Order":
						await Navigation.PushAsync(new DeliveryOrderOptionPage());
                        break;
                    case "Proforma Invoice":
						await Navigation.PushAsync(new ProfomaInvoiceOptionPage());
						break;
                    case "Purchase Requisition":
						await Navigation.PushAsync(new PurchaseRequisitionOptionPage());
						break;
                    case "Quotation":
						await Navigation.PushAsync(new QuotationOptionPage());
						break;
                    case "Sales Invoice":
                        await Navigation.PushAsync(new InvoiceOptionPage());
						break;
                    case "Sales KPI":
                        await Navigation.PushAsync(new KpiPage());
                        break;
                    case "Sales Order":
						await Navigation.PushAsync(new SalesOrderOptionPage());
                        break;
                    case "Stock Alert":
						await Navigation.PushAsync(new StockAlertPage());
						break;
                    case "Business Partner":
                        await Navigation.PushAsync(new BusinessPartnerPage());
                        break;
                    // Any id not listed, or a null one, opens the Customer Aging page.
                    default:
						await Navigation.PushAsync(new CustomerAgingPage());
						break;
                }

                // Runs only after PushAsync has completed, so the next tap can navigate again.
                _canNavigate = true;
            }
        }
    }
}
