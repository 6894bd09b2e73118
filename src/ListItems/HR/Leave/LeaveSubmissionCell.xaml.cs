/*
 * List cell whose whole layout comes from its paired XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.HR.Leave
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveSubmissionCell : ViewCell
    {
        public LeaveSubmissionCell()
        {
            InitializeComponent();
        }
    }
}
