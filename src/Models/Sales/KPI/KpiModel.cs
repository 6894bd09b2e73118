/*
 * A sales KPI snapshot read from JSON: month-to-date and year-to-date sales as a percentage and a
 * total, plus the top customer and top item, each as a name with a value.
 */
using Newtonsoft.Json;

namespace DaltaLio.Models.Sales.KPI
{
    public class KpiModel
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        public KPISalesModel MTDSales { get; set; }
        public KPISalesModel YTDSales { get; set; }
        public KPITopModel TopCustomer { get; set; }
        public KPITopModel TopItems { get; set; }
        

        public class KPISalesModel
        {
            [JsonProperty("salesPercentage")]
            public decimal SalesPercentage { get; set; }
            [JsonProperty("totalSalesAmount")]
            public decimal TotalSalesAmount { get; set; }
        }

        /// <summary>
        /// Both TopCustomer and TopItems use this same name and value shape.
        /// </summary>
        public class KPITopModel
        {
            [JsonProperty("name")]
            public string Name { get; set; }
            [JsonProperty("value")]
            public decimal Value { get; set; }
        }
    }
}
