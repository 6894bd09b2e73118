namespace DaltaLio.Views.Sales.ProfomaInvoice.Submission {

    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ProformaInvoiceItemDetailsPage : global::Xamarin.Forms.ContentPage {

        /// <summary>
        /// The page binds directly to the given item model, leaving its dates as they are.
        /// </summary>
        public ProformaInvoiceItemDetailsPage(global::DaltaLio.Models.Sales.Invoice.InvoiceItemModel invoiceItemModel) {
            this.InitializeComponent();
            BindingContext = invoiceItemModel;
            // CustomFrame gets the same model explicitly, so bindings inside the header's custom
            // view resolve against the invoice item.
            HeaderView.CustomFrame.BindingContext = invoiceItemModel;
        }
    }
}
