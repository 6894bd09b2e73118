/*
 * Exposes a price breakdown (currency, subtotal, discount, tax, prepayment and total) as bindable
 * properties that a page can bind from outside, while the XAML layout inside the frame binds to
 * those same properties. The control does no arithmetic of its own, so every amount, including the
 * total, is stored and shown exactly as the caller sets it. Each CLR property wraps GetValue and
 * SetValue on its matching BindableProperty, so bindings and direct assignments share one value.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls.Sales
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesPriceBreakdownView : Frame
    {
        /// <summary>
        /// Currency defaults to null, so currency text bound to it stays empty until a caller sets
        /// it.
        /// </summary>
        public static readonly BindableProperty CurrencyProperty = BindableProperty.Create("Currency", typeof(string), typeof(SalesPriceBreakdownView), null);
        /// <summary>
        /// No default value is passed for the decimal properties, so Xamarin.Forms falls back to
        /// the type's default and they start at zero.
        /// </summary>
        public static readonly BindableProperty SubtotalProperty = BindableProperty.Create("Subtotal", typeof(decimal), typeof(SalesPriceBreakdownView));
        public static readonly BindableProperty DiscountPercentProperty = BindableProperty.Create("DiscountPercent", typeof(decimal), typeof(SalesPriceBreakdownView));
        public static readonly BindableProperty DiscountAmountProperty = BindableProperty.Create("DiscountAmount", typeof(decimal), typeof(SalesPriceBreakdownView));
        public static readonly BindableProperty TaxAmountProperty = BindableProperty.Create("TaxAmount", typeof(decimal), typeof(SalesPriceBreakdownView));
        public static readonly BindableProperty PreAmountPercentProperty = BindableProperty.Create("PreAmountPercent", typeof(decimal), typeof(SalesPriceBreakdownView));
        public static readonly BindableProperty PrePaymentAmountProperty = BindableProperty.Create("PrePaymentAmount", typeof(decimal), typeof(SalesPriceBreakdownView));
        /// <summary>
        /// Both flags start as false until a binding or caller sets them.
        /// </summary>
        public static readonly BindableProperty ShowPrePaymentProperty = BindableProperty.Create("ShowPrePayment", typeof(bool), typeof(SalesPriceBreakdownView), false);
        public static readonly BindableProperty IsInterchangeWithPrePaymentProperty = BindableProperty.Create("IsInterchangeWithPrePayment", typeof(bool), typeof(SalesPriceBreakdownView), false);
        public static readonly BindableProperty TotalAmountProperty = BindableProperty.Create("TotalAmount", typeof(decimal), typeof(SalesPriceBreakdownView));

        public SalesPriceBreakdownView()
        {
            InitializeComponent();

            // Content is created by InitializeComponent, so this must follow it or Content would
            // be null. Only the inner content gets this control as its context, so the Frame keeps
            // the BindingContext inherited from its parent, and bindings a page places on these
            // properties still resolve against the page's own context.
            Content.BindingContext = this;
        }

        /// <summary>
        /// Going through SetValue instead of a backing field raises change notification, which is
        /// how the inner layout's bindings refresh when a value changes.
        /// </summary>
        public string Currency { 
            get {
                return (string)GetValue(CurrencyProperty);
            }
            set
            {
                SetValue(CurrencyProperty, value);
            }
        }

        public decimal Subtotal
        {
            get
            {
                return (decimal)GetValue(SubtotalProperty);
            }
            set
            {
                SetValue(SubtotalProperty, value);
            }
        }

        public decimal DiscountPercent
        {
            get
            {
                return (decimal)GetValue(DiscountPercentProperty);
            }
            set
            {
                SetValue(DiscountPercentProperty, value);
            }
        }

        public decimal DiscountAmount
        {
            get
            {
                return (decimal)GetValue(DiscountAmountProperty);
            }
            set
            {
                SetValue(DiscountAmountProperty, value);
            }
        }

        public decimal TaxAmount
        {
            get
            {
                return (decimal)GetValue(TaxAmountProperty);
            }
            set
            {
                SetValue(TaxAmountProperty, value);
            }
        }

        public decimal PreAmountPercent
        {
            get
            {
                return (decimal)GetValue(PreAmountPercentProperty);
            }
            set
            {
                SetValue(PreAmountPercentProperty, value);
            }
        }

        public decimal PrePaymentAmount
        {
            get
            {
                return (decimal)GetValue(PrePaymentAmountProperty);
            }
            set
            {
                SetValue(PrePaymentAmountProperty, value);
            }
        }

        public bool ShowPrePayment
        {
            get
            {
                return (bool)GetValue(ShowPrePaymentProperty);
            }
            set
            {
                SetValue(ShowPrePaymentProperty, value);
            }
        }
        public bool IsInterchangeWithPrePayment 
        { 
            get
            {
                return (bool)GetValue(IsInterchangeWithPrePaymentProperty);
            }
            set
            {
                SetValue(IsInterchangeWithPrePaymentProperty, value);
            }
        }

        /// <summary>
        /// Stored as given, not derived from Subtotal, DiscountAmount or TaxAmount, so a caller
        /// that changes those must also set this for the shown total to match.
        /// </summary>
        public decimal TotalAmount
        {
            get
            {
                return (decimal)GetValue(TotalAmountProperty);
            }
            set
            {
                SetValue(TotalAmountProperty, value);
            }
        }
    }
}
