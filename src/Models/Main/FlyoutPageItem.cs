/*
 * Describes one menu entry for a flyout page; an expandable entry nests further entries of the
 * same type in ChildMenu, forming a tree.
 */
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace DaltaLio.Models.Main
{
    public class FlyoutPageItem
    {
        public string Title { get; set; }
        public string IconSource { get; set; }
        public bool IsExpandable { get; set; }
        public bool IsExpanded { get; set; }
        
        public ImageSource ExpandedIcon { get; set; }
        
        public ObservableCollection<FlyoutPageItem> ChildMenu { get; set; }
    }
}
