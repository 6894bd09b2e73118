/*
 * Compiled-XAML list cell that builds its layout on construction and reacts when its bound item
 * changes.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.CustomerAging
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomerAgingCell : ViewCell
    {
        public CustomerAgingCell()
        {
            // Builds the XAML-defined child views; named elements are null until this runs.
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            var item = BindingContext;
        }
    }
}
