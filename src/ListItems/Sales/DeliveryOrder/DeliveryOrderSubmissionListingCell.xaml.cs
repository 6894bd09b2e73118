/*
 * Code-behind for a Xamarin.Forms list cell whose layout comes from compiled XAML and has no extra
 * logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.DeliveryOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryOrderSubmissionListingCell : ViewCell
    {
        public DeliveryOrderSubmissionListingCell()
        {
            // Builds the XAML-defined content; named child elements are unset until this runs.
            InitializeComponent();
        }
    }
}
