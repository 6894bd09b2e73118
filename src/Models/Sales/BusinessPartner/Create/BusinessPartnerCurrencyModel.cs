/*
 * Wraps one currency option for a filter list, using its code as both key and shown title and
 * passing itself as the tag.
 */
using DaltaLio.Models.Filter;
using Newtonsoft.Json;

namespace DaltaLio.Models.Sales.BusinessPartner.Create
{
    public class BusinessPartnerCurrencyModel : FilterModel
    {
        public override string FilterKey => Code;
        public override string FilterTitle => Code;
        [JsonProperty("currCode")]
        public string Code;
        [JsonProperty("currName")]
        public string Name;
        public override object ObjectTag => this;
    }
}
