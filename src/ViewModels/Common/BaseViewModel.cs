/*
 * Base for view models. Each property stores its value in a backing field through SetProperty,
 * which raises PropertyChanged only when the value actually changes. Subclasses share the paging
 * counters and the busy, refreshing, fetching and empty flags that pages bind to.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using DaltaLio.Models.Common;
using DaltaLio.Services;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Common
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Looked up through DependencyService on every read, so it returns whatever
        /// IDataStore&lt;Item&gt; is registered at that moment.
        /// </summary>
        public IDataStore<Item> DataStore => DependencyService.Get<IDataStore<Item>>();

        protected int page = 1;
        protected int totalPageCount;

        bool isBusy = false;
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        bool isRefreshing;
        public bool IsRefreshing
        {
            get { return isRefreshing; }
            set { SetProperty(ref isRefreshing, value); }
        }

        bool isFetching;
        public bool IsFetching
        {
            get { return isFetching; }
            set { SetProperty(ref isFetching, value); }
        }

        bool isEmpty;
        public bool IsEmpty
        {
            get { return isEmpty; }
            set { SetProperty(ref isEmpty, value); }
        }

        bool enableRefreshing = true;
        public bool EnableRefreshing
        {
            get { return enableRefreshing; }
            set { SetProperty(ref enableRefreshing, value); }
        }

        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName] string propertyName = "",
            Action onChanged = null)
        {
            // An equal value returns false with no callback and no event, so setting IsBusy to
            // true twice notifies listeners only once.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            // onChanged runs after the field holds the new value but before listeners are
            // notified.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The handler is copied to a local so that one removed between the null check and the
            // call cannot leave it null.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
