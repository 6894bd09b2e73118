/*
 * Xamarin.Forms list cell whose views are defined in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.HR.Claim
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BatchClaimListCell : ViewCell
    {
        public BatchClaimListCell()
        {
            // Loads the XAML-defined views; without this call the cell has no content.
            InitializeComponent();
        }
    }
}
