/*
 * Displays one credit-note item by binding both the page and its header's frame to the item model
 * the caller passes in.
 */
using DaltaLio.Controls;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.CreditNote.Create;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.CreditNote.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditNoteItemDetailsPage : ContentPage
    {
        public CreditNoteItemDetailsPage(CreditNoteItemModel itemModel)
        {
            InitializeComponent();
            BindingContext = itemModel;
            // This runs after InitializeComponent, because HeaderView exists only once the XAML
            // has been loaded.
            HeaderView.CustomFrame.BindingContext = itemModel;
        }
    }
}
