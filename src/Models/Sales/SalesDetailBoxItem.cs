/*
 * Builds the labelled boxes on a sales detail screen. Each static factory fills an image file
 * name, a title and a formatted value, and the BoxValue getter shows any null or empty value as
 * "--" when read. DocStatus also picks a text colour from the status; the other factories keep the
 * default black.
 */
using System;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Amount;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Sales.SalesOrder;
using Xamarin.Forms;

namespace DaltaLio.Models.Sales
{
    public class SalesDetailBoxItem
    {
        #region Var

        private string _boxValue;

        #endregion

        #region Prop

        public ImageSource BoxImage { get; set; }
        public string BoxTitle { get; set; }

        public string BoxValue
        {
            get
            {
                // Null and empty both display as "--", so a factory may store "" for a missing
                // value.
                return (_boxValue == null || _boxValue == "") ? "--" : _boxValue;
            }
            set
            {
                _boxValue = value;
            }
        }

        public Color TextColor { get; set; } = Color.Black;

        #endregion

        #region Func

        public static SalesDetailBoxItem DocStatus(string docStatus)
        {

            // A null status skips both the description and the colour lookup. BoxImage takes a
            // string, which Xamarin.Forms converts implicitly to an image source.
            return new SalesDetailBoxItem()
            {
                BoxImage = "info_doc_status.png",
                BoxTitle = "Doc. Status",
                BoxValue = docStatus != null ? DocStatusEnum.GetDocStatusDescription(docStatus).ToUpper() : "--",
                TextColor = docStatus != null ? DocStatusEnum.GetDocumentStatusColor(docStatus) : Color.Black
            };
        }

        public static SalesDetailBoxItem DocDate(DateTime? docDate)
        {
            // A missing date stores "", which the getter shows as "--". Otherwise the format gives
            // the abbreviated month, a two-digit day and a four-digit year.
            return new SalesDetailBoxItem()
            {
                BoxImage = "info_term.png",
                BoxTitle = "Doc. Date",
                BoxValue = !docDate.HasValue ? "" : docDate.Value.ToString("MMM dd, yyyy")
            };
        }

        public static SalesDetailBoxItem TotalAmount(decimal? totalAmount, string currency = "MYR", string amountTitle = "Total Amount")
        {
            // Only a null currency falls back to DEFAULT_CURRENCY. A null amount is formatted as 0
            // rather than shown as "--".
            string currencyValue = currency == null ? StringConstants.DEFAULT_CURRENCY : currency;

            return new SalesDetailBoxItem()
            {
                BoxImage = "info_amount.png",
                BoxTitle = amountTitle,
                BoxValue = !totalAmount.HasValue ? AmountHelpers.FormatAmountWithCurrency(0, true, currencyValue) : AmountHelpers.FormatAmountWithCurrency(totalAmount.Value, true, currencyValue)
            };
        }

        #endregion
    }
}
