/*
 * A list cell, laid out in compiled XAML, exposing two bindable string properties that callers or
 * bindings set, each defaulting to an empty string.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.HR.Claim
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyClaimCountCell : ViewCell
    {
        /// <summary>
        /// With the "" default, an unset property reads as an empty string rather than null, and
        /// OneWay binding carries values from source to cell only.
        /// </summary>
        public static readonly BindableProperty ClaimOptionImageProperty = BindableProperty.Create(nameof(ClaimOptionImage), typeof(string), typeof(ApplyClaimCountCell), "", BindingMode.OneWay);
        public static readonly BindableProperty ClaimOptionTitleProperty = BindableProperty.Create(nameof(ClaimOptionTitle), typeof(string), typeof(ApplyClaimCountCell), "", BindingMode.OneWay);

        public ApplyClaimCountCell()
        {
            // Builds the XAML-defined child views, so it must run before they are used.
            InitializeComponent();
        }

        public string ClaimOptionImage
        {
            get { return (string)GetValue(ClaimOptionImageProperty); }
            set { SetValue(ClaimOptionImageProperty, value); }
        }

        public string ClaimOptionTitle
        {
            get { return (string)GetValue(ClaimOptionTitleProperty); }
            set { SetValue(ClaimOptionTitleProperty, value); }
        }
    }
}
