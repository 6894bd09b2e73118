/*
 * A list-view cell whose layout comes from its XAML markup, compiled at build time.
 */
using DaltaLio.Models.Sales.SalesOrder;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class SalesItemCell : ViewCell
    {
        public SalesItemCell()
        {
            // Builds the XAML-declared views; named elements are null before this call.
            InitializeComponent();
        }
	}
}
