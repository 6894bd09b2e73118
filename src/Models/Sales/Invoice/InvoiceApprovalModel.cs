/*
 * Holds one invoice approval row as it is shown in the approval list: the document's identity,
 * date, addresses, status, its order details and any address changes.
 */
using System;
using System.Collections.Generic;

namespace DaltaLio.Models.Sales.Invoice
{
    // InvoiceApprovalModel
    public class InvoiceApprovalModel
    {
        public string Id { get; set; }
        public string DocNbr { get; set; }
        public DateTime DocDate { get; set; }
        public string AddressName { get; set; }
        public string AddressOri { get; set; }
        public string AddressDest { get; set; }
        public InvoiceOrderDetail OrderDetails { get; set; }
        public string Status { get; set; }
        public List<AddressChangeModel> AddressChangeDetails { get; set; }
    }
}
