/*
 * Shows a delivery order's details: the constructor builds the view model from the route model,
 * wires view-model, approval and menu events to handlers, and subscribes to
 * "UpdateDODetailChanges". Tapped items and approval progress open on pushed pages.
 */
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
        private bool CanTapItem = true;

        public DeliveryOrderDetailsPage(Models.Common.DetailApprovalRouteModel routeModel) : base(new DeliveryOrderDetailsViewModel(routeModel))
        {
            InitializeComponent();
            _routeModel = routeModel;
            ViewModel.SubmitActions += ApprovalContainer_SubmitApproval;
            ApprovalContainer.ShowApprovalDetails += ApprovalContainer_ApprovalTapped;
            MenuItems.MenuSelected += MenuItems_MenuTapped;
            // The subscription is keyed to this page and removed by the matching Unsubscribe when
            // the back button is pressed.
            MessagingCenter.Subscribe<BaseViewModel, Models.Sales.DeliveryOrder.DeliveryOrderModel>(this, "UpdateDODetailChanges", ViewModel_RefreshStateChanged);
        }

        protected override bool OnBackButtonPressed()
        {
            MessagingCenter.Unsubscribe<BaseViewModel, Models.Sales.DeliveryOrder.DeliveryOrderModel>(this, "UpdateDODetailChanges");
            
            return base.OnBackButtonPressed();
        }

        private async void OnItemTapped(object sender, EventArgs e)
        {
            if (CanTapItem)
            {
                // Cleared before the await so a second tap during navigation is ignored, then set
                // again once PushAsync completes.
                CanTapItem = false;

                if (!(((TappedEventArgs)e).Parameter is DeliveryOrderItemModel item))
                {
                    return;
                }

                // Copies the order's creation time onto the item before its page opens.
                item.CreatedAt = ViewModel.DeliveryOrderModel.CreatedAt;

                await Navigation.PushAsync(new DeliveryOrderItemDetailsPage(item));

                CanTapItem = true;
            }
        }

        private async void NavigateToApprovalDetails(bool isForCancellation)
        {
            // True passes CancellationStatusList and false ApprovalStatusList, and the flag goes
            // to the page too.
            await Navigation.PushAsync(new ApprovalProgressDetailPage(isForCancellation ? ViewModel.DeliveryOrderModel.CancellationStatusList : ViewModel.DeliveryOrderModel.ApprovalStatusList, isForCancellation));
        }
    }
}
