/*
 * A TimePicker subtype with no behaviour of its own.
 */
using Xamarin.Forms;

namespace DaltaLio.CustomRenderer
{
    public class BorderlessTimePicker : TimePicker
    {


        public BorderlessTimePicker()
        {

        }
    }
}
