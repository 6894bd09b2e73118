/*
 * Maps document status codes between raw strings, DocumentStatusEnum values, display text, a code
 * string and a display colour. Incoming strings go through GetDocStatusFromEnum first, and the
 * string overloads of the description and colour lookups chain that parse into their enum
 * overloads. Anything unrecognised becomes NULL, which maps to an empty description, an empty code
 * and a transparent colour.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Xamarin.Forms;

namespace DaltaLio.Helpers.Enums
{
    public class DocStatusEnum
    {
        public enum DocumentStatusEnum
        {
            /// <summary>
            /// NULL (-1) is the fallback for unknown input and has no code, so it turns into empty
            /// text everywhere.
            /// </summary>
            [Description("")]
            NULL = -1,
            [Description("OPEN")]
            OPEN = 0,
            [Description("CLOSED")]
            CLOSED = 1,
            [Description("PENDING")]
            PENDING = 2,
            [Description("CANCELLED")]
            CANCELLED = 3
        }

        public static DocumentStatusEnum GetDocStatusFromEnum(string str)
        {
            // Uppercasing makes matching case-insensitive, so "open" parses to OPEN; null and
            // empty input skip this step and fall to the default NULL case.
            if (str != null && !String.IsNullOrEmpty(str))
            {
                str = str.ToUpper();
            }

            switch (str)
            {
                case "OPEN":
                    return DocumentStatusEnum.OPEN;
                case "CLOSED":
                    return DocumentStatusEnum.CLOSED;
                case "PENDING":
                    return DocumentStatusEnum.PENDING;
                case "CANCELLED":
                    return DocumentStatusEnum.CANCELLED;
                default:
                    return DocumentStatusEnum.NULL;
            }
        }

        public static String GetDocStatusDescription(DocumentStatusEnum documentStatus)
        {
            switch (documentStatus)
            {
                case DocumentStatusEnum.OPEN: return "Open";
                case DocumentStatusEnum.CLOSED: return "Closed";
                // PENDING is shown as "Pending Cancel", not plain "Pending".
                case DocumentStatusEnum.PENDING: return "Pending Cancel";
                case DocumentStatusEnum.CANCELLED: return "Cancelled";
                default: return "";
            }
        }

        public static string GetDocStatusDescription(string str)
        {
            return GetDocStatusDescription(GetDocStatusFromEnum(str));
        }

        public static Color GetDocumentStatusColor(DocumentStatusEnum documentStatusEnum)
        {
            switch (documentStatusEnum)
            {
                case DocumentStatusEnum.OPEN: 
                    return Color.FromHex("48bcc4");
                case DocumentStatusEnum.CLOSED: 
                    return Color.FromHex("f86454");
                case DocumentStatusEnum.PENDING:
                    return Color.FromHex("f0bc14");
                case DocumentStatusEnum.CANCELLED: 
                    return Color.FromHex("708494");
                default: return Color.Transparent;
            }
        }

        public static Color GetDocumentStatusColor(string str)
        {
            // Null or empty input returns White before any parsing, whereas a non-empty unknown
            // string parses to NULL and returns Transparent.
            if (str == "" || str == null)
            {
                return Color.White;
            }

            return GetDocumentStatusColor(GetDocStatusFromEnum(str));
        }

        public static string GetDocStatusCode(DocumentStatusEnum docStatusEnum)
        {
            switch (docStatusEnum)
            {
                case DocumentStatusEnum.OPEN: return "OPEN";
                case DocumentStatusEnum.CLOSED: return "CLOSED";
                case DocumentStatusEnum.PENDING: return "PENDING";
                case DocumentStatusEnum.CANCELLED: return "CANCELLED";
                default: return "";
            }
        }

        /// <summary>
        /// Enum.GetValues orders constants by unsigned value, so NULL (-1) sorts last and the list
        /// reads OPEN, CLOSED, PENDING, CANCELLED and then an empty string.
        /// </summary>
        public static List<string> GetAllStatuses()
        {
            List<String> statusList = new List<string>();

            foreach (DocumentStatusEnum status in (DocumentStatusEnum[])Enum.GetValues(typeof(DocumentStatusEnum)))
            {
                statusList.Add(GetDocStatusCode(status));
            }
            return statusList;
        }
    }
}
