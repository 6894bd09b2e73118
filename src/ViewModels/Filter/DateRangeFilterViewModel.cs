/*
 * Keeps a from/to date pair that can never be inverted: setting either end past the other drags
 * the other to the same value, and each change is broadcast over MessagingCenter.
 */
using System;
using DaltaLio.Helpers;
using DaltaLio.Models.Filter;
using DaltaLio.ViewModels.Common;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Filter
{
    public class DateRangeFilterViewModel : BaseViewModel
    {
        /// <summary>
        /// Only silences the FromDateFilterChanged message; ToDate changes are always sent.
        /// </summary>
        public bool SendNotif = true;

        private DateTime _fromDateFilter;
        private DateTime _toDateFilter;

        /// <summary>
        /// FromDate is set while ToDate is still DateTime.MinValue, so ToDate is first dragged to
        /// the start default and then replaced by the end default.
        /// </summary>
        public DateRangeFilterViewModel()
        {
            FromDate = DateTimeHelper.DefaultStartDateFilter();
            ToDate = DateTimeHelper.DefaultEndDateFilter();
        }

        public DateTime FromDate
        {
            get => _fromDateFilter;
            set
            {
                _fromDateFilter = value;
                OnPropertyChanged();
                if (ToDate < FromDate) ToDate = value;

                if (SendNotif) MessagingCenter.Send(this, "FromDateFilterChanged", FromDate);
            }
        }

        public DateTime ToDate
        {
            get => _toDateFilter;
            set
            {
                _toDateFilter = value;
                OnPropertyChanged();

                if (ToDate < FromDate) FromDate = value;

                MessagingCenter.Send(this, "ToDateFilterChanged", ToDate);
            }
        }
    }
}
