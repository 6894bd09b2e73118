/*
 * Builds the credit note details screen in code as one scrollable vertical stack of labels, inputs
 * and sub-views. Each control binds by path to the page's inherited binding context. The approval
 * sections show or hide through boolean bindings, and amounts share one right-aligned two-decimal
 * formatter.
 */
using DaltaLio.ViewModels.Sales.CreditNote.Submission;
using DaltaLio.Views.Common;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.CreditNote.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreditNoteDetailsPage : BaseViewPage<CreditNoteDetailsViewModel>
    {
        /// <summary>
        /// Returns a ScrollView wrapping the whole stack, so the caller can use it as page content.
        /// </summary>
        private View CreateDetailsContent()
        {
            var businessPartnerView = new ContentView();
            // Binding BindingContextProperty rebinds this view's own context, so anything placed
            // inside it resolves paths against BpDetails rather than the page context.
            businessPartnerView.SetBinding(BindingContextProperty, "CreditNoteModel.BpDetails");

            var postingDateLabel = new Label();
            // "{0:d}" formats with the current culture's short date pattern, so the shown text
            // follows device locale.
            postingDateLabel.SetBinding(Label.TextProperty, "CreditNoteModel.PostingDate", stringFormat: "{0:d}");

            var dueDateLabel = new Label();
            dueDateLabel.SetBinding(Label.TextProperty, "CreditNoteModel.DocDueDate", stringFormat: "{0:d}");

            var customerReferenceEntry = new Entry();
            // Entry.Text binds two-way by default, so typing here writes back into NumAtCard.
            customerReferenceEntry.SetBinding(Entry.TextProperty, "CreditNoteModel.NumAtCard");

            var currencyLabel = new Label();
            currencyLabel.SetBinding(Label.TextProperty, "CreditNoteModel.Currency");

            var requesterLabel = new Label();
            requesterLabel.SetBinding(Label.TextProperty, "CreditNoteModel.RequesterDetails.Name");

            var commentsEditor = new Editor();
            // Editor.Text is also two-way by default, so comment edits flow back to the model.
            commentsEditor.SetBinding(Editor.TextProperty, "CreditNoteModel.Comments");

            var detailsHeader = new Label { Text = "Details", FontAttributes = FontAttributes.Bold };
            var detailsTap = new TapGestureRecognizer();
            // The header tap and the button below both bind to the same ShowHideDetails command,
            // so either one triggers it.
            detailsTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShowHideDetails");
            detailsHeader.GestureRecognizers.Add(detailsTap);

            var showHideButton = new Button { Text = "Show / Hide" };
            showHideButton.SetBinding(Button.CommandProperty, "ShowHideDetails");

            var itemsView = new CollectionView();
            // No ItemTemplate is set, so CollectionView renders each item by its ToString() text.
            itemsView.SetBinding(ItemsView.ItemsSourceProperty, "CreditNoteModel.DocItems");

            var totalsCurrencyLabel = new Label();
            totalsCurrencyLabel.SetBinding(Label.TextProperty, "CreditNoteModel.Currency");

            var approvalDetailsView = new ContentView();
            // This rebinding makes anything inside resolve against ApprovalDetailsModel instead of
            // the page context.
            approvalDetailsView.SetBinding(BindingContextProperty, "ApprovalDetailsModel");

            // Wrapping lets IsApprovalProgressShown hide the approval details without touching
            // their own context.
            var approvalProgressView = new ContentView { Content = approvalDetailsView };
            approvalProgressView.SetBinding(IsVisibleProperty, "IsApprovalProgressShown");

            var approvalActions = new StackLayout { Orientation = StackOrientation.Horizontal };
            approvalActions.SetBinding(IsVisibleProperty, "IsForApproval");

            // Child order here is the top-to-bottom order on screen.
            var layout = new StackLayout
            {
                Children =
                {
                    businessPartnerView,
                    detailsHeader,
                    showHideButton,
                    new Label { Text = "Posting Date" },
                    postingDateLabel,
                    new Label { Text = "Due Date" },
                    dueDateLabel,
                    new Label { Text = "Customer Reference" },
                    customerReferenceEntry,
                    new Label { Text = "Currency" },
                    currencyLabel,
                    new Label { Text = "Requester" },
                    requesterLabel,
                    new Label { Text = "Comments" },
                    commentsEditor,
                    itemsView,
                    totalsCurrencyLabel,
                    new Label { Text = "Subtotal" },
                    CreateAmountLabel("CreditNoteModel.Subtotal"),
                    new Label { Text = "Discount %" },
                    CreateAmountLabel("CreditNoteModel.DiscountPercent"),
                    new Label { Text = "Discount" },
                    CreateAmountLabel("CreditNoteModel.DiscountAmount"),
                    new Label { Text = "Tax" },
                    CreateAmountLabel("CreditNoteModel.TaxAmount"),
                    new Label { Text = "Total" },
                    CreateAmountLabel("CreditNoteModel.TotalAmount"),
                    approvalProgressView,
                    approvalActions
                }
            };

            // The stack is taller than most screens, so it sits inside a ScrollView.
            return new ScrollView { Content = layout };
        }

        private static Label CreateAmountLabel(string path)
        {
            // End alignment right-justifies amounts so their digits line up in a column.
            var label = new Label { HorizontalTextAlignment = TextAlignment.End };
            // "{0:N2}" adds group separators and two decimals, e.g. 1234.5 shows as "1,234.50"
            // under an en-US culture.
            label.SetBinding(Label.TextProperty, path, stringFormat: "{0:N2}");
            return label;
        }
    }
}
