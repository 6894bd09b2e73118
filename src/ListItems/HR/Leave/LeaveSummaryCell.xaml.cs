/*
 * List cell whose layout is loaded from its paired XAML file.
 */
using Xamarin.Forms;

namespace DaltaLio.ListItems.HR.Leave
{
    public partial class LeaveSummaryCell : ViewCell
    {
        public LeaveSummaryCell()
        {
            InitializeComponent();
        }
    }
}
