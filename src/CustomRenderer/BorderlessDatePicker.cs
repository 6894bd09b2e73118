/*
 * A DatePicker subtype with no behaviour of its own.
 */
using Xamarin.Forms;

namespace DaltaLio.CustomRenderer
{
    public class BorderlessDatePicker : DatePicker
    {


        public BorderlessDatePicker()
        {

        }
    }
}
