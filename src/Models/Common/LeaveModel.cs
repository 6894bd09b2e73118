/*
 * Country and state entries read from JSON that can be used wherever a FilterModel is expected.
 * The code serves as the filter key, the name as the title, and the object itself as the tag.
 * States also carry a country value.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Filter;
using Newtonsoft.Json;

namespace DaltaLio.Models.Common
{
    public class AddressCountryModel : FilterModel
    {
        [JsonProperty("code")]
        public string Code;

        [JsonProperty("name")]
        public string Name;

        public override string FilterKey => Code;

        public override string FilterTitle => Name;

        public override object ObjectTag => this;
    }

    public class AddressStateModel : FilterModel
    {
        [JsonProperty("country")]
        public string Country;

        [JsonProperty("code")]
        public string Code;

        [JsonProperty("name")]
        public string Name;

        public override string FilterKey => Code;

        public override string FilterTitle => Name;

        public override object ObjectTag => this;
    }
}
