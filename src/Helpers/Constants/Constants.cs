using System.Collections.Generic;
using static DaltaLio.Helpers.Enums.CustomerEnum;

namespace DaltaLio.Helpers.Constants
{
    public static class Constants
    {
        /// <summary>
        /// The customer build; the program's start may set it before the first page is made.
        /// </summary>
        public static CustomerEnumType APP_CUSTOMER = CustomerEnumType.DaltaLio;

        /// <summary>
        /// The server of the SELSAVIK build; the program's start sets it. The DaltaLio build takes
        /// the address typed on the login page instead.
        /// </summary>
        public static string BASE_URL = "";

        /// <summary>
        /// When set, the repositories answer from sample data instead of the server.
        /// </summary>
        public static bool DEMO_GRADE = false;

        public static string APP_NAME => APP_CUSTOMER == CustomerEnumType.SELSAVIK ? "SelsaVik" : "DaltaLio";

        /// <summary>
        /// Company databases offered on the login page when the server lists none.
        /// </summary>
        public static readonly List<string> CUSTOMERS_DROPDOWN = new List<string> { "SelsaVik" };

        public static readonly string[] Countries =
        {
            "Australia", "Bangladesh", "Brunei", "Cambodia", "China", "Hong Kong", "India", "Indonesia",
            "Japan", "Laos", "Malaysia", "Myanmar", "New Zealand", "Philippines", "Singapore",
            "South Korea", "Sri Lanka", "Taiwan", "Thailand", "United Arab Emirates", "United Kingdom",
            "United States", "Vietnam"
        };
    }
}
