/*
 * Adds the same "load more at the last row" logic as a Behavior that can be attached to any plain
 * ListView. While attached, it follows the list's ItemAppearing and BindingContextChanged events.
 * It copies the list's binding context onto itself so that a LoadMoreCommand binding resolves
 * against the same source as the list. Row counting treats two grouped collection shapes as items
 * plus one row per group.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DaltaLio.Models.Common;
using MvvmHelpers;
using Xamarin.Forms;

namespace DaltaLio.CustomRenderer
{
    public class InfiniteScrollListView : Behavior<ListView>
    {
        public static readonly BindableProperty LoadMoreCommandProperty =
            BindableProperty.Create("LoadMoreCommand", typeof(ICommand), typeof(InfiniteScrollListView), null, BindingMode.OneWay);

        public ICommand LoadMoreCommand
        {
            get { return (ICommand)GetValue(LoadMoreCommandProperty); }
            set { SetValue(LoadMoreCommandProperty, value); }
        }

        /// <summary>
        /// Holds the ListView passed to OnAttachedTo; the handlers read ItemsSource and
        /// BindingContext through it.
        /// </summary>
        public ListView AssociatedObject { get; private set; }

        protected override void OnAttachedTo(ListView bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;
            // Behaviors do not inherit the list's BindingContext, so this subscription keeps the
            // behavior's own context in step with the list's.
            bindable.BindingContextChanged += Bindable_BindingContextChanged;
            bindable.ItemAppearing += InfiniteListView_ItemAppearing;
        }

        void Bindable_BindingContextChanged(object sender, EventArgs e)
        {
            OnBindingContextChanged();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Mirrors the attached list's context, so a binding on LoadMoreCommand resolves
            // against it.
            BindingContext = AssociatedObject.BindingContext;
        }

        /// <summary>
        /// Removes both handlers that OnAttachedTo added.
        /// </summary>
        protected override void OnDetachingFrom(ListView bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.BindingContextChanged -= Bindable_BindingContextChanged;
            bindable.ItemAppearing -= InfiniteListView_ItemAppearing;
        }

        void InfiniteListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            int listCount = 0;
            if (AssociatedObject.ItemsSource is ObservableRangeCollection<Grouping<string, EmployeeDetailsModel>>)
            {
                var data = AssociatedObject.ItemsSource as ObservableRangeCollection<Grouping<string, EmployeeDetailsModel>>;
                listCount = data.Sum(x => x.Items.Count()) + data.Count;
            }
            else if (AssociatedObject.ItemsSource is ObservableCollection<ObservableGroupCollection<string, Models.Common.EmployeeDetailsModel>>)
            {
                var data = AssociatedObject.ItemsSource as ObservableCollection<ObservableGroupCollection<string, EmployeeDetailsModel>>;
                listCount = data.Sum(x => x.Count()) + data.Count;
            }
            else
                listCount = AssociatedObject.ItemsSource?.Cast<object>().Count() ?? 0;

            // Same rule as the item count: the command fires only when the appearing index equals
            // count minus one and CanExecute(null) allows it.
            if (listCount > 0 && e.ItemIndex != -1 && (e.ItemIndex == listCount - 1) && (LoadMoreCommand != null) && (LoadMoreCommand.CanExecute(null)))
                LoadMoreCommand.Execute(null);
        }
    }
}
