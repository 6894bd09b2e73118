/*
 * Groups claim types under a named category and exposes the category as a filter entry, keyed by
 * Id and titled by CategoryName.
 */
using DaltaLio.Models.Filter;

namespace DaltaLio.Models.HR.Claim
{
    public class ClaimSummaryCategoryModel : FilterModel
    {
        public int Id { get; set; }
        public string CategoryName { get; set; }
        public ClaimSummaryTypeModel[] ClaimTypeList { get; set; }

        public override string FilterKey => Id.ToString() ?? "";

        public override string FilterTitle => CategoryName;
    }
}
