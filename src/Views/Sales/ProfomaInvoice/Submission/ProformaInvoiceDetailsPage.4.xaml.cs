/*
 * Builds the proforma invoice details screen in code. The constructor loads the XAML part, then
 * replaces the page content with a scrollable stack built by CreateDetailsLayout. Every control is
 * bound by a string path to the page's binding context, reading from InvoiceModel and its nested
 * objects. Renaming a model property therefore breaks its binding silently at run time rather than
 * at compile time. The customer and totals sections share one tap command, ShowHideDetails.
 */
using System.Web.Services.Description;
using System.Windows.Input;
using DaltaLio.Enums.Sales;
using DaltaLio.Helpers;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Themes;
using DaltaLio.TranslateExtension;
using DaltaLio.Views.Common;
using DaltaLio.Views.Sales.Quote.Submission;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.ViewModels.Sales.ProfomaInvoice.Submission;
using DaltaLio.Styles;
using System.ComponentModel;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Views.Masters;
using DaltaLio.ViewModels.Sales.ProfomaInvoice;

namespace DaltaLio.Views.Sales.ProfomaInvoice.Submission
{
	public partial class ProformaInvoiceDetailsPage : BaseViewPage<ProformaInvoiceDetailsViewModel>
    {
		public ProformaInvoiceDetailsPage()
        {
            // InitializeComponent must run first, because assigning Content afterwards discards
            // any content the XAML set; swapping these lines would let the XAML layout win.
            InitializeComponent();            
            // The ScrollView lets the form scroll when the stacked fields and the auto-growing
            // editor are taller than the screen.
            Content = new ScrollView { Content = CreateDetailsLayout() };
        }

        private View CreateDetailsLayout()
        {
            var phoneEntry = new Entry { Keyboard = Keyboard.Telephone };
            // Entry.Text binds two-way by default, so edits flow back into the nested BpDetails
            // object; if InvoiceModel or BpDetails is null, the path resolves to nothing and the
            // entry stays empty.
            phoneEntry.SetBinding(Entry.TextProperty, "InvoiceModel.BpDetails.Phone2");

            var emailEntry = new Entry { Keyboard = Keyboard.Email };
            emailEntry.SetBinding(Entry.TextProperty, "InvoiceModel.BpDetails.Email");

            var postingDatePicker = new DatePicker();
            // DatePicker.Date also binds two-way, so picking a date writes it straight back to the
            // model.
            postingDatePicker.SetBinding(DatePicker.DateProperty, "InvoiceModel.PostingDate");

            var dueDatePicker = new DatePicker();
            dueDatePicker.SetBinding(DatePicker.DateProperty, "InvoiceModel.DocDueDate");

            var numAtCardEntry = new Entry();
            numAtCardEntry.SetBinding(Entry.TextProperty, "InvoiceModel.NumAtCard");

            var currencyEntry = new Entry();
            currencyEntry.SetBinding(Entry.TextProperty, "InvoiceModel.Currency");

            var requesterEntry = new Entry();
            requesterEntry.SetBinding(Entry.TextProperty, "InvoiceModel.RequesterDetails.Name");

            var customerSection = new StackLayout
            {
                Children =
                {
                    phoneEntry,
                    emailEntry,
                    postingDatePicker,
                    dueDatePicker,
                    numAtCardEntry,
                    currencyEntry,
                    requesterEntry
                }
            };
            // Setting IsEnabled on the container enables or disables all seven child inputs
            // together from DocStatusCode; the reference entry and comments editor sit outside
            // this section and are not affected.
            customerSection.SetBinding(VisualElement.IsEnabledProperty, "DocStatusCode");

            var referenceEntry = new Entry();
            referenceEntry.SetBinding(Entry.TextProperty, "InvoiceModel.ReferenceNo");

            var commentsEditor = new Editor { AutoSize = EditorAutoSizeOption.TextChanges };
            commentsEditor.SetBinding(Editor.TextProperty, "InvoiceModel.Comments");

            var customerTap = new TapGestureRecognizer();
            // No CommandParameter is set, so this tap and the totals tap invoke the same command
            // with a null parameter and cannot be told apart by it.
            customerTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowHideDetails");
            customerSection.GestureRecognizers.Add(customerTap);

            var itemsView = new CollectionView();
            // No ItemTemplate is set, so each document item is shown as its ToString() text.
            itemsView.SetBinding(ItemsView.ItemsSourceProperty, "InvoiceModel.DocItems");

            var totalsCurrencyLabel = new Label();
            totalsCurrencyLabel.SetBinding(Label.TextProperty, "InvoiceModel.Currency");

            var subtotalLabel = new Label();
            // These labels bind one-way and have no StringFormat, so amounts appear in their
            // default ToString form.
            subtotalLabel.SetBinding(Label.TextProperty, "InvoiceModel.Subtotal");

            var discountPercentLabel = new Label();
            discountPercentLabel.SetBinding(Label.TextProperty, "InvoiceModel.DiscountPercent");

            var discountAmountLabel = new Label();
            discountAmountLabel.SetBinding(Label.TextProperty, "InvoiceModel.DiscountAmount");

            var taxAmountLabel = new Label();
            taxAmountLabel.SetBinding(Label.TextProperty, "InvoiceModel.TaxAmount");

            var totalsSection = new StackLayout
            {
                Children =
                {
                    totalsCurrencyLabel,
                    subtotalLabel,
                    discountPercentLabel,
                    discountAmountLabel,
                    taxAmountLabel
                }
            };

            var totalsTap = new TapGestureRecognizer();
            totalsTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowHideDetails");
            totalsSection.GestureRecognizers.Add(totalsTap);

            // The order of these children is the on-screen order from top to bottom.
            return new StackLayout
            {
                Children =
                {
                    customerSection,
                    referenceEntry,
                    commentsEditor,
                    itemsView,
                    totalsSection
                }
            };
        }
    }
}
