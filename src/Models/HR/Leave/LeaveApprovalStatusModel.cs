/*
 * Extends an approval status entry with a title and the leave it belongs to.
 */
using DaltaLio.Models.Common;

namespace DaltaLio.Models.HR.Leave
{
    public class LeaveApprovalStatusModel : ApprovalStatusModel
    {
        public string ApprovalTitle { get; set; }
        public LeaveModel LeaveDetails { get; set; }
    }
}
