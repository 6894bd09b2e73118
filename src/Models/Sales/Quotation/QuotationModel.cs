/*
 * Extends the sales order model with a quotation's version, validity date and quotation date, each
 * of which raises change notifications.
 */
using System;
using DaltaLio.Helpers;
using Newtonsoft.Json;

namespace DaltaLio.Models.Sales.Quotation
{
    public class QuotationModel : SalesOrder.SalesOrderModel
    {
        [JsonIgnore]
        private decimal _version;
        
        [JsonIgnore]
        private DateTime _validUntil;
        
        [JsonProperty(PropertyName = "docDuteDate")]
        public DateTime ValidUntil
        {
            get => _validUntil;
            set
            {
                _validUntil = value;
                OnPropertyChanged(nameof(ValidUntil));
            }
        } 
        
        [JsonIgnore]
        private DateTime _itemDate;

        /// <summary>
        /// Declares its own ItemDate, which hides the base one. The base SalesOrderDate setter
        /// writes the base property, not this one. Unlike the base property, this one is
        /// serialized, as "quotationDate".
        /// </summary>
        [JsonProperty(PropertyName = "quotationDate")]
        public DateTime ItemDate
        {
            set
            {
                _itemDate = value;
                OnPropertyChanged(nameof(ItemDate));
            }
            get => _itemDate;
        }
        
        public decimal Version
        {
            get => _version;
            set
            {
                _version = value;
                OnPropertyChanged(nameof(Version));
            }
        }
        public string VersionString => "";

        public QuotationModel()
        {}
        /// <summary>
        /// The base copy constructor copies the order fields. The quotation fields are then copied
        /// straight into their backing fields, so no notifications fire for them.
        /// </summary>
        public QuotationModel(QuotationModel model):base(model)
        {
            _version = model._version;
            _validUntil = model._validUntil;
            _itemDate = model._itemDate;
        }
    }
}
