/*
 * Holds one labelled business partner address and reports whether its text is a real address; the
 * validity flag and GuId are kept out of JSON.
 */
using Newtonsoft.Json;

namespace DaltaLio.Models.BusinessPartner.BusinessPartnerModel
{
    public class BusinessPartnerAddressModel
    {
        public string AddressType { get; set; }
        public string LocationName { get; set; }
        public string Location { get; set; }
        public bool ShowAdressType { get; set; }
        [JsonIgnore]
        public bool IsValidAddress
        {
            get
            {
                if (Location == null || Location=="--")
                    return false;

                // Spaces and commas alone don't count: " , , " strips to "" and gives false.
                return Location.Replace(" ", "").Replace(",", "") != "";
            }
        }
        [JsonIgnore]
        public string GuId { get; set; }
    }
}
