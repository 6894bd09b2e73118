/*
 * Shows customer business partners in an embeddable frame, using an infinite-scroll refresh view
 * bound to a view model built with "customer". A business partner published under
 * "CreateBPCustomerChanges" is inserted at the top of the list. Tapping a row pushes a details
 * page that receives a default approval route for that partner. SetBindingFromParent passes the
 * parent view model down to the list's view model.
 */
using System;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.BusinessPartner.Listing;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using BusinessPartnerModel = DaltaLio.Models.BusinessPartner.BusinessPartnerModel;

namespace DaltaLio.Views.Sales.BusinessPartner.Listing
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusinessPartnerCustomerListPage : Frame
    {
        private readonly BusinessPartnerDocumentViewModel vm;
        /// <summary>
        /// Blocks a second tap from pushing another details page while one push is still being
        /// awaited.
        /// </summary>
        private bool _canNavigate = true;

        public BusinessPartnerCustomerListPage()
        {
            InitializeComponent();
            // Both the page's BindingContext and vm refer to the same instance, which the
            // subscriber and list setup called next rely on.
            BindingContext = vm = new BusinessPartnerDocumentViewModel("customer");
            InitializeSubscriber();
            SetupInfiniteListview();
        }

        private void SetupInfiniteListview()
        {
            // The inner content is bound explicitly so the infinite list reads its items from the
            // same view model as the page.
            CustomInfiniteListRefreshView.Content.BindingContext = vm;

            CustomInfiniteListRefreshView.InfiniteListView.ItemTemplate = new DataTemplate(() =>
            {
                return new ListItems.Sales.BusinessPartner.Listing.BusinessPartnerCell();
            });

            CustomInfiniteListRefreshView.CellItemTapped += (sender, args) =>
            {
                Handle_ItemTapped(sender, args);
            };
        }

        public void InitializeSubscriber()
        {
            MessagingCenter.Subscribe<BaseViewModel, BusinessPartnerModel.BusinessPartnerModel>(this, "CreateBPCustomerChanges", (sender, arg) =>
            {
                // Inserting at index 0 puts the newest customer first, and IsEmpty is cleared
                // because the list now has at least one item.
                vm.Items.Insert(0, arg);
                vm.IsEmpty = false;
            });
        }

        public void SetBindingFromParent(BusinessPartnerViewModel parentVM)
        {
            vm.SetParentBinding(parentVM);
        }

        public async void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            if (_canNavigate)
            {
                _canNavigate = false;
                // The cast expects every list item to be a business partner model.
                var selectedItem = (BusinessPartnerModel.BusinessPartnerModel)e.Item;

                var route = Models.Common.DetailApprovalRouteModel.Default(selectedItem.Id);
                // Tag carries the whole selected model so the details page can use it alongside
                // the route.
                route.Tag = selectedItem;

                await Navigation.PushAsync(new BusinessPartnerDetails(route));

                _canNavigate = true;
            }
        }
    }
}
