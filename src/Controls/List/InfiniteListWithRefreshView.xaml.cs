/*
 * A Frame-based list control that exposes three bindable properties (an item source, a title for
 * an empty-state button and a separator visibility) for callers to set or bind. It passes item
 * taps on through the public CellItemTapped delegate, forwarding the sender and arguments
 * unchanged.
 */
using System;
using DaltaLio.CustomRenderer;
using DaltaLio.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls.List
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfiniteListWithRefreshView : Frame
    {
        /// <summary>
        /// The default is null, so the getter returns null until a source is set or bound.
        /// </summary>
        public static readonly BindableProperty ListItemSourceProperty = BindableProperty.Create(propertyName: nameof(ListItemSource), returnType: typeof(System.Collections.IEnumerable), declaringType: typeof(InfiniteListWithRefreshView), defaultValue: null);

        /// <summary>
        /// This is a plain delegate field, not an event, so assigning it with = replaces any
        /// earlier handler.
        /// </summary>
        public Action<object, ItemTappedEventArgs> CellItemTapped;

        public InfiniteListWithRefreshView()
        {
            // This call builds the compiled XAML layout and must run before the layout is used.
            InitializeComponent();
        }

        void MyListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The null-conditional call makes taps do nothing while no handler is assigned.
            CellItemTapped?.Invoke(sender, e);
        }

        public System.Collections.IEnumerable ListItemSource
        {
            get { return (System.Collections.IEnumerable)GetValue(ListItemSourceProperty); }
            set { SetValue(ListItemSourceProperty, value); }
        }

        public static readonly BindableProperty EmptyBtnTitleProperty = BindableProperty.Create(propertyName: nameof(EmptyBtnTitle), returnType: typeof(string), declaringType: typeof(InfiniteListWithRefreshView), defaultValue: null);

        public string EmptyBtnTitle
        {
            get { return (string)GetValue(EmptyBtnTitleProperty); }
            set { SetValue(EmptyBtnTitleProperty, value); }
        }

        /// <summary>
        /// The default is SeparatorVisibility.Default until a caller sets or binds another value.
        /// </summary>
        public static readonly BindableProperty InfiniteSeparatorVisibilityProperty = BindableProperty.Create(
          propertyName: nameof(InfiniteSeparatorVisibility),
          returnType: typeof(SeparatorVisibility),
          declaringType: typeof(InfiniteListWithRefreshView),
          defaultValue: SeparatorVisibility.Default);

        public SeparatorVisibility InfiniteSeparatorVisibility
        {
            get { return (SeparatorVisibility)GetValue(InfiniteSeparatorVisibilityProperty); }
            set { SetValue(InfiniteSeparatorVisibilityProperty, value); }
        }
    }
}
