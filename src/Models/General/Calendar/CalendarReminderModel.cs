/*
 * Pairs a reminder option's display name with a numeric Value field.
 */
namespace DaltaLio.Models.General.Calendar
{
	public class CalendarReminderModel
	{
        public string Name { get; set; }
        public double Value;
    }
}
