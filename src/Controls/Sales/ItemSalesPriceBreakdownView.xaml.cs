/*
 * Shows a sales price breakdown (currency, subtotal, discount as percent and amount, and total) as
 * a Frame whose XAML content binds to the control's own bindable properties. It computes nothing
 * itself, so the total shown is whatever the caller supplies.
 */
using Xamarin.Forms;

namespace DaltaLio.Controls.Sales
{
	public partial class ItemSalesPriceBreakdownView : Frame
	{
		public ItemSalesPriceBreakdownView()
		{
			InitializeComponent();
			// Content exists only after InitializeComponent loads the XAML. Pointing its
			// BindingContext at this control lets the inner bindings read these properties, while
			// the Frame keeps the context it inherits from its parent, so outer bindings that set
			// these properties still resolve.
			Content.BindingContext = this;
		}

		public string Currency
		{
			get => (string)GetValue(CurrencyProperty);
			set => SetValue(CurrencyProperty, value);
		}

		public decimal Subtotal
		{
			get => (decimal)GetValue(SubtotalProperty);
			set => SetValue(SubtotalProperty, value);
		}

		public decimal DiscountPercent
		{
			get => (decimal)GetValue(DiscountPercentProperty);
			set => SetValue(DiscountPercentProperty, value);
		}

		public decimal DiscountAmount
		{
			get => (decimal)GetValue(DiscountAmountProperty);
			set => SetValue(DiscountAmountProperty, value);
		}

		public decimal TotalAmount
		{
			get => (decimal)GetValue(TotalAmountProperty);
			set => SetValue(TotalAmountProperty, value);
		}

		/// <summary>
		/// Each registration uses OneWay mode, so values flow from the bound source into the
		/// control and are never written back.
		/// </summary>
		public static readonly BindableProperty CurrencyProperty =
			BindableProperty.Create(nameof(Currency), typeof(string), typeof(SalesPriceBreakdownView), null, BindingMode.OneWay);

		public static readonly BindableProperty SubtotalProperty =
			BindableProperty.Create(nameof(Subtotal), typeof(decimal), typeof(SalesPriceBreakdownView), null, BindingMode.OneWay);

		public static readonly BindableProperty DiscountPercentProperty =
			BindableProperty.Create(nameof(DiscountPercent), typeof(decimal), typeof(SalesPriceBreakdownView), null, BindingMode.OneWay);

		public static readonly BindableProperty DiscountAmountProperty =
			BindableProperty.Create(nameof(DiscountAmount), typeof(decimal), typeof(SalesPriceBreakdownView), null, BindingMode.OneWay);

		public static readonly BindableProperty TotalAmountProperty =
			BindableProperty.Create(nameof(TotalAmount), typeof(decimal), typeof(SalesPriceBreakdownView), null, BindingMode.OneWay);
	}
}
