/*
 * A dropdown option read from the JSON keys "code" and "name".
 */
using Newtonsoft.Json;

namespace DaltaLio.Models.Common
{
    public class DropdownItemModel
    {
        [JsonProperty("code")]
        public string Code { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }
}
