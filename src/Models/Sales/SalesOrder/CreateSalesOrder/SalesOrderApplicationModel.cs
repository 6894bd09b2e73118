/*
 * Carries a sales order in the JSON shape used for creating it. It is either filled by hand or
 * copied from a SalesOrderModel by the second constructor.
 */
using System;
using System.Collections.Generic;

namespace DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder
{
    public class SalesOrderApplicationModel
    {
        public string CardCode { get; set; }
        public int Contact { get; set; }
        public string Currency { get; set; }
        public string Comments { get; set; }
        public DateTime? DocDate { get; set; }
        public DateTime? DocDueDate { get; set; }
        public DateTime? PostingDate { get; set; }
        public DateTime? DelDate { get; set; }
        public string NumAtCard { get; set; }
        public string ShipToCode { get; set; }
        public string PayToCode { get; set; }
        public List<SalesOrderItemModel> DocItems { get; set; }
        public bool IsDraft { get; set; }

        public decimal UserInputDiscount { get; set; }
        public bool IsPercent { get; set; }
        public decimal SubTotal { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TaxAmount { get; set; }

        public SalesOrderApplicationModel()
        {
        }
        /// <summary>
        /// Copies header values and totals one to one, with Subtotal going into SubTotal.
        /// PostingDate and DelDate are left null.
        /// </summary>
        public SalesOrderApplicationModel(SalesOrderModel salesOrderModel)
        {
            CardCode = salesOrderModel.CardCode;
            Contact = salesOrderModel.Contact;
            DocDate = salesOrderModel.DocDate;
            DocDueDate = salesOrderModel.DocDueDate;
            // A null comment becomes an empty string, while the other strings pass through
            // unchanged, nulls included.
            Comments = salesOrderModel.Comments ?? "";
            NumAtCard = salesOrderModel.NumAtCard;
            Currency = salesOrderModel.Currency;
            // The ship-to and pay-to codes are fixed labels rather than values taken from the
            // source model; the source's ShipToCode is not used here.
            ShipToCode = "Ship To";
            PayToCode = "Bill To";
            IsDraft = salesOrderModel.IsDraft;
            // The item list is shared with the source model, not copied, so later changes to
            // either list show in both.
            DocItems = salesOrderModel.DocItems;
            UserInputDiscount = salesOrderModel.UserInputDiscount;
            IsPercent = salesOrderModel.IsPercent;
            SubTotal = salesOrderModel.Subtotal;
            TotalAmount = salesOrderModel.TotalAmount;
            TaxAmount = salesOrderModel.TaxAmount;
        }
    }
}
