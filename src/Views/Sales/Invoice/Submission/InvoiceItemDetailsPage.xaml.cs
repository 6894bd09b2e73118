/*
 * Shows the details of one invoice item by binding the passed item model to the page and directly
 * to the frame inside its header view.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.CommunityToolkit.Extensions;
using DaltaLio.Models.Sales.Invoice;

namespace DaltaLio.Views.Sales.Invoice.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvoiceItemDetailsPage : ContentPage
    {
        #region Constructors
        public InvoiceItemDetailsPage (InvoiceItemModel invoiceItemModel)
        {
            // Must run before the binding lines, because it creates the named XAML elements,
            // including HeaderView.
            InitializeComponent ();
            BindingContext = invoiceItemModel;
            // An explicitly set BindingContext takes precedence, so the frame binds to the item
            // even if it would otherwise get a different context.
            HeaderView.CustomFrame.BindingContext = invoiceItemModel;
        }

        #endregion
    }
}
