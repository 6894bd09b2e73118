/*
 * Code-behind for a Frame-based list cell whose layout comes from XAML compiled at build time.
 */
using DaltaLio.ViewModels.Sales.BusinessPartner.Create;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.BusinessPartner.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusinessPartnerNewContactCell : Frame
    {
        public BusinessPartnerNewContactCell()
        {
            // Builds the children declared in the XAML; without this call the frame shows nothing.
            InitializeComponent();
        }
    }
}
