/*
 * Customer aging figures for display. A per-customer summary is read from JSON or built from a
 * business partner record, and monthly breakdown rows pick a colour from their overdue flag.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.BusinessPartner;
using BusinessPartnerModel = DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace DaltaLio.Models.Sales.CustomerAging
{
    public class CustomerAgingModel : HasNotifyPropertyChanged
    {
        [JsonIgnore]
        private string _currency;

        public CustomerAgingModel() { }
        /// <summary>
        /// Copies the partner's amounts under other names: PaymentGroup becomes Terms and
        /// AvailableCredit becomes CreditLimit. The dates, DocNum, AgingAmount and MonthlyDetails
        /// keep their defaults, so MonthlyDetails stays null.
        /// </summary>
        public CustomerAgingModel(BusinessPartnerModel.BusinessPartnerModel businessPartner)
        {
            CardName = businessPartner.CardName;
            CardCode = businessPartner.CardCode;
            Currency = businessPartner.Currency;
            OverDueAmt = businessPartner.OverDueAmount;
            OutstandingAmt = businessPartner.OutstandingAmt;
            Terms = businessPartner.PaymentGroup;
            CreditLimit = businessPartner.AvailableCredit;

        }

        public string Id { get; set; }
        public string CardName { get; set; }
        public string CardCode { get; set; }
        public DateTime CreateDate { get; set; }
        public int DocNum { get; set; }
        public DateTime DocDate { get; set; }
        public string Terms { get; set; }
        /// <summary>
        /// Only null falls back to the default currency constant; an empty string is returned
        /// unchanged.
        /// </summary>
        public string Currency
        {
            get
            {
                if (_currency == null)
                {
                    return StringConstants.DEFAULT_CURRENCY;
                }
                else
                {
                    return _currency;
                }
            }
            set
            {
                _currency = value;
                OnPropertyChanged(nameof(Currency));
            }
        }
        public decimal OverDueAmt { get; set; }
        public decimal CreditLimit { get; set; }
        public decimal AgingAmount { get; set; }
        public decimal OutstandingAmt { get; set; }
        public ObservableCollection<CustomerAgingMonthDetailModel> MonthlyDetails { get; set; }

        /// <summary>
        /// Every summary row gets the same fixed colour, unlike month rows, whose colour depends on
        /// IsOverDue.
        /// </summary>
        public Color OverDueColor => Color.Black;
    }
    public class CustomerAgingMonthDetailModel
    {
        public string MonthCode { get; set; }
        public string Month { get; set; }
        public decimal OverDueAmt { get; set; }
        public decimal OutstandingAmt { get; set; }
        public bool IsOverDue { get; set; }

        /// <summary>
        /// Overdue months are red, and all others use the fixed hex colour.
        /// </summary>
        public Color OverDueColor => !IsOverDue ? Color.FromHex("55B7BA") : Color.Red;
    }
}
