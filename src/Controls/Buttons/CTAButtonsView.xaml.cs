/*
 * A Frame-based control that exposes bindable properties for a primary button, an optional
 * secondary button, an optional delete button and a separator, so a page can set titles, commands,
 * an image and flags from XAML or bindings. The constructor points the inner content's binding
 * context at the control itself, so bindings inside the content resolve against these properties.
 * Image button clicks are passed out through a public delegate rather than a command.
 */
using System;
using Xamarin.Forms;

namespace DaltaLio.Controls.Buttons
{
    public partial class CTAButtonsView : Frame
    {
		/// <summary>
		/// Every property here is registered TwoWay, so a binding that gives no explicit mode also
		/// writes changes back to its source.
		/// </summary>
		public static readonly BindableProperty HideSeparatorProperty =BindableProperty.Create(nameof(HideSeparator), typeof(bool), typeof(CTAButtonsView), false,BindingMode.TwoWay);
		public static readonly BindableProperty HasDeleteBtnProperty = BindableProperty.Create(nameof(HasDeleteBtn), typeof(bool), typeof(CTAButtonsView), false, BindingMode.TwoWay);
		public static readonly BindableProperty DeleteCommandProperty =BindableProperty.Create(nameof(DeleteCommand), typeof(System.Windows.Input.ICommand), typeof(CTAButtonsView), null,BindingMode.TwoWay);
		/// <summary>
		/// Titles default to an empty string rather than null.
		/// </summary>
		public static readonly BindableProperty PrimaryBtnTitleProperty =BindableProperty.Create(nameof(PrimaryBtnTitle), typeof(string), typeof(CTAButtonsView), string.Empty,BindingMode.TwoWay);
		public static readonly BindableProperty PrimaryBtnCommandProperty =BindableProperty.Create(nameof(PrimaryBtnCommand), typeof(System.Windows.Input.ICommand), typeof(CTAButtonsView), null,BindingMode.TwoWay);
		public static readonly BindableProperty SecondaryBtnTitleProperty =BindableProperty.Create(nameof(SecondaryBtnTitle), typeof(string), typeof(CTAButtonsView), string.Empty,BindingMode.TwoWay);
		public static readonly BindableProperty SecondaryBtnCommandProperty =BindableProperty.Create(nameof(SecondaryBtnCommand), typeof(System.Windows.Input.ICommand), typeof(CTAButtonsView), null, BindingMode.TwoWay);
		public static readonly BindableProperty IsSingleBtnProperty =BindableProperty.Create(nameof(IsSingleBtn), typeof(bool), typeof(CTAButtonsView), false,BindingMode.TwoWay);
		public static readonly BindableProperty PrimaryBtnImageSourceProperty =BindableProperty.Create(nameof(PrimaryBtnImageSource), typeof(ImageSource), typeof(CTAButtonsView), null,BindingMode.TwoWay);

		/// <summary>
		/// A public field, not an event, so any caller can replace or clear it; when it is null,
		/// clicks are silently dropped by the null-conditional call below.
		/// </summary>
		public Action<object, EventArgs> BtnWithImgClicked;
		public CTAButtonsView()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which builds Content. Setting the context on
            // Content alone leaves the Frame's own BindingContext free to inherit from the page.
            Content.BindingContext = this;
        }

		public bool HideSeparator
		{
			get => (bool)GetValue(HideSeparatorProperty);
			set => SetValue(HideSeparatorProperty, value);
		}

        public bool HasDeleteBtn
        {
			get => (bool)GetValue(HasDeleteBtnProperty);
			set => SetValue(HasDeleteBtnProperty, value);
		}


		public System.Windows.Input.ICommand DeleteCommand
        {
			get => (System.Windows.Input.ICommand)GetValue(DeleteCommandProperty);
			set => SetValue(DeleteCommandProperty, value);
		}

		public string PrimaryBtnTitle
		{
			get => (string)GetValue(PrimaryBtnTitleProperty);
			set => SetValue(PrimaryBtnTitleProperty, value);
		}

		public System.Windows.Input.ICommand PrimaryBtnCommand
		{
			get => (System.Windows.Input.ICommand)GetValue(PrimaryBtnCommandProperty);
			set => SetValue(PrimaryBtnCommandProperty, value);
		}

		

		public string SecondaryBtnTitle
		{
			get => (string)GetValue(SecondaryBtnTitleProperty);
			set => SetValue(SecondaryBtnTitleProperty, value);
		}

		public System.Windows.Input.ICommand SecondaryBtnCommand
		{
			get => (System.Windows.Input.ICommand)GetValue(SecondaryBtnCommandProperty);
			set => SetValue(SecondaryBtnCommandProperty, value);
		}

		public bool IsSingleBtn
		{
			get => (bool)GetValue(IsSingleBtnProperty);
			set => SetValue(IsSingleBtnProperty, value);
		}

		public ImageSource PrimaryBtnImageSource
		{
			get => (ImageSource)GetValue(PrimaryBtnImageSourceProperty);
			set => SetValue(PrimaryBtnImageSourceProperty, value);
		}

		private void ImageButton_Clicked(object sender, EventArgs e)
		{
			// Forwards the original sender and arguments unchanged to whichever handler is
			// assigned.
			BtnWithImgClicked?.Invoke(sender, e);
		}
	}
}
