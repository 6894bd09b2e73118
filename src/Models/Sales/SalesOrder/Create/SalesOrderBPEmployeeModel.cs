/*
 * Holds one sales employee as a numeric code and a name.
 */
namespace DaltaLio.Models.Sales.SalesOrder.Create
{
    public class SalesOrderBPEmployeeModel
    {
        public int SlpCode { get; set; }
        public string SlpName { get; set; }
    }
}
