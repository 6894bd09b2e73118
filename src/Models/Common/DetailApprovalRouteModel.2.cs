namespace DaltaLio.Models.Common
{
	// Purpose : assembling all parameters to be pass to view
	
	public class DetailApprovalRouteModel
	{
        // parse parameters to define view title
        public string OrderRouteType { get; set; }

        // document approval id is the key to perform request
        public string DocumentApprovalId { get; set; }
		/// <summary>
		/// Filled only by FromApproval, where it carries the invoice's order id rather than the
		/// approval row id.
		/// </summary>
		public string DocumentId{ get; set; }

        // some new added parameters
        public string HistoryId { get; set; }

        // Pass the data represent from Approval
        public object Tag { get; set; }

        // Approval = 1
        // Actually there is no setter getter created when calling from approval section
        // But it is created manually because it is always have value approval = 1
        // The only case which is this props value is null is when navigating from order
        public string IsApproval { get; set; } = "1";

        /// <summary>
        /// Route built from an order list: DocumentApprovalId holds the id and IsApproval keeps its
        /// default "1".
        /// </summary>
        public static DetailApprovalRouteModel From(string id, string routeType)
        {
            var model = new DetailApprovalRouteModel();
            model.DocumentApprovalId = id;
            model.OrderRouteType = routeType;

            return model;
        }
        /// <summary>
        /// Route built from the approval list: DocumentId is the order id and HistoryId is the
        /// approval row id, leaving DocumentApprovalId null.
        /// </summary>
        public static DetailApprovalRouteModel FromApproval(string id, string historyId)
        {
            var model = new DetailApprovalRouteModel();
            model.DocumentId = id;
            model.HistoryId = historyId;

            return model;
        }
    }
}
