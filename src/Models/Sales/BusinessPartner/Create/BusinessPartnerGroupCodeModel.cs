/*
 * Wraps one business partner group option for a filter list, keyed by code, shown by name, with
 * itself passed as the tag.
 */
using DaltaLio.Models.Filter;
using Newtonsoft.Json;

namespace DaltaLio.Models.Sales.BusinessPartner.Create
{
    public class BusinessPartnerGroupCodeModel : FilterModel
    {
        public override string FilterKey => Code;
        public override string FilterTitle => Name;
        [JsonProperty("groupCode")]
        public string Code;
        [JsonProperty("groupName")]
        public string Name;
        public override object ObjectTag => this;
    }
}
