/*
 * Declares calendar resource types numbered from 1, nested inside an otherwise empty class.
 */
namespace DaltaLio.Helpers.Enums
{
    public class CalendarEnum
    {
        public CalendarEnum()
        {
        }
        public enum CalendarResourceTypeEnum
        {
            LEAVE = 1,
            CHANGE_SHIFT = 2,
            ACTIVITY = 3,
            HOLIDAY = 4,
            BIRTHDAY = 5,
        }

    }//end of class
}
