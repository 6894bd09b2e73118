/*
 * Holds one field's two compared values. FirstValue and SecondValue show "--" for empty strings
 * and need at least two entries.
 */
using System.Collections.Generic;

namespace DaltaLio.Models.Sales.Quotation
{
    public class QuotationDiffModel
    {
        public string Key { get; set; }
        public List<string> Values { get; set; }

        public string FirstValue => Values[0] == "" ? "--" : Values[0];

        public string SecondValue => Values[1] == "" ? "--" : Values[1];
    }
}
