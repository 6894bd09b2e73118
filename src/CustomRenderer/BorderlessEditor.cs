/*
 * An Editor subtype with no behaviour of its own.
 */
using Xamarin.Forms;

namespace DaltaLio.CustomRenderer
{
    public class BorderlessEditor : Editor
    {


        public BorderlessEditor()
        {

        }
    }
}
