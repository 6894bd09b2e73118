/*
 * Shows one business partner's details and actions. The route model's Tag supplies the initial
 * partner, and LoadItemDetails later replaces it with the server copy fetched by Id. Every
 * assignment to BusinessPartnerModel rebuilds the header text, the four summary boxes and the
 * more-options menu, so those always follow the current partner. The address list starts with
 * shipping addresses and UpdateSelectedTab switches it between shipping and billing. Deleting goes
 * through SubmitRunner into ProcessRequest, which calls the repository, broadcasts the deleted Id
 * and reports success.
 */
using System.Collections.Generic;
using Xamarin.Forms.Internals;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.BusinessPartner;
using BusinessPartnerModel = DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using Xamarin.Forms;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Common;
using DaltaLio.Repository.Sales;
using DaltaLio.Models;
using DaltaLio.ViewModels.Common;
using static DaltaLio.Helpers.Enums.NavigationMenuEnum;
using System.Collections.ObjectModel;
using System;
using System.Threading.Tasks;
using DaltaLio.RestApiClient;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Amount;
using static DaltaLio.Helpers.Enums.NavigationMenuEnum.MoreOptionsKeyEnum;

namespace DaltaLio.ViewModels.Sales.BusinessPartner
{
    public class BusinessPartnerDetailsViewModel : SaleDetailViewModel
    {
        private readonly BusinessPartnerRepository _businessPartnerRepository;
        public ObservableCollection<BusinessPartnerModel.BusinessPartnerAddressModel> BusinessPartnerAddresses { get; set; }
        BusinessPartnerModel.BusinessPartnerModel _businessPartnerModel;
        public BusinessPartnerModel.BusinessPartnerModel BusinessPartnerModel
        {
            get
            {
                return _businessPartnerModel;
            }
            set
            {
                // Stores the model first so that SetupBoxItems and SetupMoreOptionsMenu below read
                // the new value. A CardCode of "C001" gives the header "(BP#C001)", while a null
                // or empty code gives "". A CardType of "L" or "l" hides the aging button by
                // leaving its title empty; any other type shows "View Customer Aging".
                SetProperty(ref _businessPartnerModel, value);
                HeaderDescription = value.CardCode != null && value.CardCode != "" ? "(BP#" + value.CardCode+")" : "";
                HeaderBtnTitle = value?.CardType?.ToLower() == "l" ? "" : "View Customer Aging";
                SetupBoxItems();
                SetupMoreOptionsMenu();
            }
        }

        private string _headerBtnTitle = "";
        public string HeaderBtnTitle
        {
            get => _headerBtnTitle;
            set => SetProperty(ref _headerBtnTitle, value);
        }

        public BusinessPartnerDetailsViewModel(DetailApprovalRouteModel routeModel)
        {
            _businessPartnerRepository = new BusinessPartnerRepository();
            _routeModel = routeModel;

            // With no Tag the model stays null, and the setter, with its header, box and menu
            // setup, is not run here.
            if(routeModel.Tag != null)
            {
                BusinessPartnerModel = (BusinessPartnerModel.BusinessPartnerModel)_routeModel.Tag;
            }

            BusinessPartnerAddresses = new ObservableCollection<BusinessPartnerModel.BusinessPartnerAddressModel>();
            IsToolbarAvailable = false;
            IsRefreshing = true;
        }

        protected override async Task LoadItemDetails()
        {
            IsToolbarAvailable = false;
            // Replacing the model with the server copy runs the setter again, refreshing the
            // header, boxes and menu from the fetched data.
            BusinessPartnerModel = (await _businessPartnerRepository.GetDetails(BusinessPartnerModel.Id)).Data;
            IsForApproval = false;

            // Clears the list before filling it, so reloading does not duplicate entries; the
            // shipping addresses are shown by default.
            BusinessPartnerAddresses.Clear();
            BusinessPartnerAddresses.AddRange(BusinessPartnerModel.ShippingAddresses);

            // The toolbar is offered only for partners whose CardType is "l" in any case; it stays
            // hidden while loading.
            IsToolbarAvailable = BusinessPartnerModel?.CardType?.ToLower() == "l";
        }

        public async void OnDeleteApplication()
        {
            // Ignores repeat taps while an earlier request is still running.
            if (IsBusy) return;
            await SubmitRunner(ProcessRequest(DetailActionEnum.DELETE), false);
        }

        protected override async Task<string> ProcessRequest(DetailActionEnum action)
        {
            string message = "";
            if(action == DetailActionEnum.DELETE)
            {
                var deleteResponse = await _businessPartnerRepository.DeleteBusinessPartner(BusinessPartnerModel.Id);
                // Subscribers to "DeleteBPDetailChanges" get a new model carrying only the Id, so
                // they can match the removed partner by Id alone.
                MessagingCenter.Send<BaseViewModel, BusinessPartnerModel.BusinessPartnerModel>(this, "DeleteBPDetailChanges", new BusinessPartnerModel.BusinessPartnerModel { Id = BusinessPartnerModel.Id });
                SubmitActions(ResourceClient<object>.Success("delete", deleteResponse.Data));

                // The text returned by the repository becomes the result; any action other than
                // DELETE returns an empty string.
                return deleteResponse.Data;
            }
            return message;
        }
        private void SetupBoxItems()
        {
            // Four boxes: terms code, available credit, overdue amount and outstanding amount.
            // With no model loaded, the terms box is empty and the amounts show zero formatted
            // without a partner currency. Otherwise each amount is formatted in the partner's
            // Currency. Only the overdue box sets its text to red.
            SalesBoxCount = 4;
            FirstBoxItem = new SalesDetailBoxItem
            {
                BoxImage = "info_term.png",
                BoxTitle = "TERMS CODE",
                BoxValue = BusinessPartnerModel == null ? "" : BusinessPartnerModel.PaymentGroup
            };

            SecondBoxItem = new SalesDetailBoxItem
            {
                BoxImage = "info_credit_limit.png",
                BoxTitle = "AVAILABLE CREDIT LIMIT",
                BoxValue = BusinessPartnerModel == null ? AmountHelpers.FormatAmountWithCurrency(0) : AmountHelpers.FormatAmountWithCurrency(BusinessPartnerModel.AvailableCredit, true, BusinessPartnerModel.Currency)
            };

            ThirdBoxItem = new SalesDetailBoxItem
            {
                BoxImage = "info_amount.png",
                BoxTitle = "OVERDUE AMOUNT",
                BoxValue = BusinessPartnerModel == null ? AmountHelpers.FormatAmountWithCurrency(0) : AmountHelpers.FormatAmountWithCurrency(BusinessPartnerModel.OverDueAmount, true, BusinessPartnerModel.Currency),
                TextColor = Xamarin.Forms.Color.Red
            };

            FourthBoxItem = new SalesDetailBoxItem
            {
                BoxImage = "info_amount.png",
                BoxTitle = "OUTSTANDING AMOUNT",
                BoxValue = BusinessPartnerModel == null ? AmountHelpers.FormatAmountWithCurrency(0) : AmountHelpers.FormatAmountWithCurrency(BusinessPartnerModel.OutstandingAmt, true, BusinessPartnerModel.Currency)
            };

        }

        /// <summary>
        /// "shipping" selects the shipping addresses; any other tab value selects the billing
        /// addresses.
        /// </summary>
        public void UpdateSelectedTab(string selectedTab)
        {
            BusinessPartnerAddresses.Clear();
            BusinessPartnerAddresses.AddRange(selectedTab == "shipping" ? BusinessPartnerModel.ShippingAddresses : BusinessPartnerModel.BillingAddresses);
        }

        /// <summary>
        /// EDIT is always offered. DELETE is added only when the partner's Status equals the code
        /// for a rejected approval.
        /// </summary>
        private void SetupMoreOptionsMenu()
        {
            var menuItems = new List<MoreOptionsKeyEnum>()
            {
                EDIT
            };

            if (BusinessPartnerModel.Status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.REJECTED))
            {
                menuItems.Add(DELETE);
            }

            UpdateMenus(menuItems);
            MenuWidth = 100;
        }
    }
}
