/*
 * Shows a customer's aging figures for one month. The constructor sets the customer, then the
 * month data, whose setter rebuilds a single-entry menu and three summary boxes. LoadItemDetails
 * fetches the month's detail rows by card code and month code. No detail actions are handled.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using DaltaLio.Helpers.Amount;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.CustomerAging;
using DaltaLio.Repository.Sales;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.CustomerAging
{
    public class CustomerAgingDetailByMonthViewModel : SaleDetailViewModel
    {
        private readonly CustomerAgingRepository _customerAgingRepository;
        private ObservableCollection<CustomerAgingModel> _customerDetailByMonthList;

        public ObservableCollection<CustomerAgingModel> CustomerDetailByMonthList
        {
            get { return _customerDetailByMonthList; }
            set { SetProperty(ref _customerDetailByMonthList, value); }
        }

        private CustomerAgingModel _customerAgingModel;

        public CustomerAgingModel CustomerAgingModel
        {
            get { return _customerAgingModel; }
            set { SetProperty(ref _customerAgingModel, value); }
        }

        private CustomerAgingMonthDetailModel _customerAgingMonthDetailModel;

        public CustomerAgingMonthDetailModel CustomerAgingMonthDetailModel
        {
            get { return _customerAgingMonthDetailModel; }
            set
            {
                SetProperty(ref _customerAgingMonthDetailModel, value);
                SetupMoreOptionsMenu();
                SetupBoxItems();
            }
        }

        /// <summary>
        /// Setting CustomerAgingModel first lets the later box rebuild in the month setter use the
        /// customer's currency.
        /// </summary>
        public CustomerAgingDetailByMonthViewModel(CustomerAgingModel _customerAging, CustomerAgingMonthDetailModel _monthData)
        {
            _customerAgingRepository = new CustomerAgingRepository();
            CustomerDetailByMonthList = new ObservableCollection<CustomerAgingModel>();
            CustomerAgingModel = _customerAging;
            // Runs before the month data is set, so the boxes start with an empty month and zero
            // amounts.
            SetupBoxItems();

            CustomerAgingMonthDetailModel = _monthData;

            IsRefreshing = true;
            IsToolbarAvailable = false;
        }

        /// <summary>
        /// The menu holds only the download-statement entry, and the change is raised by name so
        /// the view picks up the new list.
        /// </summary>
        private void SetupMoreOptionsMenu()
        {
            var keys = new ObservableCollection<NavigationMenuEnum.MoreOptionsKeyEnum> {
                NavigationMenuEnum.MoreOptionsKeyEnum.DOWNLOAD_STATEMENT,
            };

            MoreOptionMenus = Helpers.NavigationMenuHelper.MoreOptionsBuilder(keys);
            MenuWidth = 200;
            OnPropertyChanged("MoreOptionMenus");
        }
        private void SetupBoxItems()
        {
            SalesBoxCount = 3;
            // Falls back to the default currency while no customer model is set.
            string currency = CustomerAgingModel == null ? Helpers.Constants.StringConstants.DEFAULT_CURRENCY : CustomerAgingModel.Currency;

            FirstBoxItem = new SalesDetailBoxItem
            {
                BoxImage = "info_term.png",
                BoxTitle = "MONTH",
                BoxValue = CustomerAgingMonthDetailModel == null ? "" : CustomerAgingMonthDetailModel.Month
            };

            // A missing month model shows as zero, formatted in the chosen currency.
            var _overDueAmount = CustomerAgingMonthDetailModel == null ? 0 : CustomerAgingMonthDetailModel.OverDueAmt;

            SecondBoxItem = new SalesDetailBoxItem
            {
                BoxImage = "info_amount.png",
                BoxTitle = "OVERDUE AMT",
                BoxValue = _overDueAmount.FormatAmountWithCurrency(true, currency),
                TextColor = Color.Red
            };

            var _outstandingAmount = CustomerAgingMonthDetailModel == null ? 0 : CustomerAgingMonthDetailModel.OutstandingAmt;

            ThirdBoxItem = new SalesDetailBoxItem
            {
                BoxImage = "info_amount.png",
                BoxTitle = "OUTSTANDING AMT",
                BoxValue = _outstandingAmount.FormatAmountWithCurrency(true, currency),

            };
        }

        protected override async Task LoadItemDetails()
        {
            IsToolbarAvailable = false;
            // Needs both models to be set; the rows are fetched by the customer's CardCode and the
            // month's MonthCode.
            CustomerDetailByMonthList = (await _customerAgingRepository.GetCustomerAgingDetails(CustomerAgingModel.CardCode, CustomerAgingMonthDetailModel.MonthCode)).Data;
            IsMoreOptionsShown = false;
            // The toolbar is re-enabled only once loading finishes and a customer model is
            // present.
            IsToolbarAvailable = CustomerAgingModel != null;

        }

        /// <summary>
        /// No actions are supported, so every request completes at once with an empty message.
        /// </summary>
        protected override Task<string> ProcessRequest(DetailActionEnum action)
        {
            return Task.FromResult("");
        }
    }
}
