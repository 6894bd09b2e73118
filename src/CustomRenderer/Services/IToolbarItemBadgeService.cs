using Xamarin.Forms;

namespace DaltaLio.CustomRenderer
{
    /// <summary>
    /// Draws a count badge on a toolbar item; implemented by the platform head.
    /// </summary>
    public interface IToolbarItemBadgeService
    {
        void SetBadge(Page page, ToolbarItem item, string value, Color backgroundColor, Color textColor);
    }
}
