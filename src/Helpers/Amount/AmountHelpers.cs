/*
 * Formats numbers as grouped two-decimal strings, optionally prefixed by a currency code and a
 * space.
 */
using System;
using DaltaLio.Helpers.Constants;
namespace DaltaLio.Helpers.Amount
{
    public static class AmountHelpers
    {
        /// <summary>
        /// Thousands groups and exactly two decimals in the current culture, so 1234.5 becomes
        /// 1,234.50 under an English culture.
        /// </summary>
        static string formatting = "{0:#,0.00}";
        /// <summary>
        /// Only this decimal overload is an extension method. Zero returns "0" or "&lt;currency&gt;
        /// 0" without decimals; otherwise 1500m with currency "EUR" gives "EUR 1,500.00".
        /// </summary>
        public static string FormatAmountWithCurrency(this decimal value, bool withCurrency = true, string currency = "")
        {
            string curr = GetCurrency(currency) + " ";
            if (value == 0.0m)
            {
                if (!withCurrency)
                    return "0";
                return curr + "0";
            }

            if (withCurrency)
                return curr + String.Format(formatting, value);
            else
                return String.Format(formatting, value);
        }

        /// <summary>
        /// Same rules as the decimal overload; the int and float versions below repeat them, and an
        /// int such as 7 still gets two decimals, 7.00.
        /// </summary>
        public static string FormatAmountWithCurrency(double value, bool withCurrency = true, string currency = "")
        {
            string curr = GetCurrency(currency) + " ";
            if (value == 0)
            {
                if (!withCurrency)
                    return "0";
                return curr + "0";
            }
            if (withCurrency)
                return curr + String.Format(formatting, value);
            else
                return String.Format(formatting, value);
        }

        public static string FormatAmountWithCurrency(int value, bool withCurrency = true, string currency = "")
        {
            string curr = GetCurrency(currency) + " ";
            if (value == 0)
            {
                if (!withCurrency)
                    return "0";
                return curr + "0";
            }

            if (withCurrency)
                return curr + String.Format(formatting, value);
            else
                return String.Format(formatting, value);
        }

        public static string FormatAmountWithCurrency(float value, bool withCurrency = true, string currency = "")
        {
            string curr = GetCurrency(currency) + " ";
            if (value == 0)
            {
                if (!withCurrency)
                    return "0";
                return curr + "0";
            }

            if (withCurrency)
                return curr + String.Format(formatting, value);
            else
                return String.Format(formatting, value);
        }

        private static string GetCurrency(string curr)
        {
            // Null or empty falls back to the default currency constant.
            if (curr == null || curr.Equals(""))
            {
                return StringConstants.DEFAULT_CURRENCY;
            }
            else
                return curr;
        }
    }
}
