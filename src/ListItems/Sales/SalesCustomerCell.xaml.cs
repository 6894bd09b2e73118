/*
 * A Xamarin.Forms list cell whose layout is declared in XAML and compiled ahead of time.
 */
using DaltaLio.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesCustomerCell : ViewCell
    {
        public SalesCustomerCell()
        {
            // Builds the XAML-declared views; named elements are null until this runs.
            InitializeComponent();
        }
    }
}
