/*
 * Data record for a leave reason: code, name, status defaulting to "A", creation time and creator.
 */
using System;

namespace DaltaLio.Models.HR.Leave
{
    public class LeaveReasonModel
    {
        public string Code { get; set; }
        public string Name { get; set; }

        public string Status { get; set; } = "A";
        public DateTime CreateDate { get; set; }

        public int CreatedBy { get; set; }

        public LeaveReasonModel()
        {
        }
    }
}
