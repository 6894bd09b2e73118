using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.HR.Leave
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveSummaryCell : ViewCell
    {
        /// <summary>
        /// Builds the sign, label and value row; bindings read each item's fields.
        /// </summary>
        public LeaveSummaryCell()
        {
            InitializeComponent();
        }
    }
}
