namespace DaltaLio.Views.Sales.ProfomaInvoice.Submission {

    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ProformaInvoiceItemDetailsPage : global::Xamarin.Forms.ContentPage {

        /// <summary>
        /// Overwrites the passed model's DelDate and CreatedAt with the current time, so the
        /// caller's instance is changed and "Created Date" always shows page-open time.
        /// </summary>
        public ProformaInvoiceItemDetailsPage(global::DaltaLio.Models.Sales.Invoice.InvoiceItemModel invoiceItemModel) {
            this.InitializeComponent();
            invoiceItemModel.DelDate = System.DateTime.Now;
            invoiceItemModel.CreatedAt = System.DateTime.Now;
            BindingContext = invoiceItemModel;
            // CustomFrame gets the same model explicitly, so bindings inside the header's custom
            // view resolve against the invoice item.
            HeaderView.CustomFrame.BindingContext = invoiceItemModel;
        }
    }
}
