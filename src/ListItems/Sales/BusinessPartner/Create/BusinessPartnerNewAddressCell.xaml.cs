/*
 * A Frame whose layout is defined in XAML that is compiled at build time.
 */
namespace DaltaLio.ListItems.Sales.BusinessPartner.Create
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusinessPartnerNewAddressCell : Frame
    {
        public BusinessPartnerNewAddressCell()
        {
            // Builds the XAML-declared children, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}
