/*
 * A Frame-based header card that exposes an image, title, description and text colour as bindable
 * properties, which its inner layout reads by binding to the control itself.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DaltaLio.Controls.Sales
{
    public partial class SalesHeaderItem : Frame
    {
        public static readonly BindableProperty ItemImageProperty = BindableProperty.Create(nameof(ItemImage), typeof(ImageSource), typeof(SalesHeaderItem), default(ImageSource));
        public static readonly BindableProperty ItemTitleProperty = BindableProperty.Create(nameof(ItemTitle), typeof(string), typeof(SalesHeaderItem), default(string));
        /// <summary>
        /// The description defaults to an empty string, unlike the title, which defaults to null.
        /// </summary>
        public static readonly BindableProperty ItemDescriptionProperty = BindableProperty.Create(nameof(ItemDescription), typeof(string), typeof(SalesHeaderItem), "");
        /// <summary>
        /// Text colour defaults to black when nothing is set or bound.
        /// </summary>
        public static readonly BindableProperty ItemTextColorProperty = BindableProperty.Create(nameof(ItemTextColor), typeof(Color), typeof(SalesHeaderItem), Color.Black);
        public SalesHeaderItem()
        {
            InitializeComponent();
            // Only Content takes this control as its context. Inner XAML can then bind to
            // ItemTitle and the other properties, while the Frame keeps its inherited context for
            // page bindings on those properties. Content must already exist, so this line comes
            // after InitializeComponent.
            this.Content.BindingContext = this;
        }

        public ImageSource ItemImage
        {
            get { return (ImageSource)GetValue(ItemImageProperty); }
            set { SetValue(ItemImageProperty, value); }
        }

        public string ItemTitle
        {
            get { return (string)GetValue(ItemTitleProperty); }
            set { SetValue(ItemTitleProperty, value); }
        }

        public string ItemDescription
        {
            get { return (string)GetValue(ItemDescriptionProperty); }
            set { SetValue(ItemDescriptionProperty, value); }
        }

        public Color ItemTextColor
        {
            get { return (Color)GetValue(ItemTextColorProperty); }
            set { SetValue(ItemTextColorProperty, value); }
        }
    }
}
