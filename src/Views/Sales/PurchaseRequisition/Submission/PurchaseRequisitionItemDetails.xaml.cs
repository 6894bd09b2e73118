/*
 * Shows one purchase requisition item's details, binding both the page and the header view's frame
 * to the item passed in.
 */
using DaltaLio.Controls.Sales;
using DaltaLio.Models.Sales.PurchaseRequisition;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.PurchaseRequisition.Submission
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PurchaseRequisitionItemDetails : ContentPage
	{
		public PurchaseRequisitionItemDetails(PurchaseRequisitionItemModel data)
		{
			// Must run first, because it creates HeaderView.
			InitializeComponent();

			this.BindingContext = data;
			// Setting the frame's context directly overrides any context it would inherit from the
			// header view.
			HeaderView.CustomFrame.BindingContext = data;
		}
	}
}
