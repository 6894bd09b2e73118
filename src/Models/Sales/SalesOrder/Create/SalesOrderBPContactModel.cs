/*
 * Holds one business partner contact with its numeric code, card code, name and position.
 */
namespace DaltaLio.Models.Sales.SalesOrder.Create
{
    public class SalesOrderBPContactModel
    {
        public int ContactCode { get; set; }
        public string CardCode { get; set; }
        public string Name { get; set; }
        public string Position { get; set; }
    }
}
