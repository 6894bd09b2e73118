/*
 * Defines a list view cell whose layout comes from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.General.Workforce
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeCell : ViewCell
    {
        public EmployeeCell()
        {
            // Creates the views declared in the XAML; they don't exist until this call runs.
            InitializeComponent();
        }
    }
}
