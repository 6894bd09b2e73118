/*
 * A customer's saved contact person shown as a filter choice, keyed by the text form of its
 * numeric contact code and titled by its name.
 */
using DaltaLio.Models.Filter;
using Newtonsoft.Json;

namespace DaltaLio.Models.Sales.BusinessPartner
{
    public class BusinessPartnerSavedContactModel : FilterModel
    {
        public int ContactCode { get; set; }
        public string CardCode { get; set; }
        public string Name { get; set; }
        public string Position { get; set; }
        public string ContactNumber { get; set; }

        public override string FilterKey => ContactCode + "";

        public override string FilterTitle => Name;

        public override object ObjectTag => this;
    }
}
