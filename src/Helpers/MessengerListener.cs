/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace DaltaLio.Helpers
{
    public class MessengerListener
    {
        public MessengerListener()
        {
        }
    }
}
