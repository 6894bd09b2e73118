/*
 * Describes an item's stock position for alert screens. The minimum-level check drives a red or
 * light-gray marker. GetTotalStockItems sums the per-warehouse quantities into one StockItemModel,
 * and GetStockDetails turns the item's fields into titled rows for display.
 */
using DaltaLio.Helpers.Amount;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace DaltaLio.Models.Sales.StockAlert
{
    public class StockAlertModel
    {
        #region Prop

        public string Id { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public double OnHand { get; set; }
        public double IsCommited { get; set; }
        public double MinLevel { get; set; }
        public double LastPurchPrice { get; set; }
        public string LastPurchCurr { get; set; }
        public DateTime LastPurchDate { get; set; }
        public double LastSalesPrice { get; set; }
        public string lastSalesCur { get; set; }
        public DateTime LastSalesDate { get; set; }
        public string Uom { get; set; }
        public string Manufacturer { get; set; }

        /// <summary>
        /// A public field rather than a property; Newtonsoft still serializes it. It may be null,
        /// which GetTotalStockItems allows for.
        /// </summary>
        public List<StockItemModel> WareHouseDetails;

        /// <summary>
        /// The check is inclusive: OnHand 5 with MinLevel 5 counts as at the minimum and shows red.
        /// </summary>
        public bool IsMininimumLevel => OnHand <= MinLevel;

        public Color StockEllipseColor
        {
            get
            {
                if (IsMininimumLevel)
                {
                    return Color.Red;
                }
                else
                {
                    return Color.LightGray;
                }
            }
        }

        #endregion

        #region Func

        /// <summary>
        /// Adds Available, Committed, Ordered and InStock across warehouses. A null or empty list
        /// gives all zeros, and the total's Id, WareHouse and Description stay null. Example:
        /// InStock 40 and 60 in two warehouses give InStock 100.
        /// </summary>
        public StockItemModel GetTotalStockItems()
        {
            StockItemModel totalItem = new StockItemModel();
            foreach (StockItemModel stockItem in WareHouseDetails ?? new List<StockItemModel>())
            {
                totalItem.Available += stockItem.Available;
                totalItem.Committed += stockItem.Committed;
                totalItem.Ordered += stockItem.Ordered;
                totalItem.InStock += stockItem.InStock;
            }

            return totalItem;

        }

        /// <summary>
        /// Returns nine rows in a fixed display order. Prices are formatted with an empty currency
        /// because each currency has its own row. The dates are non-nullable, so an unset one still
        /// renders as a formatted date.
        /// </summary>
        public List<StockAlertDetailsModel> GetStockDetails()
        {
            List<StockAlertDetailsModel> stockDetails = new List<StockAlertDetailsModel>();

            stockDetails.Add(new StockAlertDetailsModel() { Title = "Min Level", Description = MinLevel.ToString() ?? "" });
            stockDetails.Add(new StockAlertDetailsModel() { Title = "UOM", Description = Uom });
            stockDetails.Add(new StockAlertDetailsModel() { Title = "Manufacturer", Description = Manufacturer });
            stockDetails.Add(new StockAlertDetailsModel() { Title = "Last Purchase Price", Description = AmountHelpers.FormatAmountWithCurrency(LastPurchPrice,false,"") });
            stockDetails.Add(new StockAlertDetailsModel() { Title = "Last Purchase Currency", Description = LastPurchCurr });
            stockDetails.Add(new StockAlertDetailsModel() { Title = "Last Purchase Date", Description = $"{LastPurchDate:MMM d, yyyy}" });
            stockDetails.Add(new StockAlertDetailsModel() { Title = "Last Selling Price", Description = AmountHelpers.FormatAmountWithCurrency(LastSalesPrice,false,"") });
            stockDetails.Add(new StockAlertDetailsModel() { Title = "Last Selling Currency", Description = lastSalesCur });
            stockDetails.Add(new StockAlertDetailsModel() { Title = "Last Selling Date", Description = $"{LastSalesDate:MMM d, yyyy}" });
            return stockDetails;
        }

        #endregion
    }

    /// <summary>
    /// Title and text pair for one row of the stock detail list.
    /// </summary>
    public class StockAlertDetailsModel
    {
        public string Title { get; set; }
        public string Description { get; set; }
    }
}
