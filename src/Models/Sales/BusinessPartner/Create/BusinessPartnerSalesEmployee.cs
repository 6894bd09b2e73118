/*
 * Wraps one sales employee option for a filter list, keyed by code and shown by name; unlike its
 * siblings, its tag is the Position string, not the object itself.
 */
using DaltaLio.Models.Filter;
using Newtonsoft.Json;

namespace DaltaLio.Models.Sales.BusinessPartner.Create
{
    public class BusinessPartnerSalesEmployee : FilterModel
    {
        public override string FilterKey => Code;
        public override string FilterTitle => Name;
        [JsonProperty("slpCode")]
        public string Code;
        [JsonProperty("slpName")]
        public string Name;
        [JsonProperty("slpPosition")]
        public string Position;
        public override object ObjectTag => Position;
    }
}
