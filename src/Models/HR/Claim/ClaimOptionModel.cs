/*
 * Holds one selectable claim option: its title, image, class id, and row and column values.
 */
namespace DaltaLio.Models.HR.Claim
{
    public class ClaimOptionModel
    {
        public string RowValue { get; set; }
        public string ColumnValue { get; set; }
        public string OptionClassId { get; set; }
        public string OptionTitle { get; set; }
        public string OptionImage { get; set; }
    }
    
}
