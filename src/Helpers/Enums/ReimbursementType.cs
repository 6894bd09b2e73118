namespace DaltaLio.Helpers.Enums
{
    /// <summary>
    /// The kinds of reimbursement; the dashboard names its claim tile after Claim.
    /// </summary>
    public enum ReimbursementType
    {
        Claim
    }
}
