/*
 * Code-behind for a Frame list item whose layout is declared in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Models.Sales.DeliveryOrder;

namespace DaltaLio.ListItems.Sales.DeliveryOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveredOrderCell : Frame
    {       
        public DeliveredOrderCell()
        {
            // Creates the child views declared in the XAML.
            InitializeComponent();
        }
    }
}
