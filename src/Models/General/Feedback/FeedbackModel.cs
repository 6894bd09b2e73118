/*
 * Holds one stored feedback entry; Status and CreateDate stay strings, so no parsing or date
 * formatting happens here.
 */
namespace DaltaLio.Models.General.Feedback
{
	public class FeedbackModel
	{
        public string Id { get; set; }
        public string Subject { get; set; }
        public string Comment { get; set; }
        public string Status { get; set; }
        public string CreateDate { get; set; }
    }
}
