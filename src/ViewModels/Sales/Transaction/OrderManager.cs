/*
 * Keeps a sales order's money figures consistent: a subtotal from the items, a discount stored as
 * both amount and percent, tax, the total, a prepayment stored as both amount and percent, and the
 * amount still to pay. Each pair of properties updates its partner when set, and the _isEditing
 * flags stop the partner from setting the first one back. Recompute rebuilds everything from the
 * items. RecomputeTotal rebuilds everything below the subtotal.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.SalesOrder;
using System;
using System.Collections.ObjectModel;

namespace DaltaLio.ViewModels.Sales.Transaction
{
    public class OrderManager<I> : HasNotifyPropertyChanged where I : SalesOrderItemModel
    {
        /// <summary>
        /// These flags are set only for the duration of a setter. They mark which half of a pair is
        /// being edited, so the other half doesn't write it back.
        /// </summary>
        private bool _isEditingDiscountAmount = false;
        private bool _isEditingDiscountPercent = false;
        private bool _isEditingPrePaymentPercent = false;
        private bool _isEditingPrePaymentAmount = false;

        public ObservableCollection<I> SalesItems { get; set; }
        private decimal _salesSubtotal;
        public decimal SalesSubtotal
        {
            get
            {
                return _salesSubtotal;
            }

            set
            {
                _salesSubtotal = value;
                OnPropertyChanged("SalesSubtotal");
            }
        }
        private decimal _salesDiscountPercent;
        public decimal SalesDiscountPercent
        {
            get
            {
                return _salesDiscountPercent;
            }

            // The stored percent is rounded to 2 places, but the unrounded value is used to derive
            // the amount. For example, a subtotal of 200 and a percent of 12.5 give an amount of
            // 25.
            set
            {
                _isEditingDiscountPercent = true;

                _salesDiscountPercent = Math.Round(value, 2);
                OnPropertyChanged("SalesDiscountPercent");
                // This runs before the amount is updated, and the amount setter calls
                // RecomputeTotal again, so the final total uses the new amount.
                RecomputeTotal();

                // The percent drives the amount only while IsFromNewCreateData is true.
                if (!_isEditingDiscountAmount && IsFromNewCreateData)
                {
                    SalesDiscountAmount = SalesSubtotal * value / 100;
                    PrePaymentAmount = SalesTotalAmount * PrePaymentPercent / 100;
                }

                _isEditingDiscountPercent = false;
            }
        }
        private decimal _salesDiscountAmount;
        public decimal SalesDiscountAmount
        {
            get
            {
                return _salesDiscountAmount;
            }

            set
            {
                _isEditingDiscountAmount = true;
                _salesDiscountAmount = Math.Round(value, 2);
                OnPropertyChanged("SalesDiscountAmount");
                RecomputeTotal();

                // The percent is derived only when the subtotal is positive, which avoids dividing
                // by zero. For example, an amount of 30 on a subtotal of 200 gives 15%.
                if (!_isEditingDiscountPercent && SalesSubtotal > 0 && IsFromNewCreateData)
                {
                    SalesDiscountPercent = value / SalesSubtotal * 100;
                    PrePaymentAmount = SalesTotalAmount * PrePaymentPercent / 100;
                }
                _isEditingDiscountAmount = false;
            }
        }

        private ObservableCollection<decimal> _salesTax;
        public ObservableCollection<decimal> SalesTax
        {
            get
            {
                return _salesTax;
            }

            set
            {
                _salesTax = value;
                OnPropertyChanged("SalesTax");
            }
        }
        private decimal _totalTax;
        public decimal TotalTax
        {
            get
            {
                return _totalTax;
            }

            set
            {
                _totalTax = value;
                OnPropertyChanged("TotalTax");
            }
        }
        private decimal _salesTotalAmount;
        public decimal SalesTotalAmount
        {
            get
            {
                return _salesTotalAmount;
            }

            set
            {
                _salesTotalAmount = value;
                OnPropertyChanged("SalesTotalAmount");
            }
        }

        private decimal _prePaymentPercent;
        public decimal PrePaymentPercent
        {
            get
            {
                return _prePaymentPercent;
            }

            set
            {
                _isEditingPrePaymentPercent = true;

                _prePaymentPercent = Math.Round(value, 2);
                OnPropertyChanged("PrePaymentPercent");

                // For example, a total of 500 at 20% gives a prepayment of 100, and that setter
                // then sets TotalAmountToPay to 400.
                if (!_isEditingPrePaymentAmount)
                {
                    PrePaymentAmount = SalesTotalAmount * value / 100;
                }

                _isEditingPrePaymentPercent = false;
            }
        }
        private decimal _prePaymentAmount;
        public decimal PrePaymentAmount
        {
            get
            {
                return _prePaymentAmount;
            }

            set
            {
                _isEditingPrePaymentAmount = true;

                _prePaymentAmount = Math.Round(value, 2);
                OnPropertyChanged("PrePaymentAmount");

                // The percent is back-derived only when the total is positive. Either way, the
                // amount to pay is clamped at zero when the prepayment exceeds the total.
                if (!_isEditingPrePaymentPercent && SalesTotalAmount > 0)
                {
                    PrePaymentPercent = (value / SalesTotalAmount) * 100;
                }

                var amountToPay = SalesTotalAmount - _prePaymentAmount;
                TotalAmountToPay = amountToPay < 0 ? 0 : amountToPay;

                _isEditingPrePaymentAmount = false;
            }
        }

        private decimal _totalAmountToPay;
        public decimal TotalAmountToPay
        {
            get
            {
                return _totalAmountToPay;
            }

            set
            {
                _totalAmountToPay = value;
                OnPropertyChanged("TotalAmountToPay");
            }
        }

        /// <summary>
        /// When set to false, the discount amount and discount percent no longer update each other.
        /// The prepayment pair still does.
        /// </summary>
        public bool IsFromNewCreateData = true;

        public OrderManager()
        {
            SalesItems = new ObservableCollection<I>();
            SalesTax = new ObservableCollection<decimal>();
            // Setting the discount to 0 also runs RecomputeTotal. Because the subtotal is 0 at
            // that point, the percent is left unchanged.
            SalesDiscountAmount = 0;
            SalesSubtotal = 0;
            PrePaymentAmount = 0;
            TotalAmountToPay = 0;
        }

        public void Reset()
        {
            SalesItems.Clear();
            Recompute();
        }

        /// <summary>
        /// The discount percent is kept, and the amount is re-derived from the new subtotal. For
        /// example, items of 100 and 50 at 10% give a subtotal of 150 and a discount of 15. The tax
        /// total adds each item's tax to every extra amount in SalesTax.
        /// </summary>
        public void Recompute()
        {
            decimal _totalPrice = new decimal(), _taxTotal = new decimal();
            foreach (var salesItem in SalesItems)
            {
                _totalPrice += salesItem.ItemTotalPrice;
                _taxTotal += salesItem.ItemTaxAmount;
            }
            foreach (var salesTax in SalesTax)
            {
                _taxTotal += salesTax;
            }

            TotalTax = _taxTotal;
            SalesSubtotal = _totalPrice;
            SalesDiscountAmount = SalesSubtotal * SalesDiscountPercent / 100;
            RecomputeTotal();
        }

        public void RecomputeTotal()
        {
            // The discount can reduce the pre-tax part to zero but no further, and tax is always
            // added on top. For example, 150 − 15 + 9 = 144. With a 25% prepayment that is 36 down
            // and 108 to pay.
            var computedValue = SalesSubtotal - SalesDiscountAmount;
            SalesTotalAmount = (computedValue < 0 ? 0 : computedValue) + TotalTax;

            PrePaymentAmount = SalesTotalAmount * PrePaymentPercent / 100;
            computedValue = SalesTotalAmount - PrePaymentAmount;
            TotalAmountToPay = computedValue < 0 ? 0 : computedValue;
        }
    }
}
