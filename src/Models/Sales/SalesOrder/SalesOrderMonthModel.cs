/*
 * Holds one month's sales order count with its month and year. The date arrives as a string under
 * "docDate" and is the only value here that notifies on change.
 */
using DaltaLio.Helpers;
using Newtonsoft.Json;

namespace DaltaLio.Models.Sales.SalesOrder
{
    public class SalesOrderMonthModel: HasNotifyPropertyChanged
    {
        [JsonIgnore] 
        private string _salesOrderDate;
        
        [JsonProperty(PropertyName = "docDate")]
        public string SalesOrderDate
        {
            get => _salesOrderDate;
            set
            {
                _salesOrderDate = value;
                OnPropertyChanged(nameof(SalesOrderDate));
            }
        }

        public int RecordCount { get; set; }
        public int Month { get; set; }
        public int Year { get; set; }
    }
}
