/*
 * Handles two events of the sales order creation page. Tapping an item opens an item page, and
 * that page's selection is sent back to the view model. A successful save then either returns to
 * the previous page or replaces this page with the saved order's details.
 */
using DaltaLio.Helpers;
using DaltaLio.Models;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Sales.SalesOrder.Create;
using DaltaLio.Views.Sales.SalesOrder.Submission;
using DaltaLio.Views.Sales.Transaction;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.SalesOrder.Create
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class CreateSalesOrderPage
		: CreateSalesViewPage<CreateSalesOrderViewModel, SalesOrderModel, SalesOrderItemModel>
	{
		protected override async void SalesItemTapped(SalesOrderItemModel item, DataTemplate template)
		{
			CreateSalesOrderItemPage page = new CreateSalesOrderItemPage(ViewModel.BusinessPartnerModel.CardCode, item);
			// The edited item and its tax come back through this event and are applied by
			// OnEditSalesItem.
			page.SalesItemSelected += (SalesOrderItemModel item, decimal tax) =>
			{
				ViewModel.OnEditSalesItem(item, tax);
			};
			await Navigation.PushAsync(page);
		}

		public override async void OnViewModelActionSuccess(OperationResult result)
		{
			if (_isFromDetails)
			{
				await DisplayAlert("Success", result.Message, "OK");
				await Navigation.PopAsync();
			}
			else
			{
				var answer = await DisplayAlert("Success", $"{result.Message} View sales order?",
					"View Details", "Cancel");

				if (answer)
				{
					// Removing the top page first, which is this page, means Back from the details
					// page skips the finished form.
					Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);

					// An empty id is passed when Data is not a SalesOrderModel or its Id is null.
					string id = (result.Data as SalesOrderModel)?.Id ?? "";
					await Navigation.PushAsync(new SalesOrderDetailsPage(id, "", false));
				}
				else
				{
					await Navigation.PopAsync();
				}
			}
		}
	}
}
