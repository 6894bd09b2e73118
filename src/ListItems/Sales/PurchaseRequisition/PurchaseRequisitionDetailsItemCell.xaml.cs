/*
 * A Frame subclass whose content and layout come from its compiled XAML markup, loaded when the
 * cell is constructed.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.PurchaseRequisition
{
	/// <summary>
	/// Purchase Requisition Item Details Frame
	/// </summary>
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PurchaseRequisitionDetailsItemCell : Frame
	{
		public PurchaseRequisitionDetailsItemCell()
		{
			// Builds the XAML content and wires its named elements.
			InitializeComponent();
		}

		private void OnDeleteItemTapped(object sender, EventArgs eventArgs){}
	}
}
