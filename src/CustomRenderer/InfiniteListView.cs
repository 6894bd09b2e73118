/*
 * Extends ListView so that it runs a bound LoadMoreCommand when the last row appears, which gives
 * paged "load more" scrolling. The ItemAppearing handler counts rows in the bound ItemsSource and
 * compares the appearing item's index with the final row. It has special cases for two grouped
 * collection shapes, counting one extra row per group. The bindable property pair IsPullRefreshing
 * and EnableRefreshing is kept in step, so raising IsPullRefreshing turns refreshing back on; on
 * iOS, scrolling to the very top does the same.
 */
using System;
using System.Windows.Input;
using MvvmHelpers;
using Xamarin.Forms;
using DaltaLio.Models.Common;
using System.Collections.ObjectModel;
using System.Linq;

namespace DaltaLio.CustomRenderer
{
    public class InfiniteListView : ListView
    {
        /// <summary>
        /// Bindable command run when the final row appears; with no command, or when
        /// CanExecute(null) is false, nothing happens.
        /// </summary>
        public static readonly BindableProperty LoadMoreCommandProperty =
    BindableProperty.Create("LoadMoreCommand", typeof(ICommand), typeof(InfiniteListView), null, BindingMode.OneWay);

        public ICommand LoadMoreCommand
        {
            get { return (ICommand)GetValue(LoadMoreCommandProperty); }
            set { SetValue(LoadMoreCommandProperty, value); }
        }

        public static readonly BindableProperty IsPullRefreshingProperty =
                    BindableProperty.Create("IsPullRefreshing", typeof(bool), typeof(InfiniteListView), true, BindingMode.OneWay);

        public bool IsPullRefreshing
        {
            get { return (bool)GetValue(IsPullRefreshingProperty); }
            set { SetValue(IsPullRefreshingProperty, value); }
        }

        public static readonly BindableProperty EnableRefreshingProperty =
                    BindableProperty.Create("EnableRefreshing", typeof(bool), typeof(InfiniteListView), true, BindingMode.OneWay);

        public bool EnableRefreshing
        {
            get { return (bool)GetValue(EnableRefreshingProperty); }
            set { SetValue(EnableRefreshingProperty, value); }
        }

        /// <summary>
        /// Uses RecycleElement on Android and RetainElement on every other platform.
        /// </summary>
        public InfiniteListView() :
        this(Device.RuntimePlatform == Device.Android ? ListViewCachingStrategy.RecycleElement : ListViewCachingStrategy.RetainElement)
        {
        }
        public InfiniteListView(ListViewCachingStrategy strategy) : base(strategy)
        {
            ItemAppearing += InfiniteListView_ItemAppearing;

            //Specific iOS behavior to enable Refreshing when scrolled to top of the list view
            if (Device.RuntimePlatform == Device.iOS)
                Scrolled += InfiniteListView_Scrolled;
        }

        #region Private Methods

        /// <summary>
        /// Whenever IsPullRefreshing changes to true, EnableRefreshing is also forced to true
        /// before the base change notification runs.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            if (propertyName == InfiniteListView.IsPullRefreshingProperty.PropertyName && IsPullRefreshing)
                EnableRefreshing = true;

            base.OnPropertyChanged(propertyName);
        }

        private void InfiniteListView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // Only an exact top offset of 0 counts, and the property is set only when it is
            // currently false.
            if (e.ScrollY == 0 && !EnableRefreshing)
                EnableRefreshing = true;
        }

        private void InfiniteListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            int listCount = 0;
            // Grouped source: the count is each group's items plus one per group. For example, two
            // groups of three items give 3+3+2 = 8, so the command fires when ItemIndex is 7.
            if (ItemsSource is ObservableRangeCollection<Grouping<string, Models.Common.EmployeeDetailsModel>>)
            {
                var data = ItemsSource as ObservableRangeCollection<Grouping<string, EmployeeDetailsModel>>;
                listCount = data.Sum(x => x.Items.Count()) + data.Count;
            }
            else if (ItemsSource is ObservableCollection<ObservableGroupCollection<string, Models.Common.EmployeeDetailsModel>>)
            {
                var data = ItemsSource as ObservableCollection<ObservableGroupCollection<string, EmployeeDetailsModel>>;
                listCount = data.Sum(x => x.Count()) + data.Count;
            }
            else
                listCount = (ItemsSource as System.Collections.IList)?.Count ?? ItemsSource.Cast<object>().Count();

            // An ItemIndex of -1 is ignored, and so is an empty source, so an empty list never
            // triggers loading.
            if (listCount > 0 && e.ItemIndex != -1 && (e.ItemIndex == listCount - 1) && (LoadMoreCommand != null) && (LoadMoreCommand.CanExecute(null)))
                LoadMoreCommand.Execute(null);
        }

        #endregion
    }
}
