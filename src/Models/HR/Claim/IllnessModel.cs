/*
 * Describes an illness by code and name, with a policy flag, status and creation details.
 */
using System;

namespace DaltaLio.Models.HR.Claim
{
    public class IllnessModel
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public bool PolicyAllow { get; set; }
        public string Status { get; set; }
        public DateTime CreateDate { get; set; }
        public int CreatedBy { get; set; }
    }
}
