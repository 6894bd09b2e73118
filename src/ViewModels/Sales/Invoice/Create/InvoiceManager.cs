/*
 * Holds invoice lines and extra tax entries and derives the subtotal, tax and total from them. The
 * discount percent and amount setters keep each other in step. Recompute has to be called after
 * OrderedItems or SalesTax change. Reset clears the lines and recomputes.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Sales.Invoice;
using System;
using System.Collections.ObjectModel;

namespace DaltaLio.ViewModels.Sales.Invoice.Create
{
    public class InvoiceManager : HasNotifyPropertyChanged
    {
        public ObservableCollection<InvoiceItemModel> OrderedItems { get; set; }

        /// <summary>
        /// These flags mark which discount setter is running, so each setter writes the other only
        /// once instead of the two calling each other endlessly.
        /// </summary>
        private bool _isEditingDiscountAmount;
        private bool _isEditingDiscountPercent;
        private ObservableCollection<decimal> _salesTax;
        private decimal _salesSubtotal;
        private decimal _salesDiscountPercent;
        private decimal _salesDiscountAmount;
        private decimal _totalTax;
        private decimal _salesTotalAmount;

        public ObservableCollection<decimal> SalesTax
        {
            get => _salesTax;
            set
            {
                _salesTax = value;
                OnPropertyChanged("SalesTax");
            }
        }

        public decimal SalesSubtotal
        {
            get => _salesSubtotal;
            set
            {
                _salesSubtotal = value;
                OnPropertyChanged("SalesSubtotal");
            }
        }

        /// <summary>
        /// Stores the rounded value and recomputes, then derives the amount from the unrounded
        /// value unless the amount setter started the change. With a subtotal of 200 and an input
        /// of 12.346, the percent is stored as 12.35 and the amount as 24.69 (200 × 12.346 / 100 =
        /// 24.692).
        /// </summary>
        public decimal SalesDiscountPercent
        {
            get => _salesDiscountPercent;
            set
            {
                _isEditingDiscountPercent = true;
                _salesDiscountPercent = Math.Round(value, 2);
                OnPropertyChanged("SalesDiscountPercent");

                Recompute();
                if (!_isEditingDiscountAmount)
                {
                    SalesDiscountAmount = SalesSubtotal * value / 100;
                }

                _isEditingDiscountPercent = false;
            }
        }

        /// <summary>
        /// Derives the percent only when the subtotal is positive, so a zero subtotal leaves the
        /// percent unchanged and avoids dividing by zero. For example, 30 on a subtotal of 200
        /// gives 15 percent. The percent setter then sees this flag and does not write the amount
        /// back.
        /// </summary>
        public decimal SalesDiscountAmount
        {
            get => _salesDiscountAmount;
            set
            {
                _isEditingDiscountAmount = true;
                _salesDiscountAmount = Math.Round(value, 2);
                OnPropertyChanged("SalesDiscountAmount");

                Recompute();
                if (!_isEditingDiscountPercent && SalesSubtotal > 0)
                {
                    SalesDiscountPercent = (value / SalesSubtotal) * 100;
                }

                _isEditingDiscountAmount = false;
            }
        }

        public decimal TotalTax
        {
            get => _totalTax;
            set
            {
                _totalTax = value;
                OnPropertyChanged("TotalTax");
            }
        }

        public decimal SalesTotalAmount
        {
            get => _salesTotalAmount;
            set
            {
                _salesTotalAmount = value;
                OnPropertyChanged("SalesTotalAmount");
            }
        }

        /// <summary>
        /// The collections are created before SalesDiscountAmount is set because that setter calls
        /// Recompute, which iterates both collections.
        /// </summary>
        public InvoiceManager()
        {

            OrderedItems = new ObservableCollection<InvoiceItemModel>();
            SalesTax = new ObservableCollection<decimal>();
            SalesDiscountAmount = 0;
            SalesSubtotal = 0;
        }

        public void Reset()
        {
            OrderedItems.Clear();
            Recompute();
        }

        /// <summary>
        /// The subtotal is the sum of price × quantity minus each line's discount. Tax is the
        /// lines' tax plus every SalesTax entry. The total is the subtotal less the header
        /// discount, floored at 0, plus tax. For lines of 100 and 50 with taxes 7 and 3.5 and a
        /// discount of 20, the result is a subtotal of 150, tax of 10.5 and a total of 140.5; a
        /// discount of 200 gives a total of 10.5.
        /// </summary>
        public void Recompute()
        {
            decimal salesTotalWithTax = 0;
            decimal salesTotal = 0;

            foreach (var item in OrderedItems)
            {
                salesTotal += ((item.Price * item.Qty) - item.DiscountAmount);
                salesTotalWithTax += item.ItemTaxAmount;
            }


            foreach (var tax in SalesTax)
            {
                salesTotalWithTax += tax;
            }

            var totalSalesAmount = salesTotal - SalesDiscountAmount;
            TotalTax = salesTotalWithTax;
            SalesSubtotal = salesTotal;
            SalesTotalAmount = (totalSalesAmount < 0 ? 0 : totalSalesAmount) + salesTotalWithTax;
        }
    }
}
