/*
 * Shows the details of one purchase requisition and routes the user's actions from its controls to
 * navigation or to the view model. The constructor builds the view model from the route model and
 * subscribes to three events: the view model's submit results, the approval container's request
 * for approval details and the menu's selection. While the page is visible, an update message sets
 * the view model to refreshing. Item taps, edit and duplicate open further pages, and delete asks
 * for confirmation first.
 */
using System;
using System.Threading.Tasks;
using DaltaLio.Controls;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.PurchaseRequisition;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.PurchaseRequisition.Submission;
using DaltaLio.Views.Common;
using DaltaLio.Views.Sales.PurchaseRequisition.Create;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.PurchaseRequisition.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseRequisitionDetailsPage : BaseViewPage<PurchaseRequisitionDetailsViewModel>
    {
        /// <summary>
        /// The route given to the constructor; its DetailId is reused when the edit and duplicate
        /// actions open the create page.
        /// </summary>
        readonly DetailApprovalRouteModel _routeModel;
        /// <summary>
        /// Lets only one item-detail page open at a time: it is cleared before the push and set
        /// again once the push completes.
        /// </summary>
        bool _canNavigate;

        public PurchaseRequisitionDetailsPage(DetailApprovalRouteModel routeModel) : base(new PurchaseRequisitionDetailsViewModel(routeModel))
        {
            InitializeComponent();
            _routeModel = routeModel;
            _canNavigate = true;
            HeaderView.CustomFrame.BindingContext = ViewModel;
            ViewModel.SubmitActions += SubmitApprovalCommandResult;
            ApprovalContainer.ShowApprovalDetails += NavigateToApproval;
            MenuItems.MenuSelected += MenuTapped;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Any BaseViewModel that sends "UpdatePRDetailChanges" while the page is shown sets
            // IsRefreshing; the payload is ignored.
            MessagingCenter.Subscribe<BaseViewModel, PurchaseRequisitionSubmissionModel>(this, "UpdatePRDetailChanges", (reqVM, response) =>
            {
                ViewModel.IsRefreshing = true;
            });
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<BaseViewModel>(this, "UpdatePRDetailChanges");
        }
        async void OnItemTapped(object sender, EventArgs e)
        {
            if (_canNavigate)
            {
                _canNavigate = false;
                if (((TappedEventArgs)e).Parameter is PurchaseRequisitionItemModel purchaseRequisitionItem)
                {
                    // The item takes the requisition's CreatedAt before its detail page is shown.
                    purchaseRequisitionItem.CreatedAt = ViewModel.PurchaseRequisitionModel.CreatedAt;

                    await Navigation.PushAsync(new PurchaseRequisitionItemDetails(purchaseRequisitionItem));
                    _canNavigate = true;
                }
            }
        }
        private async void NavigateToApprovalDetails(bool isForCancellation)
        {
            // The flag picks the cancellation or the approval status list and is passed on to the
            // progress page as well.
            await Navigation.PushAsync(new ApprovalProgressDetailPage(isForCancellation ? ViewModel.PurchaseRequisitionModel.CancellationStatusList : ViewModel.PurchaseRequisitionModel.ApprovalStatusList, isForCancellation));
        }
        private async void MenuItemTapped(NavigationMenuModel menu)
        {
            switch (menu.MenuKey)
            {
                case NavigationMenuEnum.MoreOptionsKeyEnum.EDIT:
                    OnShowLoadingAsync();
                    // A 100 ms pause comes between showing the loading indicator and the push.
                    await Task.Delay(100);
                    // Edit passes (DetailId, true, false); duplicate below passes the same id with
                    // the two flags swapped.
                    await Navigation.PushAsync(new CreatePurchaseRequisitionPage(_routeModel.DetailId, true, false));
                    OnDismissLoadingAsync();
                    break;
                case NavigationMenuEnum.MoreOptionsKeyEnum.DUPLICATE:
                    OnShowLoadingAsync();
                    await Task.Delay(100);
                    await Navigation.PushAsync(new CreatePurchaseRequisitionPage(_routeModel.DetailId, false, true));
                    OnDismissLoadingAsync();
                    break;
                case NavigationMenuEnum.MoreOptionsKeyEnum.DELETE:
                    // Only the "OK" button returns true and leads to deletion.
                    bool isConfirmed = await DisplayAlert(StringConstants.DELETE_APPLICATION_POPUP_TITLE, StringConstants.DELETE_APPLICATION_CONFIRMATION, "OK", "CANCEL");
                    if (isConfirmed)
                    {
                        ViewModel.OnDeleteApplication();
                    }
                    break;

            }
        }
        void NavigateToApproval(bool isForCancellation) => NavigateToApprovalDetails(isForCancellation);
        /// <summary>
        /// Gives the view model's result to SubmitResult with a success callback; after its alert,
        /// the page pops only when the response Data is a string.
        /// </summary>
        void SubmitApprovalCommandResult(ResourceClient<object> result) => SubmitResult(result, async (rs) =>
        {
            await DisplayAlert("Success", rs.Message, "OK");
            if (rs.Data is string)
            {
                await Navigation.PopAsync();
            }

        });

        void MenuTapped(NavigationMenuModel menu) => MenuItemTapped(menu);
    }
}
