/*
 * Extends the shared approval status record with a title and the attendance submission it carries.
 */
using DaltaLio.Models.Common;

namespace DaltaLio.Models.HR.Attendance
{
    public class AttendanceApprovalStatusModel : ApprovalStatusModel
    {
        public string ApprovalTitle { get; set; }
        
        public AttendanceSubmissionModel AttendanceDetails { get; set; }
    }
}
