/*
 * Holds a tax code with its name and its rate as a decimal.
 */
using Xamarin.Forms;

namespace DaltaLio.Models.Sales.SalesOrder.Create
{
    public class SalesOrderTaxCodeModel
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public decimal Rate { get; set; }
    }
}
