/*
 * Holds the data for an approval detail screen: plain field rows, timesheet rows, approver and
 * cancel-approver lists, and overtime field rows. The two count methods give the number of rows to
 * show. Every field is one row, and each non-empty approver list or timesheet list collapses into
 * a single extra row. The small item classes below are plain property bags for those rows.
 */
using System.Collections.Generic;
using DaltaLio.Models.Database;
using Xamarin.Forms;

namespace DaltaLio.Models.Common
{
    public class ApprovalDetailsModel
    {
        public List<ApprovalDetailsFieldItem> Fields = new List<ApprovalDetailsFieldItem>();
        /// <summary>
        /// Public defaults of 2 and 3; nothing in this class reads them.
        /// </summary>
        public int TimeSheetPosition = 2;
        public int ApproverPosition = 3;
        public List<ProjectTimesheetDetailsFieldItem> TimesheetList = new List<ProjectTimesheetDetailsFieldItem>();
        public List<ApproverDetailsItem> Approvers = new List<ApproverDetailsItem>();
        /// <summary>
        /// Neither count method counts CancelApprovers.
        /// </summary>
        public List<ApproverDetailsItem> CancelApprovers = new List<ApproverDetailsItem>();
        public List<OvertimeApprovalDetailsFieldItem> FieldsOvertime = new List<OvertimeApprovalDetailsFieldItem>();

        /// <summary>
        ///     Get the total amount of Approval details record
        /// </summary>
        /// <returns></returns>
        public int ItemCount()
        {
            // Example: 5 fields, 2 approvers and no timesheet rows give 5 + 1 + 0 = 6, because the
            // approvers add one row however many there are.
            var isApproverCountExist = Approvers.Count > 0 ? 1 : 0;
            var isTimesheetExist = TimesheetList.Count > 0 ? 1 : 0;

            return Fields.Count + isApproverCountExist + isTimesheetExist;
        }

        /// <summary>
        ///     Get the total amount of Approval details field record
        /// </summary>
        /// <returns></returns>
        public int OvertimeFieldsItemCount()
        {
            // Same rule for the overtime layout, which ignores TimesheetList: 3 overtime fields
            // plus any approvers give 4.
            var isApproverCountExist = Approvers.Count > 0 ? 1 : 0;

            return FieldsOvertime.Count + isApproverCountExist; 
        }
    }

    public class ApprovalDetailsFieldItem
    {
        public string Image { get; set; }
        public string Field { get; set; }
        public string Value { get; set; }
        public View CustomView { get; set; }
    }

    public class OvertimeApprovalDetailsFieldItem
    {
        public string Number { get; set; }
        public string Field { get; set; }
        public string Value { get; set; }
        public string Value2 { get; set; }
    }

    public class ApproverDetailsItem
    {
        public string Status { get; set; }
        public string Level { get; set; }
        public string Name { get; set; }
    }

    public class ProjectTimesheetDetailsFieldItem
    {
        public string FromTime { get; set; }
        public string ToTime { get; set; }
        public string ProjectName { get; set; }
        public string Remarks { get; set; }
    }
}
