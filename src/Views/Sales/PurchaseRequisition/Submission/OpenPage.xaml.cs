/*
 * Shows the "open" purchase requisition submissions in an infinite list, backed by a view model
 * created with that status, and pushes a details page when a cell is tapped. A flag blocks a
 * second push while one is still in progress. The page can also show and remove a modal loading
 * indicator, and SetBindingFromParent hands the listing view model to the page's own view model.
 */
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using DaltaLio.ViewModels.Sales.PurchaseRequisition.Submission;
using DaltaLio.Models.Sales.PurchaseRequisition;
using FFImageLoading;
using DaltaLio.Models.Common;
using DaltaLio.ListItems.Sales;

namespace DaltaLio.Views.Sales.PurchaseRequisition.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenPage : Frame
    {
        private readonly PurchaseRequisitionDocumentViewModel vm;
        /// <summary>
        /// True when a tap may start navigation; it is cleared for the duration of a push.
        /// </summary>
        bool _canNavigate;
        public OpenPage()
        {
            _canNavigate = true;
            InitializeComponent();
            // The same instance serves as the page's context and, in SetupInfiniteListview, as the
            // list content's context.
            BindingContext = vm = new PurchaseRequisitionDocumentViewModel("open");
            SetupInfiniteListview();
        }
        void SetupInfiniteListview()
        {
            CustomInfiniteListRefreshView.Content.BindingContext = vm;
            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() => new SalesSubmissionCell(true));

            CustomInfiniteListRefreshView.CellItemTapped += (sender, args) =>
            {
                Handle_ItemTapped(sender, args);
            };
        }
        bool _isForDismissLoading = false;

        public async void Handle_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            if (_canNavigate)
            {
                // Flips true to false, so taps arriving during the await below are ignored.
                _canNavigate = !_canNavigate;

                var purchaseRequisitionModel = (PurchaseRequisitionSubmissionModel)e.Item;
                // The tapped submission is wrapped as a requisition model and carried in Tag to
                // the details page.
                var detailApprovalModel = DetailApprovalRouteModel.Default(purchaseRequisitionModel.Id);
                detailApprovalModel.Tag = new PurchaseRequisitionModel(purchaseRequisitionModel);

                await Navigation.PushAsync(new PurchaseRequisitionDetailsPage(detailApprovalModel));

                // Flips back to true once the push completes, allowing the next tap.
                _canNavigate = !_canNavigate;
            }
        }

        public void SetBindingFromParent(PurchaseRequisitionListingViewModel parentVM)
        {
            vm.SetParentBinding(parentVM);
        }

        public async void OnShowLoadingAsync()
        {
            // Records that a loading modal is up; OnDismissLoadingAsync clears it before popping.
            _isForDismissLoading = true;
            await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
        }

        public async void OnDismissLoadingAsync()
        {
            try
            {
                _isForDismissLoading = false;
                // Pops without animation, matching the unanimated push in OnShowLoadingAsync.
                await Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {

            }
        }
    }
}
