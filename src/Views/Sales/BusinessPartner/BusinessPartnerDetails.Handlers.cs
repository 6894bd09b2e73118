/*
 * Reacts to events on the business partner details page by showing a success alert after a submit,
 * forwarding menu taps, opening a customer aging page for the current partner, and setting the
 * refresh flag when the view model reports a status update.
 */
using System;
using DaltaLio.Controls;
using DaltaLio.Models.Sales;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.BusinessPartner;
using DaltaLio.Views.Common;
using DaltaLio.Views.Sales.CustomerAging;
using DaltaLio.Views.Sales.SalesOrder;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.CustomerAging;
using DaltaLio.RestApiClient;
using static DaltaLio.Helpers.Enums.StatusEnum;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;

namespace DaltaLio.Views.Sales.BusinessPartner
{
    public partial class BusinessPartnerDetails : BaseViewPage<BusinessPartnerDetailsViewModel>
    {
        private void OnSubmitResult(ResourceClient<object> result)
        {
            // The lambda is handed to SubmitResult; it shows the message and leaves the page only
            // when Data is a string.
            SubmitResult(result, async m =>
            {
                await DisplayAlert("Success", m.Message, "OK");

                if (m.Data is string)
                    await Navigation.PopAsync();

            });
        }
        private void NavigationMenu_onMenuTapped(NavigationMenuModel menu)
        {
            MenuItemTapped(menu);
        }
        private async void CustomerAgingIcon_OnTapped()
        {
            // The aging model is built from the partner currently held in the view model.
            CustomerAgingModel item = new CustomerAgingModel(ViewModel.BusinessPartnerModel);
            await Navigation.PushAsync(new CustomerAgingDetailPage(item));
        }
        private void ViewModel_RefreshStatusUpdated(BaseViewModel sender, BusinessPartnerModel arg)
        {
            // The sender and the partner argument go unused; only the refreshing flag changes.
            ViewModel.IsRefreshing = true;
        }
    }
}
