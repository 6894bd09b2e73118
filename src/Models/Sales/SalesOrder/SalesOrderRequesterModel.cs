/*
 * Holds the requester's personal, contact and position details as plain values, with dates of
 * birth kept as strings and the photo as raw bytes.
 */
namespace DaltaLio.Models.Sales.SalesOrder
{
    public class SalesOrderRequesterModel
    {
        public string Code { get; set; }
        public string PersonalId { get; set; }
        public string FamilyName { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string Name { get; set; }
        public string DateOfBirth { get; set; }
        public string SDateOfBirth { get; set; }
        public string Age { get; set; }
        public string Gender { get; set; }
        public string Race { get; set; }
        public string Religion { get; set; }
        public string MaritalStatus { get; set; }
        public string IdNumber { get; set; }
        public string PassportNumber { get; set; }
        public string Nationality { get; set; }
        public string Country { get; set; }
        public string BloodGroup { get; set; }
        public bool IsEmployeeDisabled { get; set; }
        public string Disability { get; set; }
        public string CorrespondAddress { get; set; }
        public string PermanentAddress { get; set; }
        public string PersonalContactNo { get; set; }
        public string HomeContactNo { get; set; }
        public string Facimile { get; set; }
        public string PersonalEmail { get; set; }
        public string Position { get; set; }
        public byte[] ProfilePhoto { get;set; }

        /// <summary>
        /// True only for a non-null photo of at least three bytes, because GetUpperBound(0) is
        /// Length minus one. Two bytes give an upper bound of 1 and so false, while three bytes
        /// give 2 and so true.
        /// </summary>
        public bool HasProfilePhoto
        {
            get
            {
                return ProfilePhoto != null && ProfilePhoto.Length != 0 &&
                    ProfilePhoto.GetUpperBound(0) > 1;
            }
        }
    }
}
