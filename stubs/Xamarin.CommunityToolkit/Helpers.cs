// Stand-in for Xamarin.CommunityToolkit's initialisation and toast: both need nothing off a device,
// so Init does nothing and a toast completes at once.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        public static void Init()
        {
        }
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class NavigableElementExtensions
    {
        public static Task DisplayToastAsync(this VisualElement element, string message, int durationMilliseconds = 3000)
        {
            return Task.CompletedTask;
        }
    }
}
