/*
 * Shows one customer's aging summary. The constructor keeps the card code and sets the model
 * passed in. Each later assignment of the model, including the one from LoadItemDetails, rebuilds
 * the download menu and four summary boxes. ProcessRequest does nothing.
 */
using DaltaLio.Helpers.Amount;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.CustomerAging;
using Xamarin.Forms;
using System.Threading.Tasks;
using DaltaLio.Repository.Sales;
using System.Collections.ObjectModel;

namespace DaltaLio.ViewModels.Sales.CustomerAging
{
    public class CustomerAgingDetailViewModel : SaleDetailViewModel
    {
        private readonly CustomerAgingRepository _customerAgingRepository;
        private CustomerAgingModel _customerAgingModel;

        public CustomerAgingModel CustomerAgingModel
        {
            get { return _customerAgingModel; }
            set
            {
                SetProperty(ref _customerAgingModel, value);
                SetupMoreOptionsMenu();
                SetupBoxItems();
            }
        }

        /// <summary>
        /// Kept apart from the model, so a reload still knows which customer to fetch after the
        /// model is replaced by fetched data, even by null.
        /// </summary>
        private string _cardCode = "";


        public CustomerAgingDetailViewModel(CustomerAgingModel _data)
        {
            _customerAgingRepository = new CustomerAgingRepository();
            _cardCode = _data.CardCode;
            IsRefreshing = true;
            IsToolbarAvailable = false;
            // Assigned last, so the setter builds the menu and boxes once the repository and card
            // code are ready.
            CustomerAgingModel = _data;
        }

        public void SetupMoreOptionsMenu()
        {
            var keys = new ObservableCollection<NavigationMenuEnum.MoreOptionsKeyEnum> {
                NavigationMenuEnum.MoreOptionsKeyEnum.DOWNLOAD_STATEMENT,
            };


            MoreOptionMenus = Helpers.NavigationMenuHelper.MoreOptionsBuilder(keys);
            MenuWidth = 200;
            OnPropertyChanged("MoreOptionMenus");
        }

        protected override async Task LoadItemDetails()
        {
            IsToolbarAvailable = false;
            // The fetched model replaces the current one through the setter. If Data is null, the
            // boxes fall back to the default currency, an empty terms code and zero amounts, and
            // the toolbar stays off.
            CustomerAgingModel = (await _customerAgingRepository.GetCustomerAgingMonthly(_cardCode)).Data;
            IsMoreOptionsShown = false;
            IsToolbarAvailable = CustomerAgingModel != null;

        }


        /// <summary>
        /// No actions are supported, so every request completes at once with an empty message.
        /// </summary>
        protected override Task<string> ProcessRequest(DetailActionEnum action)
        {
            return Task.FromResult("");
        }


        /// <summary>
        /// Four boxes: terms code, credit limit, overdue amount (in red) and outstanding amount.
        /// Each falls back to an empty value or zero when no model is set.
        /// </summary>
        private void SetupBoxItems()
        {
            SalesBoxCount = 4;
            // Uses the default currency until a customer model is set.
            string currency = CustomerAgingModel == null ? Helpers.Constants.StringConstants.DEFAULT_CURRENCY : CustomerAgingModel.Currency;
            FirstBoxItem = new SalesDetailBoxItem
            {
                BoxImage = "info_term.png",
                BoxTitle = "TERMS CODE",
                BoxValue = CustomerAgingModel == null ? "" : CustomerAgingModel.Terms
            };

            var _creditLimit = CustomerAgingModel == null ? 0 : CustomerAgingModel.CreditLimit;

            SecondBoxItem = new SalesDetailBoxItem
            {
                BoxImage = "info_credit_limit.png",
                BoxTitle = "AVAILABLE CREDIT LIMIT",
                BoxValue = _creditLimit.FormatAmountWithCurrency(true, currency)
            };

            var _overDueAmt = CustomerAgingModel == null ? 0 : CustomerAgingModel.OverDueAmt;
            ThirdBoxItem = new SalesDetailBoxItem
            {
                BoxImage = "info_amount.png",
                BoxTitle = "OVERDUE AMOUNT",
                BoxValue = _overDueAmt.FormatAmountWithCurrency(true, currency),
                TextColor = Color.Red
            };

            var _outstandingAmt = CustomerAgingModel == null ? 0 : CustomerAgingModel.OutstandingAmt;
            FourthBoxItem = new SalesDetailBoxItem
            {
                BoxImage = "info_amount.png",
                BoxTitle = "OUTSTANDING AMOUNT",
                BoxValue = _outstandingAmt.FormatAmountWithCurrency(true, currency),
            };

        }

        public void SetupDemo()
        {

        }


    }
}
