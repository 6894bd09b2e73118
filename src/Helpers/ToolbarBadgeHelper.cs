/*
 * After a half-second delay, sets a red badge with white text showing a count on a page's first
 * toolbar item through a platform badge service.
 */
using System.Linq;
using System.Threading.Tasks;
using DaltaLio.CustomRenderer;
using Xamarin.Forms;

namespace DaltaLio.Helpers
{
    public class ToolbarBadgeHelper
    {
        public static async void AddBadgeInToolbar(ContentPage page, string count)
        {
            // wait for rendering
            await Task.Delay(500);

            var badgeManager = DependencyService.Get<IToolbarItemBadgeService>();
            // A null count becomes empty text.
            badgeManager.SetBadge(page, page.ToolbarItems.FirstOrDefault(), count ?? "", Color.Red, Color.White);
        }

    } // end of class
}
