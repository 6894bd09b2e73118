/*
 * Holds one disability lookup record bound by explicit JsonProperty names, so renaming a C#
 * property keeps the wire format. The "code" value lands in CategoryName.
 */
using Newtonsoft.Json;
using System;

namespace DaltaLio.Models.General.Workforce
{
    public class DisabilityModel
    {
        [JsonProperty("code")]
        public string CategoryName { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("createDate")]
        public DateTime CreateDate { get; set; }

        [JsonProperty("createdBy")]
        public int CreatedBy { get; set; }
    }
}
