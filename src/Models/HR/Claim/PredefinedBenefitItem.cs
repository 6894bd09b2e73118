/*
 * Holds one predefined benefit entry with its code, name, amount and audit fields. It inherits
 * change notification support, but these auto-properties raise no notifications themselves.
 */
using DaltaLio.Helpers;
using System;

namespace DaltaLio.Models.HR.Claim
{
    public class PredefinedBenefitItem : HasNotifyPropertyChanged
    {
        public string Id { get; set; }
        public int ClaimPredefinedBenefitsId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public decimal Amount { get; set; }
        public string Status { get; set; }
        public int CreateBy { get; set; }
        public int UpdateBy { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime UpdateDate { get; set; }
}
}
