/*
 * Maps each more-options key to an icon file name and a display title, and builds menu models from
 * a list of keys. MoreOptionsBuilder calls both static lookups for every key. A new key therefore
 * needs a case in both switches, or it gets an empty string from the lookup that lacks it.
 */
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace DaltaLio.Helpers
{
    public class NavigationMenuHelper
    {
        /// <summary>
        /// Several keys share one icon. All ten copy-from and copy-to keys use the copy icon, the
        /// three cancel keys use the cancel icon, the two close keys use the close icon and both
        /// send keys use the send icon.
        /// </summary>
        public static String GetImageForOption(NavigationMenuEnum.MoreOptionsKeyEnum optionKey)
        {
            switch (optionKey)
            {
                case NavigationMenuEnum.MoreOptionsKeyEnum.DOWNLOAD_STATEMENT:
                    // These are image file names, so renaming an image file means changing the
                    // matching string here.
                    return "ic_dwonload_2.png";
                case NavigationMenuEnum.MoreOptionsKeyEnum.DUPLICATE:
                    return "ic_duplicate.png";
                case NavigationMenuEnum.MoreOptionsKeyEnum.DELETE:
                    return "ic_delete.png";
                case NavigationMenuEnum.MoreOptionsKeyEnum.EDIT:
                    return "ic_edit_1.png";
                case NavigationMenuEnum.MoreOptionsKeyEnum.CHECK_DOC_STATUS:
                    // The document-status option reuses the change-shift icon instead of having
                    // its own.
                    return "ic_change_shift.png";
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_FROM_QUOTATION:
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_FROM_DELIVERY_ORDER:
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_FROM_SALES_ORDER:
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_FROM_SALES_INVOICE:
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_FROM_PROFORMA_INVOICE:
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_DELIVERY_ORDER:
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_CREDIT_NOTE:
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_SALES_ORDER:
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_SALES_INVOICE:
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_PROFORMA_INVOICE:
                    return "ic_copy_doc.png";
                case NavigationMenuEnum.MoreOptionsKeyEnum.CANCEL_DELIVERY_ORDER:
                case NavigationMenuEnum.MoreOptionsKeyEnum.CANCEL_SALES_INVOICE:
                case NavigationMenuEnum.MoreOptionsKeyEnum.CANCEL_CREDIT_NOTE:
                    return "ic_cancel_doc.png";
                case NavigationMenuEnum.MoreOptionsKeyEnum.CLOSE_QUOTATION:
                case NavigationMenuEnum.MoreOptionsKeyEnum.CLOSE_SALES_ORDER:
                    return "ic_close_doc.png";
                case NavigationMenuEnum.MoreOptionsKeyEnum.SEND_E_QUOTATION:
                case NavigationMenuEnum.MoreOptionsKeyEnum.SEND_E_INVOICE:
                    return "ic_send_0.png";
                // Keys without a case yield an empty name instead of throwing.
                default:
                    return "";

            }
        }
        /// <summary>
        /// Unlike the icon lookup, each listed key has its own title, and several use short forms
        /// such as Cancel DO and Close SO.
        /// </summary>
        public static String GetTitleForOption(NavigationMenuEnum.MoreOptionsKeyEnum optionKey)
        {
            switch (optionKey)
            {
                case NavigationMenuEnum.MoreOptionsKeyEnum.DOWNLOAD_STATEMENT:
                    return "Download Statement";
                case NavigationMenuEnum.MoreOptionsKeyEnum.DUPLICATE:
                    return "Duplicate";
                case NavigationMenuEnum.MoreOptionsKeyEnum.DELETE:
                    return "Delete";
                case NavigationMenuEnum.MoreOptionsKeyEnum.EDIT:
                    return "Edit";
                case NavigationMenuEnum.MoreOptionsKeyEnum.CHECK_DOC_STATUS:
                    return "Check Doc Status";
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_FROM_QUOTATION:
                    return "Copy from Quotation";
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_FROM_DELIVERY_ORDER:
                    return "Copy from Delivery Order";
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_FROM_SALES_ORDER:
                    return "Copy from Sales Order";
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_FROM_SALES_INVOICE:
                    // This title reads Copy from Invoice, while the matching copy-to key says
                    // Sales Invoice.
                    return "Copy from Invoice";
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_FROM_PROFORMA_INVOICE:
                    return "Copy from Proforma Invoice";
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_DELIVERY_ORDER:
                    return "Copy to Delivery Order";
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_CREDIT_NOTE:
                    return "Copy to Credit Note";
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_SALES_ORDER:
                    return "Copy to Sales Order";
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_SALES_INVOICE:
                    return "Copy to Sales Invoice";
                case NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_PROFORMA_INVOICE:
                    return "Copy to Proforma Invoice";
                case NavigationMenuEnum.MoreOptionsKeyEnum.CANCEL_DELIVERY_ORDER:
                    return "Cancel DO";
                case NavigationMenuEnum.MoreOptionsKeyEnum.CANCEL_SALES_INVOICE:
                    return "Cancel Invoice";
                case NavigationMenuEnum.MoreOptionsKeyEnum.CANCEL_CREDIT_NOTE:
                    return "Cancel CN";
                case NavigationMenuEnum.MoreOptionsKeyEnum.CLOSE_QUOTATION:
                    return "Close Quotation";
                case NavigationMenuEnum.MoreOptionsKeyEnum.CLOSE_SALES_ORDER:
                    return "Close SO";
                case NavigationMenuEnum.MoreOptionsKeyEnum.SEND_E_QUOTATION:
                    return "Send E-Quotation";
                case NavigationMenuEnum.MoreOptionsKeyEnum.SEND_E_INVOICE:
                    return "Send E-Invoice";
                // Keys without a case yield an empty title.
                default:
                    return "";
            }
        }
        /// <summary>
        /// Builds one model per key in the order given. Duplicate keys give duplicate entries, an
        /// empty collection gives an empty result, and a null collection throws in the foreach.
        /// </summary>
        public static ObservableCollection<NavigationMenuModel> MoreOptionsBuilder(ObservableCollection<NavigationMenuEnum.MoreOptionsKeyEnum> optionKey)
        {
            // A fresh collection is returned on each call, so bindings to an earlier result do not
            // see new options.
            var MoreOptions = new ObservableCollection<NavigationMenuModel>();
            foreach (var option in optionKey)
            {
                var menu = new NavigationMenuModel()
                {
                    MenuKey = option,
                    MenuImage = GetImageForOption(option),
                    MenuTitle = GetTitleForOption(option)
                };

                MoreOptions.Add(menu);
            }

            return MoreOptions;
        }
        /// <summary>
        /// The constructor has no effect, since every other member is static.
        /// </summary>
        public NavigationMenuHelper()
        {
        }
    }
}
