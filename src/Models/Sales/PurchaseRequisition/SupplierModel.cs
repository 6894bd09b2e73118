/*
 * A supplier shown as a filter choice, keyed by its code and titled by its name, with the object
 * itself as its tag.
 */
using DaltaLio.Models.Filter;
using Newtonsoft.Json;

namespace DaltaLio.Models.Sales.PurchaseRequisition
{
    public class SupplierModel : FilterModel
    {
        public string Name { get; set; }
        public string Code { get; set; }

        public override string FilterKey => Code;

        public override string FilterTitle => Name;

        public override object ObjectTag => this;
    }
}
