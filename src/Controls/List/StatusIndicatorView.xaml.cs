/*
 * A Frame that shows an approval status as a label on a colored background and, once the status
 * reads approved, can swap it for a document status label. Three bindable properties feed static
 * change handlers that write directly into the named XAML elements. The handlers do nothing while
 * the view has no parent, so values set before it is attached are not rendered by them. A
 * cancellation flag forces the approval display to PENDING whatever StatusCode holds. The document
 * status handler reads the approval label's current text, so its visibility choice depends on that
 * label having been set first.
 */
using DaltaLio.Helpers.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls.List
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatusIndicatorView : Frame
    {
        public static readonly BindableProperty StatusCodeProperty = BindableProperty.Create(
                nameof(StatusCode), typeof(StatusEnum.ApprovalStatusEnum), typeof(StatusIndicatorView), null, propertyChanged: OnStatusChanged);

        public static readonly BindableProperty IsForCancelApplicationProperty =
            BindableProperty.Create(nameof(IsForCancelApplication), typeof(bool), typeof(StatusIndicatorView), false, propertyChanged: OnCancellationChanged);

        public static readonly BindableProperty DocStatusCodeProperty =
            BindableProperty.Create(nameof(DocStatusCode), typeof(DocStatusEnum.DocumentStatusEnum), typeof(StatusIndicatorView), DocStatusEnum.DocumentStatusEnum.NULL, propertyChanged: OnDocStatusChanged);

        public StatusIndicatorView()
        {
            InitializeComponent();
            // Points bindings inside the XAML content at this view's own properties instead of an
            // inherited binding context.
            Content.BindingContext = this;
        }

        private static void OnStatusChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var statusView = bindable as StatusIndicatorView;
            // Also returns when the bindable is not a StatusIndicatorView, since the as-cast
            // yields null.
            if (statusView?.Parent == null)
            {
                return;
            }
            // With IsForCancelApplication true, a new StatusCode of APPROVED still shows PENDING
            // text and color.
            statusView.StatusDescLabel.Text = StatusEnum.GetApprovalStatusDescription(statusView.IsForCancelApplication ? StatusEnum.ApprovalStatusEnum.PENDING : (StatusEnum.ApprovalStatusEnum)newvalue);
            statusView.StatusView.BackgroundColor = StatusEnum.GetStatusColor(statusView.IsForCancelApplication ? StatusEnum.ApprovalStatusEnum.PENDING : (StatusEnum.ApprovalStatusEnum)newvalue);
        }

        private static void OnCancellationChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var statusView = bindable as StatusIndicatorView;
            if (statusView?.Parent == null)
            {
                return;
            }
            // Uses the new flag and the current StatusCode, so toggling the flag back to false
            // restores that code's text and color.
            statusView.StatusDescLabel.Text = StatusEnum.GetApprovalStatusDescription((bool)newvalue ? StatusEnum.ApprovalStatusEnum.PENDING : statusView.StatusCode);
            statusView.StatusView.BackgroundColor = StatusEnum.GetStatusColor((bool)newvalue ? StatusEnum.ApprovalStatusEnum.PENDING : statusView.StatusCode);
        }

        private static void OnDocStatusChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var statusView = bindable as StatusIndicatorView;
            if (statusView?.Parent == null)
            {
                return;
            }

            statusView.DocStatusLabel.Text = DocStatusEnum.GetDocStatusDescription((DocStatusEnum.DocumentStatusEnum)newvalue);
            statusView.DocStatusLabel.TextColor = DocStatusEnum.GetDocumentStatusColor((DocStatusEnum.DocumentStatusEnum)newvalue);

            // Compares displayed text rather than StatusCode, so an approved code shown as PENDING
            // under cancellation keeps the document status hidden.
            var showDocStatus = statusView.StatusDescLabel.Text == StatusEnum.GetApprovalStatusDescription(StatusEnum.ApprovalStatusEnum.APPROVED) &&
            !string.IsNullOrEmpty(statusView.DocStatusLabel.Text);

            // Exactly one of the document label and the status view ends up visible.
            statusView.DocStatusLabel.IsVisible = showDocStatus;
            statusView.StatusView.IsVisible = !showDocStatus;
        }

        public StatusEnum.ApprovalStatusEnum StatusCode
        {
            get => (StatusEnum.ApprovalStatusEnum)GetValue(StatusCodeProperty);
            set => SetValue(StatusCodeProperty, value);
        }

        public bool IsForCancelApplication
        {
            get => (bool)GetValue(IsForCancelApplicationProperty);
            set => SetValue(IsForCancelApplicationProperty, value);
        }

        public DocStatusEnum.DocumentStatusEnum DocStatusCode
        {
            get => (DocStatusEnum.DocumentStatusEnum)GetValue(DocStatusCodeProperty);
            set => SetValue(DocStatusCodeProperty, value);
        }
    }
}
