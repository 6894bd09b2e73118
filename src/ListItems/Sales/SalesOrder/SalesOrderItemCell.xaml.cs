/*
 * Shows one sales order or invoice line inside a Frame and decides which of its labels are
 * visible. The constructor sets the SO/DO and delivered labels once, and OnBindingContextChanged
 * re-checks the delivered-quantity label whenever the item changes. The OverrideQuoNoVisible
 * bindable property drives the quotation-number label.
 */
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.SalesOrder;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.SalesOrder
{
    /*
     * This is cell template for SalesOrderItem
     */
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderItemCell : Frame
    {
        /// <summary>
        /// The callback runs only when the value changes, so the default of true does not touch
        /// lblQuoNo until a binding sets it.
        /// </summary>
        public static BindableProperty OverrideQuoNoVisibleProperty = BindableProperty.Create(propertyName: "OverrideQuoNoVisible", returnType: typeof(bool), declaringType: typeof(SalesOrderItemCell), defaultValue: true, BindingMode.OneWay, propertyChanged: (bindable, oldVal, newVal) =>
        {
            (bindable as SalesOrderItemCell).UpdateQuoNoVisible((bool)newVal);
        });

        public bool OverrideQuoNoVisible
        {
            get => (bool)GetValue(OverrideQuoNoVisibleProperty);
            set => SetValue(OverrideQuoNoVisibleProperty, value);
        }

        public void UpdateQuoNoVisible(bool data)
        {
            lblQuoNo.IsVisible = data;
        }

        private readonly bool _showDeliveredQty;

        public SalesOrderItemCell(bool showDeliveredQty = false)
        {
            _showDeliveredQty = showDeliveredQty;
            // Must run before the visibility steps below, because the named labels are created
            // here.
            InitializeComponent();
            checkIfInvoice();

            var salesOrderItem = BindingContext as SalesOrderItemModel;

            delDateLabel.IsVisible = showDeliveredQty;
            // A null context makes `?.IsEdit == false` evaluate to false, which hides the label.
            delQtyLabel.IsVisible = showDeliveredQty && salesOrderItem?.IsEdit == false;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            delQtyLabel.IsVisible = _showDeliveredQty && (BindingContext as SalesOrderItemModel)?.IsEdit == false;
        }

        void checkIfInvoice()
        {
            var hasDoSo = false;

            var model = BindingContext;

            // This check runs only from the constructor, so SO/DO visibility is not re-evaluated
            // when the binding context changes later.
            if (model is InvoiceItemModel)
            {
                // If either flag is true, both labels are shown.
                hasDoSo = ((InvoiceItemModel)model).HasSO || ((InvoiceItemModel)model).HasDO;
            }

            soNoLabel.IsVisible = hasDoSo;
            doNoLabel.IsVisible = hasDoSo;
        }
    }
}
