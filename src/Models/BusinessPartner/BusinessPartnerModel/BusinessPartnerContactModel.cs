/*
 * Holds one business partner contact whose setters raise change notifications for bound views;
 * three properties map to lowercase JSON keys, while the helper flag and GuId stay out of JSON.
 */
using DaltaLio.Helpers;
using Newtonsoft.Json;

namespace DaltaLio.Models.BusinessPartner.BusinessPartnerModel
{
    public class BusinessPartnerContactModel : HasNotifyPropertyChanged
    {
        [JsonIgnore]
        private string _contactName;
        [JsonIgnore]
        private string _position;
        [JsonIgnore]
        private string _contactNumber;
        [JsonIgnore]
        private string _email;

        [JsonProperty("name")]
        public string ContactName { get => _contactName; set { this._contactName = value; OnPropertyChanged(nameof(ContactName)); } }
        /// <summary>
        /// Has no JsonProperty, so it is written and read under the name Positon.
        /// </summary>
        public string Positon { get => _position; set { this._position = value; OnPropertyChanged(nameof(Positon)); } }
        [JsonProperty("telephone")]
        public string ContactNumber { get => _contactNumber; set { this._contactNumber = value; OnPropertyChanged(nameof(ContactNumber)); } }
        [JsonProperty("email")]
        public string Email { get => _email; set { this._email = value; OnPropertyChanged(nameof(Email)); } }

        [JsonIgnore]
        public string GuId { get; set; }
        [JsonIgnore]
        public bool HasContactNumber
        {
            get
            {
                if (ContactNumber == null || ContactNumber == "--")
                    return false;

                // A number made only of spaces and commas counts as empty; " , " gives false.
                return ContactNumber.Replace(" ", "").Replace(",", "") != "";
            }
        }
    }
}
