/*
 * Supplies the credit-note creation page by closing the generic sales creation page over the
 * credit-note view model, application model and item model types.
 */
using DaltaLio.ViewModels.Sales.CreditNote.Create;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.CreditNote.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateCreditNotePage : CreateSalesViewPage<CreateCreditNoteViewModel,Models.Sales.CreditNote.Create.CreditNoteApplicationModel,Models.Sales.CreditNote.Create.CreditNoteItemModel>
    {
        public CreateCreditNotePage()
        {
            // Builds the page's elements from its XAML, which is compiled at build time, so
            // elements declared there are only available after this call.
            InitializeComponent();
        }
    }
}
