/*
 * A business partner details page, built around an approval route model that also creates its view
 * model. The constructor wires the view model's submit results, the menu control, the header
 * button and an "UpdateBPDetailChanges" message to handlers on this page. Tapping the shipping or
 * billing frame restyles both frames and passes the chosen tab to the view model. Menu actions
 * either confirm and delete the application or open the create page for editing, and then hide the
 * more-options menu.
 */
using DaltaLio.Controls;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using static DaltaLio.Helpers.Extensions;
using DaltaLio.Models;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales.CustomerAging;
using DaltaLio.Repository;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.BusinessPartner;
using DaltaLio.Views.Common;
using DaltaLio.Views.Sales.BusinessPartner.Create;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Sales.BusinessPartner
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BusinessPartnerDetails : BaseViewPage<BusinessPartnerDetailsViewModel>
    {
        public ObservableCollection<CustomerAgingModel> CustomerAgingDetailList { get; private set; }
        /// <summary>
        /// Kept so the edit action can open the create page for the same record by its DetailId.
        /// </summary>
        private readonly DetailApprovalRouteModel _routeModel;

        public BusinessPartnerDetails(DetailApprovalRouteModel routeModel) : base(new BusinessPartnerDetailsViewModel(routeModel))
        {
            InitializeComponent();
            _routeModel = routeModel;
            ViewModel.SubmitActions += OnSubmitResult;
            MenuItems.MenuSelected += NavigationMenu_onMenuTapped;
            HeaderView.HeaderButtonClicked += CustomerAgingIcon_OnTapped;
            // Listens for that message from any BaseViewModel sender that carries a
            // BusinessPartnerModel payload, with this page as the subscriber.
            MessagingCenter.Subscribe<BaseViewModel, Models.BusinessPartner.BusinessPartnerModel.BusinessPartnerModel>(this, "UpdateBPDetailChanges", ViewModel_RefreshStatusUpdated);
        }

        public void OnTabChanged(object sender, EventArgs e)
        {
            // The tapped frame's ClassId picks the tab. Only "shipping" or "billing" highlights a
            // frame; any other value leaves both frames white and both labels light gray, but is
            // still passed to the view model.
            var tab = ((Frame)sender).ClassId;

            frame_shipping.BackgroundColor = tab == "shipping" ? Color.FromHex("F4F9FE") : Color.White;
            frame_billing.BackgroundColor = tab == "billing" ? Color.FromHex("F4F9FE") : Color.White;
            frame_shipping.BorderColor = tab == "shipping" ? Color.LightGray : Color.White;
            frame_billing.BorderColor = tab == "billing" ? Color.LightGray : Color.White;
            label_shipping.TextColor = tab == "shipping" ? Color.Gray : Color.LightGray;
            label_billing.TextColor = tab == "billing" ? Color.Gray : Color.LightGray;
            ViewModel.UpdateSelectedTab(tab);
        }


        private async void MenuItemTapped(NavigationMenuModel menu)
        {
            switch (menu.MenuKey)
            {
                case NavigationMenuEnum.MoreOptionsKeyEnum.DELETE:

                    // DisplayAlert returns true only for "OK", so "CANCEL" leaves the application
                    // unchanged.
                    bool PopupResult = await DisplayAlert(
                        StringConstants.DELETE_APPLICATION_POPUP_TITLE,
                        StringConstants.DELETE_APPLICATION_CONFIRMATION, "OK", "CANCEL");

                    if (PopupResult)
                    {
                        ViewModel.OnDeleteApplication();
                    }

                    break;

                case NavigationMenuEnum.MoreOptionsKeyEnum.EDIT:
                    {
                        // The loading indicator is shown, then the method waits 100 ms before the
                        // create page is built and pushed.
                        OnShowLoadingAsync();
                        await Task.Delay(100);
                        await Navigation.PushAsync(new CreateBPPage(_routeModel.DetailId));
                        OnDismissLoadingAsync();
                        break;
                    }
            }

            // Reached after every menu key, including a cancelled delete or an unmatched key, so
            // the more-options menu closes in each of those cases.
            ViewModel.IsMoreOptionsShown = false;
        }
    }
}
