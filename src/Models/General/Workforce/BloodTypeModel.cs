/*
 * Maps one blood-type lookup entry from JSON. The JSON "code" key fills CategoryName; there is no
 * property named Code.
 */
using Newtonsoft.Json;
using SQLite;
using System;

namespace DaltaLio.Models.General.Workforce
{
    public class BloodTypeModel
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
