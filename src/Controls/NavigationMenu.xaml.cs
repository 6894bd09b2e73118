/*
 * A framed menu control whose XAML content binds to its own MenuWidth and MenuItems, and which
 * reports the chosen item through the MenuSelected callback. Both tap handlers, one for a gesture
 * and one for a list tap, pass the item to that callback.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace DaltaLio.Controls
{
    public partial class NavigationMenu : Frame
    {
        public NavigationMenu()
        {
            InitializeComponent();
            // Points the inner content's bindings at the control itself, so XAML bindings resolve
            // against MenuWidth and MenuItems.
            Content.BindingContext = this;
        }

        #region Properties

        public static readonly BindableProperty MenuWidthProperty = BindableProperty.Create("MenuWidth", typeof(double), typeof(NavigationMenu), 120d, BindingMode.TwoWay);
        public double MenuWidth
        {
            get { return (double)GetValue(MenuWidthProperty); }
            set { SetValue(MenuWidthProperty, value); }
        }
        /// <summary>
        /// The default collection is created once here, so instances that never assign MenuItems
        /// share that same collection.
        /// </summary>
        public static readonly BindableProperty MenuItemsProperty = BindableProperty.Create("MenuItems", typeof(ObservableCollection<Models.Common.NavigationMenuModel>), typeof(NavigationMenu), new ObservableCollection<Models.Common.NavigationMenuModel>(), BindingMode.TwoWay);
        public ObservableCollection<Models.Common.NavigationMenuModel> MenuItems
        {
            get { return (ObservableCollection<Models.Common.NavigationMenuModel>)GetValue(MenuItemsProperty); }
            set { SetValue(MenuItemsProperty, value); }
        }
        /// <summary>
        /// A plain field: assigning it replaces any earlier handler, and while it is null taps do
        /// nothing.
        /// </summary>
        public Action<Models.Common.NavigationMenuModel> MenuSelected;

        #endregion

        #region Methods

        void OnMenuTapped(object sender, EventArgs e)
        {
            var tappedEventArgs = (TappedEventArgs)e;
            // An "as" cast, so a parameter of another type reaches the callback as null.
            MenuSelected?.Invoke(tappedEventArgs.Parameter as Models.Common.NavigationMenuModel);
        }

        #endregion

        #region Handle_ItemTapped
        void Handle_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // A direct cast, so an item of another type throws here.
            var item = (Models.Common.NavigationMenuModel)e.Item;
            MenuSelected?.Invoke(item);
        }
        #endregion

    }
}
