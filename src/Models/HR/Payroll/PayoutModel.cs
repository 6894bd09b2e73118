/*
 * Holds payslip and statutory data for display. PayoutModel gathers totals and four breakdown
 * lists of titled amounts, and its constructor starts every total at zero and every list empty so
 * views can bind at once. StatutoryModel holds four twelve-month lists; GetDefaultValues returns a
 * new instance, leaving the one it is called on unchanged, with every month at zero and IsNotTax
 * false only in the tax list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DaltaLio.Helpers;
using Newtonsoft.Json;

namespace DaltaLio.Models.HR.Payroll
{
    public class PayoutModel : HasNotifyPropertyChanged
    {

        public PayoutModel()
        {
            IsExpanded = false;
            NetPay = 0.0;
            EarningsTotal = 0.0;
            DeductionTotal = 0.0;
            ContributionTotal = 0.0;
            OthersTotal = 0.0;
            EarningBreakdown = new ObservableCollection<PayrollItemModel>();
            DeductionBreakdown = new ObservableCollection<PayrollItemModel>();
            ContributionBreakdown = new ObservableCollection<PayrollItemModel>();
            OthersBreakdown = new ObservableCollection<PayrollItemModel>();
        }

        /// <summary>
        /// These are plain auto-properties that never call OnPropertyChanged, so a bound view won't
        /// see later reassignment; the collections still report added and removed items.
        /// </summary>
        public bool IsExpanded { get; set; }
        public double EarningsTotal { get; set; }
        public double DeductionTotal { get; set; }
        public double ContributionTotal { get; set; }
        public double NetPay { get; set; }
        public double OthersTotal { get; set; }
        public ObservableCollection<PayrollItemModel> EarningBreakdown { get; set; }
        public ObservableCollection<PayrollItemModel> DeductionBreakdown { get; set; }
        public ObservableCollection<PayrollItemModel> ContributionBreakdown { get; set; }
        public ObservableCollection<PayrollItemModel> OthersBreakdown { get; set; }

    }

    /// <summary>
    /// One titled amount in a payroll breakdown.
    /// </summary>
    public class PayrollItemModel : HasNotifyPropertyChanged
    {
        [JsonIgnore]
        private string _title;
        [JsonIgnore]
        private double _amount;

        public string Title { get => _title; set { this._title = value; OnPropertyChanged(nameof(Title)); } }
        /// <summary>
        /// Read from and written to the JSON key value.
        /// </summary>
        [JsonProperty("value")]
        public double Amount { get => _amount; set { this._amount = value; OnPropertyChanged(nameof(Amount)); } }
    }

    /// <summary>
    /// One month's employee and employer amounts, with change notification on each field.
    /// </summary>
    public class StatutoryItemModel : HasNotifyPropertyChanged
    {
        [JsonIgnore]
        private string _month;
        [JsonIgnore]
        private double _employeePayment;
        [JsonIgnore]
        private double _employerContribution;
        [JsonIgnore]
        private bool _isNotTax;

        public string Month { get => _month; set { this._month = value; OnPropertyChanged(nameof(Month)); } }
        public double EmployeePayment { get => _employeePayment; set { this._employeePayment = value; OnPropertyChanged(nameof(EmployeePayment)); } }
        public double EmployerContribution { get => _employerContribution; set { this._employerContribution = value; OnPropertyChanged(nameof(EmployerContribution)); } }
        public bool IsNotTax { get => _isNotTax; set { this._isNotTax = value; OnPropertyChanged(nameof(IsNotTax)); } }
    }

    public class StatutoryModel
    {
        /// <summary>
        /// Null on a plain new instance; GetDefaultValues returns one with all four lists filled.
        /// </summary>
        public ObservableCollection<StatutoryItemModel> EpfDetailsList { get; set; }
        public ObservableCollection<StatutoryItemModel> SocsoDetailsList { get; set; }
        public ObservableCollection<StatutoryItemModel> EisDetailsList { get; set; }
        public ObservableCollection<StatutoryItemModel> TaxDetailsList { get; set; }

        /// <summary>
        /// Builds a separate set of twelve items for each list, so changing a month in
        /// EpfDetailsList does not touch SocsoDetailsList.
        /// </summary>
        public StatutoryModel GetDefaultValues() => new StatutoryModel
        {
            EpfDetailsList = SetupItems(true),
            SocsoDetailsList = SetupItems(true),
            EisDetailsList = SetupItems(true),
            TaxDetailsList = SetupItems(false)
        };

        /// <summary>
        /// Makes twelve items in calendar order from January, each with zero amounts and the given
        /// IsNotTax flag; false is passed only for the tax list.
        /// </summary>
        private ObservableCollection<StatutoryItemModel> SetupItems(bool isNotTax)
        {
            ObservableCollection<StatutoryItemModel> item = new ObservableCollection<StatutoryItemModel>();
            List<string> listMonth = new List<string>
            {
                "January",
                "February",
                "March",
                "April",
                "May",
                "June",
                "July",
                "August",
                "September",
                "October",
                "November",
                "December"
            };

            foreach (var month in listMonth)
            {
                item.Add(new StatutoryItemModel()
                {
                    Month = month,
                    EmployeePayment = 0,
                    EmployerContribution = 0,
                    IsNotTax = isNotTax
                });
            }

            return item;
        }
    }
}
