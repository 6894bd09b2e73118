/*
 * Represents a business partner record that is read from JSON and stored through SQLite, with
 * change notifications on the fields an editor sets. Status only exposes a stored pending or
 * rejected code for leads, and StatusCode and SuperiorRemarks are derived from that filtered
 * value. The address, contact, phone and email lists are built fresh on each read from the flat
 * fields, and Ignore keeps them out of the SQLite table.
 */
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Database;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using SQLite;

namespace DaltaLio.Models.BusinessPartner.BusinessPartnerModel
{
    public class BusinessPartnerModel : BaseEntity
    {
        [JsonIgnore]
        private DateTime? _docDate;
        [JsonIgnore]
        private string _cardCode;
        [JsonIgnore]
        private string _cardName;
        [JsonIgnore]
        private string _email;
        [JsonIgnore]
        private string _priceName;
        [JsonIgnore]
        private string _taxCode;
        [JsonIgnore]
        private decimal _taxPercent;
        [JsonIgnore]
        private string _remarks;
        [JsonIgnore]
        private string _status;

        /// <summary>
        /// A public field rather than a property, mapped from the ApprovalStatusList key.
        /// </summary>
        [JsonProperty("ApprovalStatusList")]
        public List<ApprovalStatusModel> ApprovalStatusList;
        /// <summary>
        /// Serialized under the EntryDate key.
        /// </summary>
        [JsonProperty("EntryDate")]
        public DateTime? DocDate
        {
            get => _docDate;
            set
            {
                this._docDate = value;
                OnPropertyChanged(nameof(DocDate));
            }
        }
        public string CardCode { get => _cardCode; set { this._cardCode = value; OnPropertyChanged(nameof(CardCode)); } }
        public string CardName { get => _cardName; set { this._cardName = value; OnPropertyChanged(nameof(CardName)); } }
        [JsonProperty("pymntGroup")]
        public string PaymentGroup { get; set; }
        public string Currency { get; set; }
        [JsonProperty("overDueAmt")]
        public decimal OverDueAmount { get; set; }
        public decimal OutstandingAmt { get; set; }
        [JsonProperty("avlCred")]
        public decimal AvailableCredit { get; set; }
        public decimal Balance { get; set; }
        public string CardType { get; set; }
        public string GroupName { get; set; }
        public string TrnspName { get; set; }
        [JsonProperty("shipping_Add")]
        public string ShippingAddress { get; set; }
        public string ShippingType { get; set; }
        [JsonProperty("billing_Add")]
        public string BillingAddress { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        [JsonProperty("cntctPrsn")]
        public string ContactPerson { get; set; }
        public int ContactCode { get; set; }
        public string Position { get; set; }
        [JsonProperty("cntcteL1")]
        public string ContactEL1 { get; set; }
        [JsonProperty("e_Mail")]
        public string Email { get => _email; set { this._email = value; OnPropertyChanged(nameof(Email)); } }
        public decimal Amount { get; set; }
        public string CreateDate { get; set; }
        public DateTime UpdatedAt { get; set; }
        public string PriceName { get => _priceName; set { this._priceName = value; OnPropertyChanged(nameof(PriceName)); } }
        public string TaxCode { get => _taxCode; set { this._taxCode = value; OnPropertyChanged(nameof(TaxCode)); } }
        public decimal TaxPercent { get => _taxPercent; set { this._taxPercent = value; OnPropertyChanged(nameof(TaxPercent)); } }
        public string Remarks { get => _remarks; set { this._remarks = value; OnPropertyChanged(nameof(Remarks)); } }
        [JsonIgnore]
        public string CardTypeDescription => CardType?.ToLower() == "l" ? "Lead" : "Customer";
        [JsonProperty("ecVatGroup")]
        public string VatGroup { get; set; } = string.Empty;

        /// <summary>
        /// The getter hides the stored code unless the partner is a lead and the code equals the
        /// pending or rejected approval code; a customer, or a lead with any other code, reads as
        /// empty, while the setter still keeps the raw value.
        /// </summary>
        public string Status
        {
            get => CardType?.ToLower() == "l" && (_status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.PENDING) || _status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.REJECTED)) ? _status : string.Empty;
            set
            {
                this._status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        /// <summary>
        /// Converted from the filtered Status, so a customer always maps from an empty string.
        /// </summary>
        [JsonIgnore]
        public StatusEnum.ApprovalStatusEnum StatusCode => StatusEnum.GetApprovalFromEnum(Status);

        /// <summary>
        /// Each read builds a new one-item list from ShippingAddress, so edits to the returned
        /// items are not kept.
        /// </summary>
        [Ignore]
        public List<BusinessPartnerAddressModel> ShippingAddresses => new List<BusinessPartnerAddressModel>()
        {
            new BusinessPartnerAddressModel()
            {
                AddressType = "SHIPPING",
                LocationName = "SALES OFFICE",
                Location = ShippingAddress,
            }
        };

        /// <summary>
        /// Same pattern as ShippingAddresses, built from BillingAddress.
        /// </summary>
        [Ignore]
        public List<BusinessPartnerAddressModel> BillingAddresses => new List<BusinessPartnerAddressModel>()
        {
            new BusinessPartnerAddressModel()
            {
                AddressType = "BILLING",
                LocationName = "BILLING OFFICE",
                Location = BillingAddress,
            }
        };

        [Ignore]
        public List<BusinessPartnerContactModel> CustomerContact
        {
            get
            {
                // A null or empty contact person gives an empty list; otherwise one contact is
                // built, with a null ContactEL1 turned into an empty number.
                if (ContactPerson == null || ContactPerson == "")
                    return new List<BusinessPartnerContactModel>();
                return new List<BusinessPartnerContactModel>()
                {
                    new BusinessPartnerContactModel()
                    {
                        ContactName = ContactPerson,
                        Positon = Position,
                        ContactNumber = ContactEL1 ?? ""
                    }
                };
            }
        }

        /// <summary>
        /// Always two entries, one per phone field, even when Phone1 or Phone2 is null;
        /// HasContactNumber on each entry tells the blanks apart.
        /// </summary>
        [Ignore]
        public List<BusinessPartnerContactModel> CustomerPhone => new List<BusinessPartnerContactModel>()
        {
            new BusinessPartnerContactModel()
            {
                ContactName = "Telephone 1",
                ContactNumber = Phone1
            },
            new BusinessPartnerContactModel()
            {
                ContactName = "Telephone 2",
                ContactNumber = Phone2
            },
        };

        [Ignore]
        public List<string> CustomerEmail
        {
            get
            {
                // Only null gives an empty list; an empty string still yields one entry.
                if (Email == null)
                    return new List<string>();
                return new List<string>()
                {
                    Email
                };
            }
        }
        /// <summary>
        /// Gives "--" when the filtered Status equals the rejected code, and null otherwise.
        /// </summary>
        public string SuperiorRemarks => Status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.REJECTED) ? "--" : null;
    }

    /// <summary>
    /// A single email wrapper whose GuId is left out of JSON.
    /// </summary>
    public class BusinessPartnerEmailModel
    {
        public string Email { get; set; }
        [JsonIgnore]
        public string GuId { get; set; }
    }
}
