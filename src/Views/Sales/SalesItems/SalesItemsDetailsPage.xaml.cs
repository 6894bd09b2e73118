/*
 * Code-behind for a XAML page that only loads its compiled layout and holds no other logic.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.SalesItems
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesItemsDetailsPage : ContentPage
    {
        public SalesItemsDetailsPage()
        {
            InitializeComponent();
        }
    }
}
