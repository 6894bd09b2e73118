/*
 * An editable address entered while creating a business partner. The default flag, state and
 * country fields raise change notifications so bound views refresh, and the other fields are plain
 * properties that do not notify.
 */
using DaltaLio.Helpers;
using Newtonsoft.Json;

namespace DaltaLio.Models.Sales.BusinessPartner.Create
{
    public class BusinessPartnerApplicationAddressModel : HasNotifyPropertyChanged
    {
        [JsonIgnore]
        private bool _isDefaultAddress;
        [JsonIgnore]
        private string _state;
        [JsonIgnore]
        private string _stateCode;
        [JsonIgnore]
        private string _country;
        [JsonIgnore]
        private string _countryCode;

        public string AddressType { get; set; }
        public string AddressName { get; set; }
        public string Street1 { get; set; }
        public string Street2 { get; set; }
        public string ZipCode { get; set; }
        public string City { get; set; }
        public bool DefaultAddress
        {
            get => _isDefaultAddress;
            set
            {
                _isDefaultAddress = value;
                OnPropertyChanged(nameof(DefaultAddress));
            }
        }

        /// <summary>
        /// This is only the state's display name and is left out of JSON. StateCode below is what
        /// is sent under the name "state".
        /// </summary>
        [JsonIgnore]
        public string State
        {
            get => _state;
            set
            {
                _state = value;
                OnPropertyChanged(nameof(State));
            }
        }

        [JsonProperty("state")]
        public string StateCode
        {
            get => _stateCode;
            set
            {
                _stateCode = value;
                OnPropertyChanged(nameof(StateCode));
            }
        }

        public string Country
        {
            get => _country;
            set
            {
                _country = value;
                OnPropertyChanged(nameof(Country));
            }
        }

        public string CountryCode
        {
            get => _countryCode;
            set
            {
                _countryCode = value;
                OnPropertyChanged(nameof(CountryCode));
            }
        }
        public string Telephone1 { get; set; }
        public string Telephone2 { get; set; }

        /// <summary>
        /// Joins all six parts with single spaces whether or not they are empty, so missing parts
        /// leave runs of spaces, and null parts become empty text.
        /// </summary>
        public string CompleteAddress => Street1 + " " + Street2 + " " + ZipCode + " " + City + " " + State + " " + Country;

        /// <summary>
        /// Not serialized, so it exists only on the local object.
        /// </summary>
        [JsonIgnore]
        public string GuId { get; set; }
    }
}
