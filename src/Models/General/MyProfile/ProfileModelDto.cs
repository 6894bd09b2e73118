/*
 * Flattens a subset of profile fields into one object with its own camelCase JSON keys. Several
 * keys differ from ProfileModel's: correspondAddress instead of correspondenceAddress,
 * personalContact and homeContact without a Number suffix, and emergencyContactNo. Values
 * therefore have to be copied field by field rather than reusing ProfileModel's JSON.
 */
using Newtonsoft.Json;
using System;

namespace DaltaLio.Models.General.MyProfile
{
    public class ProfileModelDto
    {
        [JsonProperty("familyName")]
        public string FamilyName { get; set; }

        /// <summary>
        /// Not nullable, so an unset value serializes as DateTime.MinValue.
        /// </summary>
        [JsonProperty("dateOfBirth")]
        public DateTime DateOfBirth { get; set; }

        [JsonProperty("religion")]
        public string Religion { get; set; }

        [JsonProperty("maritalStatus")]
        public string MaritalStatus { get; set; }

        [JsonProperty("nationality")]
        public string Nationality { get; set; }

        [JsonProperty("bloodGroup")]
        public string BloodGroup { get; set; }

        [JsonProperty("disability")]
        public string Disability { get; set; }

        [JsonProperty("correspondAddress")]
        public string CorrespondAddress { get; set; }

        [JsonProperty("permanentAddress")]
        public string PermanentAddress { get; set; }

        [JsonProperty("personalContact")]
        public string PersonalContact { get; set; }

        [JsonProperty("homeContact")]
        public string HomeContact { get; set; }

        [JsonProperty("facimile")]
        public string Facimile { get; set; }

        [JsonProperty("personalEmail")]
        public string PersonalEmail { get; set; }

        [JsonProperty("emergencyContactNo")]
        public string EmergencyContactNo { get; set; }

        [JsonProperty("emergencyContact")]
        public string EmergencyContact { get; set; }

        [JsonProperty("relationship")]
        public string Relationship { get; set; }
    }
}
