/*
 * One summary row: a sign string, a field label and its value.
 */
namespace DaltaLio.Models.Common
{
    public class SummaryListItemModel
    {
        public string PosNegSign { get; set; }
        public string Field { get; set; }
        public string Value { get; set; }
    }
}
