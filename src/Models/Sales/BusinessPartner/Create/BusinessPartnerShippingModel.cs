/*
 * Wraps one shipping option for a filter list, keyed by the trnspCode code, shown by name, with
 * itself passed as the tag.
 */
using DaltaLio.Models.Filter;
using Newtonsoft.Json;

namespace DaltaLio.Models.Sales.BusinessPartner.Create
{
    public class BusinessPartnerShippingModel : FilterModel
    {
        public override string FilterKey => Code;
        public override string FilterTitle => Name;
        [JsonProperty("trnspCode")]
        public string Code;
        [JsonProperty("trnspName")]
        public string Name;
        public override object ObjectTag => this;
    }
}
