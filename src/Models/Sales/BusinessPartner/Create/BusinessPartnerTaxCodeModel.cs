/*
 * Wraps one tax code option for a filter list, keyed by code, with itself passed as the tag.
 */
using DaltaLio.Models.Filter;
using Newtonsoft.Json;

namespace DaltaLio.Models.Sales.BusinessPartner.Create
{
    public class BusinessPartnerTaxCodeModel : FilterModel
    {
        public override string FilterKey => Code;
        /// <summary>
        /// Rate is shown with two decimals, so code S1 with rate 6 displays as "S1 - 6.00%".
        /// </summary>
        public override string FilterTitle => Code + " - " + Rate.ToString("0.00") + "%";
        [JsonProperty("code")]
        public string Code;
        [JsonProperty("name")]
        public string Name;
        [JsonProperty("rate")]
        public decimal Rate;
        public override object ObjectTag => this;
    }
}
