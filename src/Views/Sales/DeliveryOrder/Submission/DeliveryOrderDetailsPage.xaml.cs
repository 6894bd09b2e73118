using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.DeliveryOrder.Submission;
using DaltaLio.Views.Common;
using DaltaLio.Helpers;
using DaltaLio.Models.Sales.DeliveryOrder.Create;

namespace DaltaLio.Views.Sales.DeliveryOrder.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryOrderDetailsPage : BaseViewPage<DeliveryOrderDetailsViewModel>
    {
        private readonly Models.Common.DetailApprovalRouteModel _routeModel;

        protected override bool OnBackButtonPressed()
        {
            // Stops this page receiving "UpdateDODetailChanges" messages once it is left with the
            // back button.
            MessagingCenter.Unsubscribe<BaseViewModel, Models.Sales.DeliveryOrder.DeliveryOrderModel>(this, "UpdateDODetailChanges");
            
            return base.OnBackButtonPressed();
        }

        private async void OnItemTapped(object sender, EventArgs e)
        {
            if (CanTapItem)
            {
                // Blocks a second tap from pushing the item page twice while the first push is
                // still running; it is set back to true once that push completes.
                CanTapItem = false;

                if (!(((TappedEventArgs)e).Parameter is DeliveryOrderItemModel item))
                {
                    return;
                }

                // The item page gets the order's creation time through the item itself.
                item.CreatedAt = ViewModel.DeliveryOrderModel.CreatedAt;

                await Navigation.PushAsync(new DeliveryOrderItemDetailsPage(item));

                CanTapItem = true;
            }
        }

        private async void NavigateToApprovalDetails(bool isForCancellation)
        {
            await Navigation.PushAsync(new ApprovalProgressDetailPage(ViewModel.DeliveryOrderModel.ApprovalStatusList, false));
        }

        private async void MenuItemTapped(Models.Common.NavigationMenuModel menu)
        {
            // Any route not listed here is ignored.
            switch(menu.Route)
            {
                case "contact":
                    // A missing DOCode is shown as "-".
                    await Navigation.PushAsync(new Inventory.Submission.WarehouseContactPage(ViewModel.DeliveryOrderModel.Warehouse, ViewModel.DeliveryOrderModel.DOCode ?? "-"));
                    break;
                case "location":
                    await Navigation.PushAsync(new Inventory.Submission.WarehouseLocationPage(ViewModel.DeliveryOrderModel.Warehouse, ViewModel.DeliveryOrderModel.DOCode ?? "-"));
                    break;
                case "activity":
                    await Navigation.PushAsync(new Profile.Submission.ActivityDetailsPage(ViewModel.DeliveryOrderModel.Company, ViewModel.DeliveryOrderModel.Merchant, ViewModel.DeliveryOrderModel.JobDetailActivity, ViewModel.DeliveryOrderModel.DOCode));
                    break;
                case "material_request":
                    // With no material request, this route does nothing.
                    if (ViewModel.DeliveryOrderModel.MaterialRequest != null)
                    {
                        await Navigation.PushAsync(new Inventory.Submission.MaterialRequestDetailsPage(ViewModel.DeliveryOrderModel.MaterialRequest.MRCode));
                    }
                    break;
                case "sales_order":
                    // The ?? turns a null FormRowGuid into Guid.Empty, so a Guid, never null, is
                    // passed.
                    await Navigation.PushAsync(new SalesOrderDetailsPage(ViewModel.DeliveryOrderModel.FormRowGuid ?? new Guid()));
                    break;
            }
        }
    }
}
