/*
 * A saved customer address shown as a filter choice: the address code is its key, the formatted
 * address is its title, and the object itself is its tag.
 */
using DaltaLio.Models.Filter;
using Newtonsoft.Json;
using Xamarin.Forms;
using static DaltaLio.Helpers.Enums.StatusEnum;

namespace DaltaLio.Models.Sales.BusinessPartner
{
    public class BusinessPartnerSavedAddressModel : FilterModel
    {
        public string CardCode { get; set; } = string.Empty;

        /// <summary>
        /// The JSON field "address" is read into AddressCode, so the code and the street text stay
        /// separate.
        /// </summary>
        [JsonProperty("address")]
        public string AddressCode { get; set; } = string.Empty;
        public string Street { get; set; } = string.Empty;
        public string Block { get; set; } = string.Empty;
        public string ZipCode { get; set; } = string.Empty;
        public string City { get; set; } = string.Empty;
        public string State { get; set; } = string.Empty;
        public string Country { get; set; } = string.Empty;
        public string Telephone1 { get; set; }
        public string Telephone2 { get; set; }

        /// <summary>
        /// Joins the non-empty parts in a fixed order, each with its own leading separator. For
        /// example, Street "S", City "C" and ZipCode "Z" give " S, C Z", which starts with a space.
        /// </summary>
        public string CompleteAddress()
        {
            return (string.IsNullOrEmpty(Street) ? "" : (" " + Street))
                + (string.IsNullOrEmpty(Block) ? "" : (" " + Block))
                + (string.IsNullOrEmpty(City) ? "" : (", " + City))
                + (string.IsNullOrEmpty(State) ? "" : (" " + State))
                + (string.IsNullOrEmpty(Country) ? "" : (" " + Country))
                + (string.IsNullOrEmpty(ZipCode) ? "" : (" " + ZipCode));
        }

        public override string FilterKey => AddressCode;

        public override string FilterTitle => CompleteAddress();

        public override object ObjectTag => this;
    }
}
