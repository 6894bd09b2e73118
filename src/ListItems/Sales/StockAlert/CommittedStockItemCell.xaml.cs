using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.StockAlert
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CommittedStockItemCell : Frame
    {
        public CommittedStockItemCell()
        {
            // Loads the XAML; its compiled bindings expect a CommittedStockModel BindingContext.
            InitializeComponent();
        }
    }
}
