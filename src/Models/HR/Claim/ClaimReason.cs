/*
 * Describes a claim reason by code, name and status, linked to a claim type code.
 */
namespace DaltaLio.Models.HR.Claim
{
    public class ClaimReason
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Status { get; set; }
        public string ClaimTypeCode { get; set; }
    }
}
