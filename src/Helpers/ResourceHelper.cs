using Xamarin.Forms;

namespace DaltaLio.Helpers
{
    public class ResourceHelper
    {

        /// <summary>
        /// A missing key returns white; a key holding a non-Color value throws on the cast.
        /// </summary>
        public Color GetColorResourceValue(string keyName)
        {
            // get from static resource
            if (Application.Current.Resources.TryGetValue(keyName, out var resource))
                return (Color)resource;

            // default to white if fails to find resource
            return Color.White;
        }
        /// <summary>
        /// A missing key returns null; a key holding a non-Style value throws on the cast.
        /// </summary>
        public Style GetStyleResourceValue(string keyName)
        {
            // get from static resource
            if (Application.Current.Resources.TryGetValue(keyName, out var resource))
                return (Style)resource;

            // default to null if fails to find resource
            return null;
        }
    }
}
