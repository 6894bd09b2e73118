/*
 * Holds monthly and yearly sales figures against their targets for a dashboard, plus the fill and
 * text colours used to draw each period. Only the four colour properties raise change
 * notifications through the inherited OnPropertyChanged. The numeric figures and LastUpdate are
 * plain auto-properties, so a bound view picks up new numbers only when this whole model is
 * replaced or a colour is assigned.
 */
using DaltaLio.Helpers;
using System;
using Xamarin.Forms;

namespace DaltaLio.Models.Dashboard
{
    public partial class SalesDashboardModel : HasNotifyPropertyChanged
    {
        /// <summary>
        /// These are public fields, not properties, so Xamarin.Forms bindings cannot target them
        /// and changing them raises no event.
        /// </summary>
        public string MonthlyTitle = "MONTHLY";
        public string YearlyTitle = "YEARLY";

        public decimal MonthlyTarget { get; set; }

        public decimal MonthlySalesProgress { get; set; }

        public decimal MonthlySalesProgressPercent { get; set; }

        public decimal MonthlySales { get; set; }

        /// <summary>
        /// These are the backing fields for the notifying colour properties. Each setter below
        /// raises its event on every assignment, even when the new colour equals the old one.
        /// </summary>
        private Color _monthlyColor;
        private Color _monthlyTextColor;
        private Color _yearlyColor;
        private Color _yearlyTextColor;

        public Xamarin.Forms.Color MonthlyColor
        {
            get { return _monthlyColor; }
            set
            {
                _monthlyColor = value;
                OnPropertyChanged("MonthlyColor");
            }
        }

        public Xamarin.Forms.Color MonthlyTextColor
        {
            get { return _monthlyTextColor; }
            set
            {
                _monthlyTextColor = value;
                OnPropertyChanged("MonthlyTextColor");
            }
        }

        public decimal YearlyTarget { get; set; }

        public decimal YearlySalesProgress { get; set; }

        public decimal YearlySalesProgressPercent { get; set; }

        public decimal YearlySales { get; set; }

        public Xamarin.Forms.Color YearlyColor
        {
            get { return _yearlyColor; }
            set
            {
                _yearlyColor = value;
                OnPropertyChanged("YearlyColor");
            }
        }

        public Xamarin.Forms.Color YearlyTextColor
        {
            get { return _yearlyTextColor; }
            set
            {
                _yearlyTextColor = value;
                OnPropertyChanged("YearlyTextColor");
            }
        }

        public DateTime LastUpdate { get; set; }
    }
}
