/*
 * Holds one religion lookup row mapped from JSON by explicit key names. The "code" value is stored
 * as CategoryName, and Status stays an unparsed string.
 */
using System;
using Newtonsoft.Json;
using SQLite;

namespace DaltaLio.Models.General.Workforce
{
    //This is Religion Type model class
    public class ReligionModel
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
