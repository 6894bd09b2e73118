/*
 * Shows business partners in two tabs, customer and lead, with one view model bound to the page
 * and to both tab contents. While the page is visible, it listens for the search bar's filter tap.
 * On the customer tab that tap opens a modal sort picker; on the lead tab it opens a multi-select
 * status filter. Tapping an item pushes a details page, and the add button pushes a create page.
 */
using DaltaLio.ViewModels.Sales.BusinessPartner.Listing;
using System;
using Xamarin.Forms;
using DaltaLio.Views.Filter;
using DaltaLio.Models.Common;
using DaltaLio.Views.Sales.BusinessPartner;
using DaltaLio.Views.Sales.BusinessPartner.Listing;
using DaltaLio.Views.Sales.BusinessPartner.Create;

namespace DaltaLio.Views.Sales.BusinesPartner.Listing
{
    public partial class BusinessPartnerPage : ContentPage
    {
        private readonly BusinessPartnerViewModel vm;

        /// <summary>
        /// Stops a fast double tap from pushing two detail pages. It is cleared again once the push
        /// has finished.
        /// </summary>
        bool _canNavigate;

        /// <summary>
        /// Starts true, so the customer tab is active at first. It decides which kind of filter
        /// page the filter tap opens.
        /// </summary>
        bool _isCustomerTab;

        public BusinessPartnerPage()
        {
            _canNavigate = true;
            _isCustomerTab = true;

            InitializeComponent();
            BindingContext = vm = new BusinessPartnerViewModel();

            // Both tab views get the same view model instance, so they share its state.
            content_customer.SetBindingFromParent(vm);
            content_lead.SetBindingFromParent(vm);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Subscribing here and unsubscribing in OnDisappearing keeps at most one handler for
            // this page, even when the page appears again after a pushed page is popped.
            MessagingCenter.Subscribe<Controls.Search.SearchWithCloseView>(this, "SearchFilterTappedNotif", async sender =>
            {
                if (_isCustomerTab) //CUSTOMER
                {
                    var filterPage = new ReusableFilterPage(vm.SelectedSortFilters, "Outstanding Amount", false, false, false);
                    filterPage.UpdateSelectedItem += (selectedFilter) =>
                    {
                        vm.OnSortFilterChange(selectedFilter);
                    };
                    await Navigation.PushModalAsync(filterPage, false);
                }
                else //LEAD
                {
                    var filterPage = new ReusableFilterPage(vm.SelectedStatusFilters, "Filter", true, false, false);
                    filterPage.UpdateSelectedFilters += (selectedFilters) =>
                    {
                        vm.OnStatusFilterChange(selectedFilters);
                        // Only lead status changes refresh the badge here. Sort changes on the
                        // customer tab leave it alone.
                        SearchView.filterBadge.Text = vm.FilterNotif;
                    };
                    await Navigation.PushModalAsync(filterPage, false);
                }
            });
            SearchView.filterBadge.Text = vm.FilterNotif;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            MessagingCenter.Unsubscribe<Controls.Search.SearchWithCloseView>(this, "SearchFilterTappedNotif");
        }

        public async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (_canNavigate)
            {
                _canNavigate = false;
                var model = e.Item as Models.BusinessPartner.BusinessPartnerModel.BusinessPartnerModel;

                DetailApprovalRouteModel detailApproval = DetailApprovalRouteModel.Default(model.Id);
                detailApproval.Tag = model;

                await Navigation.PushAsync(new BusinessPartnerDetails(detailApproval));
                // Navigation is allowed again as soon as PushAsync returns, not when the details
                // page is closed.
                _canNavigate = true;
            }
        }

        async void OnAddBtnTapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new CreateBPPage(""));
        }

        public void OnTabTapped(object sender, EventArgs e)
        {
            var tappedTab = ((StackLayout)sender).ClassId;
            // Only the ClassId "customer" selects the customer tab; any other value counts as the
            // lead tab.
            _isCustomerTab = tappedTab == "customer";
            vm.SetSelectedTab(tappedTab);

            SearchView.filterBadge.Text = vm.FilterNotif;

            // The active tab gets the highlight color and the other tab turns gray. The indicator
            // boxes and contents below are toggled the same way.
            label_customer.TextColor = _isCustomerTab ? Color.FromHex("#3999D1") : Color.Gray;
            label_lead.TextColor = !_isCustomerTab ? Color.FromHex("#3999D1") : Color.Gray;
            boxview_customer.IsVisible = _isCustomerTab;
            boxview_lead.IsVisible = !_isCustomerTab;
            content_customer.IsVisible = _isCustomerTab;
            content_lead.IsVisible = !_isCustomerTab;
        }
    }
}
