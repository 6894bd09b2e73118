/*
 * Pairs a display label with a count held as text.
 */
namespace DaltaLio.Models.HR.Leave
{
    public class LeaveSummaryCountModel
    {
        public string Name { get; set; }
        public string Count { get; set; }
    }
}
