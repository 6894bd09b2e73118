/*
 * A Frame-based detail header that exposes a title, an image string, an approval status and two
 * flags as bindable properties, so pages can set or bind them in XAML, while its compiled XAML
 * content reads them through its own binding context.
 */
using DaltaLio.Helpers.Enums;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls.Details
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DetailTitleView : Frame
	{
		public DetailTitleView()
		{
			InitializeComponent();
			// Binding only the inner content to the control itself lets its XAML reach these
			// properties, while the Frame keeps the context inherited from the page, so callers'
			// bindings on TitleName and the others still resolve against their view model.
			this.Content.BindingContext = this;
		}

		public static readonly BindableProperty TitleNameProperty =
		   BindableProperty.Create(nameof(TitleName), typeof(string), typeof(DetailTitleView), default(string));

		public string TitleName
		{
			get => (string)GetValue(TitleNameProperty);
			set => SetValue(TitleNameProperty, value);
		}

		public static readonly BindableProperty TitleImageProperty =
		  BindableProperty.Create(nameof(TitleImage), typeof(string), typeof(DetailTitleView), default(string));

		public string TitleImage
		{
			get => (string)GetValue(TitleImageProperty);
			set => SetValue(TitleImageProperty, value);
		}

		public static readonly BindableProperty StatusCodeProperty =
		  BindableProperty.Create(nameof(StatusCode), typeof(StatusEnum.ApprovalStatusEnum), typeof(DetailTitleView), null);

		public StatusEnum.ApprovalStatusEnum StatusCode
		{
			get => (StatusEnum.ApprovalStatusEnum)GetValue(StatusCodeProperty);
			set => SetValue(StatusCodeProperty, value);
		}

		/// <summary>
		/// Defaults to true, whereas IsForCancelApplication below defaults to false.
		/// </summary>
		public static readonly BindableProperty ShowStatusCodeProperty =
		  BindableProperty.Create(nameof(ShowStatusCode), typeof(bool), typeof(DetailTitleView), true);

		public bool ShowStatusCode
		{
			get => (bool)GetValue(ShowStatusCodeProperty);
			set => SetValue(ShowStatusCodeProperty, value);
		}
		public static readonly BindableProperty IsForCancelApplicationProperty =
		BindableProperty.Create(nameof(IsForCancelApplication), typeof(bool), typeof(DetailTitleView), false);

		public bool IsForCancelApplication
		{
			get => (bool)GetValue(IsForCancelApplicationProperty);
			set => SetValue(IsForCancelApplicationProperty, value);
		}
	}
}
