/*
 * Code-behind for the invoice details page, a Xamarin.Forms page typed to its view model through
 * the base page class.
 */
using DaltaLio.Constants;
using DaltaLio.Models.Sales.SalesQuotation;
using DaltaLio.Services.Sales;
using DaltaLio.Services.Sales.Invoice;
using DaltaLio.Services.Sales.Quotation;
using DaltaLio.Helpers.Common;
using DaltaLio.ViewModels.Sales.Invoice.Submission;
using DaltaLio.Views.Common;
using DaltaLio.Views.Sales.Invoice.List;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.ViewModels.Sales.Quotation.Submission;

namespace DaltaLio.Views.Sales.Invoice.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvoiceDetailsPage : BaseViewPage<InvoiceDetailsViewModel>
    {
        public InvoiceDetailsPage()
        {
            // Builds the page from its compiled XAML, so named elements are usable only after this
            // call.
            InitializeComponent();
        }
    }
}
