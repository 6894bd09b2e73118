/*
 * Collects paging, date, search and filter settings and turns them into a URL query string. Simple
 * values go into a NameValueCollection and are included only when set. Selected entries of the
 * filter collections are then appended as repeated parameters. The constructor creates every
 * collection and empties three of the string filters, so GetQueryString can run on a fresh
 * instance.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Web;
using DaltaLio.Helpers;
using DaltaLio.Models.Filter;

namespace DaltaLio.Models.Common.Query
{
    public class QueryModel
    {
        public QueryModel()
        {
            AttendanceModules = new ObservableCollection<FilterModel>();
            ResourceTypes = new ObservableCollection<FilterModel>();
            StatusFilters = new ObservableCollection<FilterModel>();
            CalendarDayTypes = new ObservableCollection<FilterModel>();
            DocumentStatus = new ObservableCollection<FilterModel>();
            AttendanceType = "";
            SearchString = "";
            PRDocumentStatus = "";
        }

        public int PageSize { get; set; }
        public int PageNumber { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public DateTime Date { get; set; }
        public string AttendanceType { get; set; }
        public ObservableCollection<FilterModel> AttendanceModules { get; set; }
        public ObservableCollection<FilterModel> ResourceTypes { get; set; }
        public ObservableCollection<FilterModel> StatusFilters { get; set; }
        public ObservableCollection<FilterModel> CalendarDayTypes { get; set; }
        public ObservableCollection<FilterModel> DocumentStatus { get; set; }
        public string SearchString { get; set; }
        public FilterModel SalesPerson { get; set; }

        public string PRDocumentStatus { get; set; }
        public string LeaveTypeCode { get; set; }
        public bool? IsHalfDay { get; set; }

        /// <summary>
        /// Builds the base query, then appends modules, status, resourceTypes and dayTypes in that
        /// order. The collection's ToString URL-encodes the values it holds, while the appended
        /// FilterKey values are inserted as they are.
        /// </summary>
        public string GetQueryString(bool paginated = true)
        {
            NameValueCollection query = HttpUtility.ParseQueryString(string.Empty);
            // When paginated is true, both values are sent even at their default of 0.
            if (paginated)
            {
                query["pageSize"] = PageSize.ToString() ?? "";
                query["pageNumber"] = PageNumber.ToString() ?? "";
            }

            // A DateTime left at its default, DateTime.MinValue, is omitted; any other date is
            // sent as year-month-day only, dropping the time.
            if (string.Format("{0:yyyy-MM-dd}", StartDate) != "0001-01-01")
            {
                query["startDate"] = string.Format("{0:yyyy-MM-dd}", StartDate);
            }

            if (string.Format("{0:yyyy-MM-dd}", EndDate) != "0001-01-01")
            {
                query["endDate"] = string.Format("{0:yyyy-MM-dd}", EndDate);
            }

            if (string.Format("{0:yyyy-MM-dd}", Date) != "0001-01-01")
            {
                query["date"] = string.Format("{0:yyyy-MM-dd}", Date);
            }

            // The string filters treat null and empty alike as unset.
            if (SearchString != null && SearchString != "")
            {
                query["search"] = SearchString;
            }

            if (LeaveTypeCode != null && LeaveTypeCode != "")
            {
                query["leaveTypeCode"] = LeaveTypeCode;
            }

            // Sent as "True" or "False", the casing that bool.ToString produces.
            if (IsHalfDay != null)
            {
                query["isHalfDay"] = IsHalfDay.ToString() ?? "";
            }

            if (SalesPerson != null)
            {
                // Only the selected filter's key is sent, not its title.
                query["salesPerson"] = SalesPerson.FilterKey;
            }

            if (AttendanceType != null && AttendanceType != "")
            {
                query["type"] = AttendanceType;
            }

            if (PRDocumentStatus != null && PRDocumentStatus != "")
            {
                query["documentStatus"] = PRDocumentStatus;
            }

            var attendanceModules = "";
            // Each selected module adds two entries, so key X gives "&modules=X&modules=CancelX".
            foreach (var attendanceModule in AttendanceModules.Where(p => p.IsSelected))
            {
                attendanceModules += $"&modules={attendanceModule.FilterKey}";
                attendanceModules += $"&modules=Cancel{attendanceModule.FilterKey}";
            }

            var attendanceStatus = "";
            foreach (var attendanceStatuses in StatusFilters.Where(p => p.IsSelected))
            {
                attendanceStatus += $"&status={attendanceStatuses.FilterKey}";
            }

            var resourceTypes = "";
            foreach (var resourceType in ResourceTypes.Where(p => p.IsSelected))
            {
                resourceTypes += $"&resourceTypes={resourceType.FilterKey}";
            }

            var calendarDayTypes = "";
            foreach (var calendarDayType in CalendarDayTypes.Where(p => p.IsSelected))
            {
                calendarDayTypes += $"&dayTypes={calendarDayType.FilterKey}";
            }

            var docstatus = "";

            // If no simple value was set, the query part is empty and the result starts with "&".
            var returnString = $"{query.ToString()}{(attendanceModules == "" ? "" : attendanceModules)}{(attendanceStatus == "" ? "" : attendanceStatus)}{(resourceTypes == "" ? "" : resourceTypes)}{(docstatus == "" ? "" : docstatus)}{(calendarDayTypes == "" ? "" : calendarDayTypes)}";
            return returnString;
        }
    }
}
