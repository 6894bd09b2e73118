/*
 * Numbers the actions of a document's more-options menu, such as downloading, duplicating, copying
 * to or from other sales documents, cancelling, closing and sending.
 */
namespace DaltaLio.Helpers.Enums
{
    public class NavigationMenuEnum
    {
        /// <summary>
        /// Values start at 1, so default(MoreOptionsKeyEnum), which is 0, matches no action.
        /// </summary>
        public enum MoreOptionsKeyEnum
        {
            DOWNLOAD_STATEMENT = 1,
            DUPLICATE = 2,
            DELETE = 3,
            EDIT = 4,
            CHECK_DOC_STATUS = 5,
            COPY_FROM_QUOTATION = 6,
            COPY_FROM_DELIVERY_ORDER = 7,
            COPY_FROM_SALES_ORDER = 8,
            COPY_FROM_SALES_INVOICE = 9,
            COPY_FROM_PROFORMA_INVOICE = 10,
            COPY_TO_DELIVERY_ORDER = 11,
            COPY_TO_CREDIT_NOTE = 12,
            COPY_TO_SALES_ORDER = 13,
            COPY_TO_SALES_INVOICE = 14,
            COPY_TO_PROFORMA_INVOICE = 15,
            CANCEL_DELIVERY_ORDER = 16,
            CANCEL_SALES_INVOICE = 17,
            CANCEL_CREDIT_NOTE = 18,
            CLOSE_QUOTATION = 19,
            CLOSE_SALES_ORDER = 20,
            SEND_E_QUOTATION = 21,
            SEND_E_INVOICE = 22,
        }
    }
}
