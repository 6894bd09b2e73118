/*
 * Pairs one approval step's status with the claim it refers to.
 */
using DaltaLio.Models.Common;

namespace DaltaLio.Models.HR.Claim
{
    public class ClaimApprovalStatusModel : ApprovalStatusModel
    {
        public ClaimModel ClaimDetails { get; set; }
    }
}
