/*
 * Holds the data for a business partner and its contacts, locations and groups, serialized with
 * Newtonsoft JSON under each property's own name. The nested types each carry an OBPID field, as
 * the outer model does.
 */
using DaltaLio.Models.Base;
using DaltaLio.Models.Compose;
using DaltaLio.Models.Products;
using Newtonsoft.Json;

namespace DaltaLio.Models.BusinessPartner
{
    /// <summary>
    /// Opt-in serialization means a property added here without a JsonProperty attribute is neither
    /// read nor written.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    public class BusinessPartnerModel : BaseModel
    {
        [JsonProperty(nameof(OBPID))]
        public decimal? OBPID { get; set; }
        [JsonProperty(nameof(OGroupsID))]
        public string OGroupsID { get; set; }
        [JsonProperty(nameof(Name))]
        public string Name { get; set; }
        [JsonProperty(nameof(Address))]
        public string Address { get; set; }
        [JsonProperty(nameof(ContactName))]
        public string ContactName { get; set; }
        [JsonProperty(nameof(ContactTelephone))]
        public string ContactTelephone { get; set; }

        public class BusinessPartnerContactModel : BaseModel
        {
            [JsonProperty(nameof(OBPContactID))]
            public decimal? OBPContactID { get; set; }
            [JsonProperty(nameof(OBPID))]
            public decimal? OBPID { get; set; }
            [JsonProperty(nameof(ContactName))]
            public string ContactName { get; set; }
            [JsonProperty(nameof(Position))]
            public string Position { get; set; }
            [JsonProperty(nameof(ContactNumber))]
            public string ContactNumber { get; set; }
            [JsonProperty(nameof(Email))]
            public string Email { get; set; }
            /// <summary>
            /// Not nullable, so a contact whose JSON lacks IsPrimary reads as false.
            /// </summary>
            [JsonProperty(nameof(IsPrimary))]
            public bool IsPrimary { get; set; }
        }

        public class BusinessPartnerLocationModel : BaseModel
        {
            /// <summary>
            /// Unlike the other identifiers this is a non-nullable int, so an absent value leaves
            /// it at 0.
            /// </summary>
            [JsonProperty(nameof(OBPLocationID))]
            public int OBPLocationID { get; set; }
            [JsonProperty(nameof(OBPID))]
            public decimal? OBPID { get; set; }
            [JsonProperty(nameof(Address))]
            public string Address { get; set; }
            [JsonProperty(nameof(IsPrimary))]
            public bool IsPrimary { get; set; }
        }

        public class BusinessPartnerGroupModel : BaseModel
        {
            [JsonProperty(nameof(OBPGID))]
            public decimal? OBPGID { get; set; }
            [JsonProperty(nameof(Name))]
            public string Name { get; set; }
        }

    }
}
