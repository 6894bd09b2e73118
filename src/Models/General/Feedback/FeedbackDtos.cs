/*
 * Carries a feedback subject and comment as plain strings.
 */
namespace DaltaLio.Models.General.Feedback
{
	public class FeedbackDtos
	{
        public string Subject { get; set; }
        public string Comment { get; set; }
    }
}
