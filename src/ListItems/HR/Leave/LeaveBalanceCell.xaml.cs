/*
 * Frame-based list cell whose content comes from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.HR.Leave
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveBalanceCell : Frame
    {
        public LeaveBalanceCell()
        {
            // Without this call the frame stays empty.
            InitializeComponent();
        }
    }
}
