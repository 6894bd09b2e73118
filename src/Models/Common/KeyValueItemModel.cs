/*
 * Key and value come from the JSON keys "key" and "value". Row and Column have no JSON name
 * attribute, so they map by property name.
 */
using Newtonsoft.Json;

namespace DaltaLio.Models.Common
{
    public class KeyValueItemModel
    {
        [JsonProperty("key")]
        public string Key { get; set; }

        [JsonProperty("value")]
        public string Value { get; set; }
        public int Row { get; set; }
        public int Column { get; set; }
    }
}
