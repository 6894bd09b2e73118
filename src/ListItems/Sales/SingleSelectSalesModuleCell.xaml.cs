/*
 * Xamarin.Forms list cell whose layout and bindings come from its compiled XAML counterpart.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SingleSelectSalesModuleCell : ViewCell
    {
        public SingleSelectSalesModuleCell()
        {
            // Builds the XAML-declared views; without this call the cell renders empty.
            InitializeComponent();
        }
    }
}
