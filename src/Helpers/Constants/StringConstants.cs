using System;

namespace DaltaLio.Helpers.Constants
{
    public class StringConstants
    {
        /// <summary>
        /// Being const, these two values are copied into calling code at compile time. The static
        /// fields below are read at run time, and those not marked readonly can be reassigned.
        /// </summary>
        public const string BASE_ERROR_MESSAGE = "Unable to process request. Please try again. Error Code:";
        public const string FAILED_REQUEST_MESSAGE = "Something went wrong. Please try again.";

        //Custom
        public static readonly string DEFAULT_CURRENCY = "";
        
        //Sales
        public static readonly string SALES_DEFAULT_UOM = "Unit";

        //Footer
        public static String COPYRIGHT = Constants.APP_CUSTOMER == Enums.CustomerEnum.CustomerEnumType.SELSAVIK ? "© " + DateTime.Now.Year + " " + Constants.APP_NAME + ". Powered by Sample Studio" : "© " + DateTime.Now.Year + " " + Constants.APP_NAME;
        public static String APP_DESCRIPTION = Constants.APP_CUSTOMER == Enums.CustomerEnum.CustomerEnumType.SELSAVIK ? "Mobile Intranet Solution" : "Human Capital Management(HCM) System";

        public static string LEAVE_PAGE_POPUP_TITLE = "Leaving Page";
        public static string LEAVE_PAGE_NOT_SAVED_CONFIRMATION = "Are you sure you want to leave the page without saving?";

        public static String DELETE_DRAFT_POPUP_TITLE = "Delete Draft";
        public static string DELETE_APPLICATION_POPUP_TITLE = "Delete Application";
        public static String DELETE_APPLICATION_CONFIRMATION = "Are you sure you want to delete this application?";

        public static string DELETE_ATTACHMENT_POPUP_TITLE = "Delete Attachment";
        public static string DELETE_ATTACHMENT_CONFIRMATION = "Are you sure you want to delete this attachment?";

        // Attendance
        public static string PLACEHOLDER_EMAIL = "sample@company.example";
    }
}
