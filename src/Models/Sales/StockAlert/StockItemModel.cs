/*
 * Holds one warehouse's stock quantities, read from JSON with the committed figure under the key
 * "commited", and supplies two lists of display rows.
 */
using DaltaLio.Models.Sales.SalesOrder;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace DaltaLio.Models.Sales.StockAlert
{
    public class StockItemModel
    {
        #region Prop

        public string Id { get; set; }
        public string WareHouse { get; set; }
        public string Description { get; set; }
        public double Ordered { get; set; }
        public double Available { get; set; }

        public double InStock { get; set; }

        [JsonProperty("commited")]
        public double Committed { get; set; }

        #endregion

        #region Func

        /// <summary>
        /// Returns a new fixed list of three rows on each call; nothing in it comes from this
        /// instance's fields.
        /// </summary>
        public List<InStockModel> GetInStockItems()
        {

            return new List<InStockModel>() { 
                new InStockModel(){Title="Who1-4" , Description="1000"},
                new InStockModel(){Title="Who2-1" , Description="1000"},
                new InStockModel(){Title="Who3-3" , Description="1000"},
            };
        }

        /// <summary>
        /// Also a fixed three-row list built on each call, with Count held as text rather than as a
        /// number.
        /// </summary>
        public List<CommittedStockModel> GetCommittedStockItem()
        {

            return new List<CommittedStockModel>() { 
                new CommittedStockModel(){Title="BP#100478" , Description="Northbrook Trading",Count="1300"},
                new CommittedStockModel(){Title="BP#200376" , Description="Bluefield Works",Count="1400"},
                new CommittedStockModel(){Title="BP#160858" , Description="Coastal Parts Co",Count="2400"},
            };
        }
        #endregion
    }

    /// <summary>
    /// Title and text pair for one in-stock row.
    /// </summary>
    public class InStockModel
    {
        public string Title { get; set; }
        public string Description { get; set; }
    }

    /// <summary>
    /// Committed-stock row. Count is a string, so it is shown as given and not summed.
    /// </summary>
    public class CommittedStockModel
    {
        public string Title { get; set; }
        public string Description { get; set; }
        public string Count { get; set; }
    }
}
