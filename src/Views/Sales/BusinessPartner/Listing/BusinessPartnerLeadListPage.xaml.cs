/*
 * Shows lead business partners in an infinite, refreshable list bound to a view model created for
 * "lead". MessagingCenter messages from any view model keep the list in sync with created, updated
 * and deleted partners. Tapping a row opens that partner's details page, with a flag blocking
 * further taps until the push finishes.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Models.Common;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.BusinessPartner.Listing;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.BusinessPartner.Listing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusinessPartnerLeadListPage : Frame
    {
        private readonly BusinessPartnerDocumentViewModel vm;
        /// <summary>
        /// Cleared while a details page push is in progress so repeated taps open only one page.
        /// </summary>
        bool _canNavigate = true;

        public BusinessPartnerLeadListPage()
        {
            InitializeComponent();
            // The view model must exist before the subscriber and list setup below, since both use
            // it.
            this.BindingContext = vm = new BusinessPartnerDocumentViewModel("lead");
            InitializeSubscriber();
            SetupInfiniteListview();
        }

        private void SetupInfiniteListview()
        {
            // The list content gets the same view model, so its items and refresh state come from
            // the page's view model.
            CustomInfiniteListRefreshView.Content.BindingContext = vm;
            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() =>
            {
                return new ListItems.Sales.BusinessPartner.Listing.BusinessPartnerLeadCell();
            });
            CustomInfiniteListRefreshView.CellItemTapped += (sender, args) =>
            {
                Handle_ItemTapped(sender, args);
            };
        }

        public void InitializeSubscriber()
        {
            MessagingCenter.Subscribe<BaseViewModel, BusinessPartnerModel>(this, "CreateBPLeadChanges", (sender, arg) =>
            {
                // New leads go to the top, and IsEmpty is cleared so the list no longer shows as
                // empty.
                vm.Items.Insert(0, arg);
                vm.IsEmpty = false;
            });
            MessagingCenter.Subscribe<BaseViewModel, BusinessPartnerModel>(this, "UpdateBPDetailChanges", (sender, arg) =>
            {
                // Update and delete messages share OnEditItem; the second argument is 0 for update
                // and 1 for delete.
                vm.OnEditItem(arg, 0);
            });
            MessagingCenter.Subscribe<BaseViewModel, BusinessPartnerModel>(this, "DeleteBPDetailChanges", (sender, arg) =>
            {
                vm.OnEditItem(arg, 1);
            });
        }

        public void SetBindingFromParent(BusinessPartnerViewModel parentVM)
        {
            vm.SetParentBinding(parentVM);
        }

        public async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (_canNavigate)
            {
                _canNavigate = false;
                var model = (BusinessPartnerModel)e.Item;
                // Details are opened through an approval route model built from the tapped
                // partner's Id, which carries the partner itself in Tag.
                var approvalModel = DetailApprovalRouteModel.Default(model.Id);
                approvalModel.Tag = model;
                await this.Navigation.PushAsync(new BusinessPartnerDetails(approvalModel));
                _canNavigate = true;
            }
        }

    }
}
