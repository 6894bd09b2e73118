/*
 * Wraps one payment term option for a filter list, keyed by the groupNum code and shown by its
 * pymntGroup name, with itself as the tag.
 */
using DaltaLio.Models.Filter;
using Newtonsoft.Json;

namespace DaltaLio.Models.Sales.BusinessPartner.Create
{
    public class BusinessPartnerTermCodeModel : FilterModel
    {
        public override string FilterKey => Code;
        public override string FilterTitle => Name;
        [JsonProperty("groupNum")]
        public string Code;
        [JsonProperty("pymntGroup")]
        public string Name;
        public override object ObjectTag => this;
    }
}
