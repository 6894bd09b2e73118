/*
 * Adds extension methods for filling collections, choosing a preselected filter item, running
 * inline lambdas, and merging employee lists into groups by first letter.
 */
using DaltaLio.Models.Common;
using DaltaLio.Models.Filter;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace DaltaLio.Helpers
{
    public static class Extensions
    {
        /// <summary>
        /// Each item is added one by one, so an ObservableCollection raises one change notification
        /// per item.
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            if(items == null)
            {
                return;
            }
            if (collection == null)
                collection = new ObservableCollection<T>();

            items.ToList().ForEach(collection.Add);
        }

        public static void AddRange<T>(this IList<T> list, IEnumerable<T> items)
        {
            if (list == null) throw new ArgumentNullException("list");
            if (items == null) throw new ArgumentNullException("items");

            // A List<T> uses its own AddRange; any other IList gets items one at a time through
            // Add.
            if (list is List<T> asList)
            {
                asList.AddRange(items);
            }
            else
            {
                foreach (var item in items)
                {
                    list.Add(item);
                }
            }
        }

        public static void AddNotNull<T>(this IList<T> list, T item)
        {
            if (item != null)
            {
                list.Add(item);
            }
        }

        /// <summary>
        /// The item whose FilterKey equals filterKey wins; otherwise the first item is chosen when
        /// isPreselectFirst is true. Only the chosen item's IsSelected is set to true, and other
        /// items are left as they are.
        /// </summary>
        public static T PreselectFirst<T>(this IList<T> list, string filterKey, bool isPreselectFirst = true) where T : FilterModel
        {
            if (list == null || list.Count == 0)
                return default(T);

            var item = default(T);
            if (filterKey != null)
            {
                item = list.FirstOrDefault(x => x.FilterKey == filterKey);
            }
            if(item == null && isPreselectFirst)
            {
                item = list.FirstOrDefault();
            }
            if (item != null)
                item.IsSelected = true;
            return item;
        }

        /// <summary>
        /// Returns the value of the block after it's been applied to itself.
        /// </summary>
        public static R Let<T, R>(this T self, Func<T, R> block) => block(self);

        /// <summary>
        /// Applies the given block to itself.
        /// </summary>
        public static void Apply<T>(this T self, Action<T> block) => block(self);

        public static void AddRange(this ObservableCollection<ObservableGroupCollection<string, EmployeeDetailsModel>> collection, List<EmployeeDetailsModel> items)
        {
            if (items == null)
            {
                return;
            }
            if (collection == null)
                collection = new ObservableCollection<ObservableGroupCollection<string, EmployeeDetailsModel>>();

            // Sorts by lower-cased name, then groups by the upper-cased first character; an empty
            // name goes to the "-" group.
            var groupedItems = items
                .OrderBy(p => p.Name.ToLower())
                .GroupBy(p => p.Name.Count() > 0 ? p.Name[0].ToString().ToUpper() : "-")
                .Select(p => new ObservableGroupCollection<string, EmployeeDetailsModel>(p))
                .ToList();
            // The merge runs later on the main thread, so the collection is not yet updated when
            // this method returns.
            Device.BeginInvokeOnMainThread(() => { 
                foreach (var item in groupedItems)
                {
                    var groupKey = item.Key;
                    var cachedGroup = collection.Where(e => e.Key == groupKey).FirstOrDefault();
                    // Items with a key that already exists join that group; new groups are added
                    // to the end of the collection, not placed in letter order among the existing
                    // ones.
                    if (cachedGroup != null)
                    {
                        cachedGroup.AddRange(item);
                    }
                    else
                    {
                        // the group is new, add it
                        collection.Add(item);
                    }
                }
            });
        }
    }
}
