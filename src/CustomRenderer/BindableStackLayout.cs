/*
 * A StackLayout whose Children follow an ObservableCollection of views bound to Items. When Items
 * is set, the property-changed callback copies the collection's views into Children and then
 * mirrors later Add and Remove notifications; other actions such as Replace, Move or Reset change
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;

namespace DaltaLio.CustomRenderer
{
    class BindableStackLayout : StackLayout
    {
        /// <summary>
        /// Each BindableStackLayout assigns its own collection when it is constructed.
        /// </summary>
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create("Items",
            typeof(ObservableCollection<View>), typeof(BindableStackLayout), new ObservableCollection<View>(), BindingMode.OneWay,
            null,
            (BindableObject b, object o, object n) =>
            {
                var layout = b as BindableStackLayout;
                var newItems = n as ObservableCollection<View>;
                // A null collection is ignored and leaves Children as they are.
                if (newItems == null)
                    return;
                foreach (var v in newItems)
                    layout.Children.Add(v);
                // The handler reaches the layout through b, so each collection keeps feeding the
                // layout it was assigned to.
                newItems.CollectionChanged += (coll, arg) =>
                {
                    switch (arg.Action)
                    {
                        case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                            foreach (var item in arg.NewItems)
                                (b as BindableStackLayout).Children.Add(item as View);

                            break;

                        case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                            foreach (var item in arg.OldItems)
                                (b as BindableStackLayout).Children.Remove(item as View);

                            break;
                    }
                };
            }
        );

        public BindableStackLayout()
        {
            // The default value is one shared collection object, so assigning a fresh one here
            // also runs the callback for this instance.
            Items = new ObservableCollection<View>();
        }

        public ObservableCollection<View> Items
        {
            get { return (ObservableCollection<View>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }
    }
}
