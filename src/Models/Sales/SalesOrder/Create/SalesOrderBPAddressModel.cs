/*
 * Holds one business partner address: its card code, address code and address text.
 */
namespace DaltaLio.Models.Sales.SalesOrder.Create
{
    public class SalesOrderBPAddressModel
    {
        public string CardCode { get; set; }
        public string AddressCode { get; set; }
        public string Address { get; set; }
    }
}
