/*
 * Approval record that inherits every sales order property and also nests a separate sales order
 * and requester details.
 */
using System;

namespace DaltaLio.Models.Sales.SalesOrder
{
    public class SalesOrderApprovalModel : SalesOrderModel
    {
        #region Prop

        public string Id { get; set; }
        public string ApproverId { get; set; }
        public DateTime CreatedDate { get; set; }
        public decimal TotalAmount { get; set; }
        public SalesOrderModel SalesOrderDetails { get; set; }
        public SalesOrderRequesterModel EmployeeDetails { get; set; }

        #endregion
    }
}
