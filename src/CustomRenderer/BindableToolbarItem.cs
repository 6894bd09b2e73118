using Xamarin.Forms;

namespace DaltaLio.CustomRenderer
{
    /// <summary>
    /// Toolbar item that hides by removing itself from its page's ToolbarItems and shows by adding
    /// itself back.
    /// </summary>
    public class BindableToolbarItem : ToolbarItem
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(BindableToolbarItem), true, BindingMode.TwoWay, null, OnIsVisibleChanged);

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        private static void OnIsVisibleChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            var item = bindable as BindableToolbarItem;

            // Needs a parent page; a change made before the item is attached is ignored and not
            // applied later.
            if (item == null || item.Parent == null)
                return;

            // Assumes the parent is a ContentPage; any other parent gives null and throws here.
            var toolbarItems = (item.Parent as ContentPage).ToolbarItems;

            // The change is queued to the main thread; its Contains checks run there, after the
            // changes queued before it, and stop duplicate adds and removes of a missing item.
            Device.BeginInvokeOnMainThread(() =>
            {
                if ((bool)newvalue == true && toolbarItems.Contains(item) == false)
                {
                    toolbarItems.Add(item);
                }
                else if ((bool)newvalue == false && toolbarItems.Contains(item) == true)
                {
                    toolbarItems.Remove(item);
                }
            });
        }
    }
}
