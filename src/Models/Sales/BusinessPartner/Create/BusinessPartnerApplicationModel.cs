/*
 * Holds a business partner application form in which every field except IsDraft raises a change
 * notification when set. The second constructor copies selected fields from an existing
 * BusinessPartnerModel; the doc date and the overdue and outstanding amounts are not copied and
 * stay null. The amount fields are nullable here, unlike the plain decimals on the source model,
 * so an unset value stays null instead of becoming zero.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using System;
using Newtonsoft.Json;

namespace DaltaLio.Models.Sales.BusinessPartner.Create
{
    public class BusinessPartnerApplicationModel : HasNotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields are kept out of JSON; the public properties are what get serialized.
        /// </summary>
        [JsonIgnore]
        private string _cardName;
        [JsonIgnore]
        private DateTime? _docDate;
        [JsonIgnore]
        private string _paymentGroup;
        [JsonIgnore]
        private decimal? _availableCredit;
        [JsonIgnore]
        private decimal? _overDueAmount;
        [JsonIgnore]
        private decimal? _outstandingAmt;
        [JsonIgnore]
        private string _currency;
        [JsonIgnore]
        private string _cardType;
        [JsonIgnore]
        private string _groupName;
        [JsonIgnore]
        private string _priceName;
        [JsonIgnore]
        private string _shippingType;
        [JsonIgnore]
        private string _taxCode;
        [JsonIgnore]
        private string _email;
        [JsonIgnore]
        private string _remarks;

        /// <summary>
        /// Leaves every field at its default, so all nullable amounts start null.
        /// </summary>
        public BusinessPartnerApplicationModel()
        {
        }

        /// <summary>
        /// Assigns through the public setters, so each copied field also raises OnPropertyChanged;
        /// a null businessPartnerModel throws NullReferenceException on the first line.
        /// </summary>
        public BusinessPartnerApplicationModel(BusinessPartnerModel businessPartnerModel)
        {
            CardName = businessPartnerModel.CardName;
            PaymentGroup = businessPartnerModel.PaymentGroup;
            // Converts the non-nullable AvailableCredit to decimal?, so a source value of 0
            // arrives as 0, not null.
            AvailableCredit = businessPartnerModel.AvailableCredit;
            CardType = businessPartnerModel.CardType;
            GroupName = businessPartnerModel.GroupName;
            Currency = businessPartnerModel.Currency;
            PriceName = businessPartnerModel.PriceName;
            TaxCode = businessPartnerModel.TaxCode;
            ShippingType = businessPartnerModel.ShippingType;
            Email = businessPartnerModel.Email;
            Remarks = businessPartnerModel.Remarks;
        }

        /// <summary>
        /// A plain auto-property with no change notification.
        /// </summary>
        public bool IsDraft { get; set; }
        public string CardName { get => _cardName; set { this._cardName = value; OnPropertyChanged(nameof(CardName)); } }
        /// <summary>
        /// Uses the same EntryDate key as BusinessPartnerModel.DocDate.
        /// </summary>
        [JsonProperty("EntryDate")]
        public DateTime? DocDate { get => _docDate; set { this._docDate = value; OnPropertyChanged(nameof(DocDate)); } }
        public string PaymentGroup { get => _paymentGroup; set { this._paymentGroup = value; OnPropertyChanged(nameof(PaymentGroup)); } }
        /// <summary>
        /// Serialized as AvailableCreditLimit, while BusinessPartnerModel reads the same value from
        /// avlCred, so JSON from one does not fill the other for this field.
        /// </summary>
        [JsonProperty("AvailableCreditLimit")]
        public decimal? AvailableCredit { get => _availableCredit; set { this._availableCredit = value; OnPropertyChanged(nameof(AvailableCredit)); } }
        [JsonProperty("overDueAmt")]
        public decimal? OverDueAmount { get => _overDueAmount; set { this._overDueAmount = value; OnPropertyChanged(nameof(OverDueAmount)); } }
        [JsonProperty("OutstandingAmt")]
        public decimal? OutstandingAmt { get => _outstandingAmt; set { this._outstandingAmt = value; OnPropertyChanged(nameof(OutstandingAmt)); } }
        public string Currency { get => _currency; set { this._currency = value; OnPropertyChanged(nameof(Currency)); } }
        public string CardType { get => _cardType; set { this._cardType = value; OnPropertyChanged(nameof(CardType)); } }
        public string GroupName { get => _groupName; set { this._groupName = value; OnPropertyChanged(nameof(GroupName)); } }
        public string PriceName { get => _priceName; set { this._priceName = value; OnPropertyChanged(nameof(PriceName)); } }
        public string ShippingType { get => _shippingType; set { this._shippingType = value; OnPropertyChanged(nameof(ShippingType)); } }
        public string TaxCode { get => _taxCode; set { this._taxCode = value; OnPropertyChanged(nameof(TaxCode)); } }
        public string Email { get => _email; set { this._email = value; OnPropertyChanged(nameof(Email)); } }
        public string Remarks { get => _remarks; set { this._remarks = value; OnPropertyChanged(nameof(Remarks)); } }
    }
}
