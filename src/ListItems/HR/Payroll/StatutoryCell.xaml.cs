/*
 * Defines a list or table cell whose content is laid out in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Helpers;

namespace DaltaLio.ListItems.HR.Payroll
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatutoryCell : ViewCell
    {
        public StatutoryCell()
        {
            // Loads the layout declared in XAML, and named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
