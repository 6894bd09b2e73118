/*
 * Describes how a detail page was reached: by default, from an approval with its approval id, or
 * from a calendar. The private constructor forces creation through the three factories. They set
 * the two flags so that IsForApproval is true only for the approval route.
 */
namespace DaltaLio.Models.Common
{
    public class DetailApprovalRouteModel
    {
        private DetailApprovalRouteModel(string detailId, string approvalId = "", bool isDefaultRoute = true,
            bool isFromCalendar = false)
        {
            DetailId = detailId;
            ApprovalId = approvalId;
            IsDefaultRoute = isDefaultRoute;
            IsFromCalendar = isFromCalendar;
        }

        public string DetailId { get; set; }

        public string ApprovalId { get; set; }
        public bool IsFromCalendar { get; set; }
        public bool IsDefaultRoute { get; set; }
        public object Tag { get; set; }
        public bool IsForApproval => !IsDefaultRoute && !IsFromCalendar;

        /// <summary>
        /// ApprovalId stays empty, and the flags mark a default route that is not from the
        /// calendar.
        /// </summary>
        public static DetailApprovalRouteModel Default(string detailId)
        {
            return new DetailApprovalRouteModel(detailId, isDefaultRoute: true);
        }

        public static DetailApprovalRouteModel FromApproval(string detailId, string approvalId)
        {
            return new DetailApprovalRouteModel(detailId, approvalId, false);
        }

        public static DetailApprovalRouteModel FromCalendar(string detailId)
        {
            return new DetailApprovalRouteModel(detailId, isDefaultRoute: false, isFromCalendar: true);
        }
    }
}
