/*
 * An Entry preset with light grey placeholder, grey text and 14-point font.
 */
using Xamarin.Forms;

namespace DaltaLio.CustomRenderer
{
    public class BorderlessEntry : Entry
    {
        public BorderlessEntry()
        {
            PlaceholderColor = Color.LightGray;
            TextColor = Color.FromHex("727272");
            FontSize = 14;
        }
    }

}
