/*
 * Shows closed purchase requisition submissions in an infinite-scrolling list bound to a view
 * model created with "closed", and opens a details page when a row is tapped. The parent listing
 * screen passes its own view model in through SetBindingFromParent. A flag blocks a second
 * navigation while a push is still pending.
 */
using System;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.PurchaseRequisition;
using DaltaLio.ViewModels.Sales.PurchaseRequisition.Submission;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.PurchaseRequisition.Submission
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClosedPage : Frame
    {
        private readonly PurchaseRequisitionDocumentViewModel vm;
        private bool _isForDismissLoading;
        /// <summary>
        /// Starts true and is cleared while a details page push is awaited, so rapid repeat taps
        /// open only one page.
        /// </summary>
        bool _canNavigate;

        public ClosedPage()
        {
            _canNavigate = true;
            InitializeComponent();
            BindingContext = vm = new PurchaseRequisitionDocumentViewModel("closed");
            SetupInfiniteListview();
        }

        void SetupInfiniteListview()
        {
            // The list's content shares the page's view model, so both bind to the same instance.
            CustomInfiniteListRefreshView.Content.BindingContext = vm;
            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() => { return new ListItems.Sales.SalesSubmissionCell(true); });
            CustomInfiniteListRefreshView.CellItemTapped += (sender, args) => Handle_ItemTapped(sender, args);
        }

        public void SetBindingFromParent(PurchaseRequisitionListingViewModel parentVM)
        {
            vm.SetParentBinding(parentVM);
        }

        public async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (_canNavigate)
            {
                _canNavigate = false;
                // A tapped item of any other type makes this cast throw.
                var model = (PurchaseRequisitionSubmissionModel)e.Item;
                DetailApprovalRouteModel detailModel = DetailApprovalRouteModel.Default(model.Id);
                // The details page gets the approval route defaults for this id, with the
                // requisition carried in Tag.
                detailModel.Tag = new PurchaseRequisitionModel(model);
                await Navigation.PushAsync(new PurchaseRequisitionDetailsPage(detailModel));
                _canNavigate = true;
            }
        }

        public async void OnDismissLoadingAsync()
        {
            try
            {
                _isForDismissLoading = false;
                // Closes the top modal page without animation; any exception from this is caught
                // and ignored.
                await Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {
            }
        }
    }
}
