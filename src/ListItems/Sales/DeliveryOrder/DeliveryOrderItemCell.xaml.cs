/*
 * A Frame subclass whose content comes from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.DeliveryOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryOrderItemCell : Xamarin.Forms.Frame
	{
		public DeliveryOrderItemCell() : base()
		{
			// Loads the XAML-declared children, so named elements are null until this runs.
			InitializeComponent();
		}
	}
}
