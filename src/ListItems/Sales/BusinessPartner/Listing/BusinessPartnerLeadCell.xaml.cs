/*
 * List cell whose layout is defined in compiled XAML and built when each cell is constructed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.BusinessPartner.Listing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusinessPartnerLeadCell : ViewCell
    {
        public BusinessPartnerLeadCell()
        {
            // Creates the markup's views; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
