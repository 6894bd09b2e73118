/*
 * One navigation menu entry: its key, image and title.
 */
using DaltaLio.Helpers.Enums;
using Xamarin.Forms;

namespace DaltaLio.Models.Common
{
	public class NavigationMenuModel
    {
		public NavigationMenuEnum.MoreOptionsKeyEnum MenuKey { get; set; }
		public ImageSource MenuImage { get; set; }
		public string MenuTitle { get; set; }
	}
}
