/*
 * Mirrors an approval record received as JSON. The properties use lower camel case names, so
 * Json.NET binds matching keys by name without JsonProperty attributes. One record holds the
 * approval step and status, the employee, and a nested ProjectTimesheetDetails. Its items list
 * each project entry with its times and optional coordinates.
 */
using System;
using System.Collections.Generic;

namespace DaltaLio.Models.HR.Attendance
{
    public class ProjectTimesheetApprovalModel
    {
        public int id { get; set; }
        public int appId { get; set; }
        public int docId { get; set; }
        public string module { get; set; }
        public int approverId { get; set; }
        public int ownerId { get; set; }
        public int currStep { get; set; }
        public string status { get; set; }
        public DateTime createdDate { get; set; }
        /// <summary>
        /// This property is typed as object, so Json.NET stores whatever arrives: null, a primitive
        /// such as a string, or a JObject for a JSON object. Callers must check the type before
        /// using it.
        /// </summary>
        public object remarks { get; set; }
        public bool sent { get; set; }
        public object entryType { get; set; }
        public object approvalTitle { get; set; }
        public ProjectTimesheetDetails projectTimesheetDetails { get; set; }
        public Models.Common.EmployeeDetailsModel employeeDetails { get; set; }
        public DateTime itemDate { get; set; }

        public class ProjectTimesheetDetails
        {
            public int id { get; set; }
            public object employeeId { get; set; }
            public object employeeName { get; set; }
            public object profilePhoto { get; set; }
            public object position { get; set; }
            public string employeeCode { get; set; }
            public string approvalStatus { get; set; }
            public DateTime applicationDate { get; set; }
            public DateTime fromDateTime { get; set; }
            public DateTime toDateTime { get; set; }
            public double totalDuration { get; set; }
            public DateTime createDate { get; set; }
            public int createBy { get; set; }
            public DateTime updateDate { get; set; }
            public int updateBy { get; set; }
            public List<Item> items { get; set; }
            /// <summary>
            /// Each entry in this list is kept as untyped JSON rather than bound to a model class.
            /// </summary>
            public List<object> approvalStatusList { get; set; }
        }

        public class Item
        {
            public int id { get; set; }
            public int projectTimesheetId { get; set; }
            public int projectId { get; set; }
            public DateTime fromDateTime { get; set; }
            public DateTime toDateTime { get; set; }
            public double duration { get; set; }
            public object location { get; set; }
            /// <summary>
            /// These coordinates are nullable, so a missing or null value stays null instead of
            /// becoming 0.
            /// </summary>
            public double? latitude { get; set; }
            public double? longitude { get; set; }
            public DateTime createDate { get; set; }
            public int createBy { get; set; }
            public DateTime updateDate { get; set; }
            public int updateBy { get; set; }
        }
    }
}
