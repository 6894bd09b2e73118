/*
 * Provides a titled frame whose Title and IsRequired values are bindable properties, with the
 * frame's content bound to the control so its inner XAML can show them.
 */
using Xamarin.Forms;

namespace DaltaLio.Controls
{
    public partial class EntryTitleLabelView : Frame
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(EntryTitleLabelView), string.Empty, BindingMode.TwoWay);
        public static readonly BindableProperty IsRequiredProperty =
            BindableProperty.Create(nameof(IsRequired), typeof(bool), typeof(EntryTitleLabelView), false, BindingMode.TwoWay);
        public EntryTitleLabelView()
        {
            InitializeComponent();

            // Pointing the content at the control makes inner bindings read Title and IsRequired,
            // not properties of the page's binding context.
            Content.BindingContext = this;
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public bool IsRequired
        {
            get => (bool)GetValue(IsRequiredProperty);
            set => SetValue(IsRequiredProperty, value);
        }
    }
}
