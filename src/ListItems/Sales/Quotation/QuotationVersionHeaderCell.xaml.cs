/*
 * A Frame-based header cell that exposes a bindable HeaderTitle string and binds its XAML content
 * to the cell itself, so inner controls can read that title.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.Quotation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]  
    public partial class QuotationVersionHeaderCell : Frame
    {
        public static readonly BindableProperty HeaderTitleProperty = BindableProperty.Create(
            propertyName: nameof(HeaderTitle),
            returnType: typeof(string),
            declaringType: typeof(QuotationVersionHeaderCell),
            defaultValue: default(string));

        public string HeaderTitle
        {
            get { return (string)GetValue(HeaderTitleProperty); }
            set { SetValue(HeaderTitleProperty, value); }
        }


        public QuotationVersionHeaderCell()
        {
            InitializeComponent();
            
            // This must run after InitializeComponent, which creates Content. Binding only Content
            // keeps the frame's own BindingContext inherited, so outer bindings on HeaderTitle
            // still resolve.
            Content.BindingContext = this;
        }
    }
}
