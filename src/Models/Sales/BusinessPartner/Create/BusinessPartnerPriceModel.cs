/*
 * Wraps one price list option for a filter list, keyed by the listNum code, shown by name, with
 * itself passed as the tag.
 */
using DaltaLio.Models.Filter;
using Newtonsoft.Json;

namespace DaltaLio.Models.Sales.BusinessPartner.Create
{
    public class BusinessPartnerPriceModel : FilterModel
    {
        public override string FilterKey => Code;
        public override string FilterTitle => Name;
        [JsonProperty("listNum")]
        public string Code;
        [JsonProperty("listName")]
        public string Name;
        public override object ObjectTag => this;
    }
}
