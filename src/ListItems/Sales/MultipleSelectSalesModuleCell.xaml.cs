/*
 * A Xamarin.Forms list cell whose layout comes from compiled XAML, with no other code-behind
 * logic.
 */
using DaltaLio.ViewModels.Sales;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MultipleSelectSalesModuleCell : ViewCell
    {

        public MultipleSelectSalesModuleCell()
        {
            // Builds the cell's views from its XAML markup, which is compiled at build time.
            InitializeComponent();
        }


    }
}
