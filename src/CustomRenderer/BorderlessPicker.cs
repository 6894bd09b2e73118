/*
 * A Picker subtype with no behaviour of its own.
 */
using Xamarin.Forms;

namespace DaltaLio.CustomRenderer
{
    public class BorderlessPicker : Picker
    {


        public BorderlessPicker()
        {

        }
    }
}
