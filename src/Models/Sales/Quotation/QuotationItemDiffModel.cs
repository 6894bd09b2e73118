/*
 * Groups the field differences found for one quotation item under that item's name.
 */
using System.Collections.ObjectModel;

namespace DaltaLio.Models.Sales.Quotation
{
    public class QuotationItemDiffModel
    {
        public string ItemName{ get; set; }
        public ObservableCollection<QuotationDiffModel> Values { get; set; }
    }
}
