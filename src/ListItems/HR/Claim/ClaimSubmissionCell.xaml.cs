/*
 * Code-behind for a Xamarin.Forms list cell whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.HR.Claim
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimSubmissionCell : ViewCell
    {
        public ClaimSubmissionCell()
        {
            // Named XAML elements stay null until this call builds the layout.
            InitializeComponent();
        }
    }
}
