namespace DaltaLio.Helpers.Enums
{
    public class NotificationEnum
    {
        /// <summary>
        /// Notification type ids. Plain types (1 to 4, 9 to 13, 15, 19 to 21, 23, 25, 27, 29, 31)
        /// announce a new item, and APPROVAL_ types announce a pending approval.
        /// </summary>
        public enum NotificationTypeEnum
        {
            LEAVE = 1, //1: New leave notif
            CLAIM = 2, //2: New claim notif
            OVERTIME = 3, //3: New overtime notif
            CHANGE_SHIFT = 4, //4: New change shift notif
            APPROVAL_LEAVE = 5, //5: New approval with refer to leave notif
            APPROVAL_CLAIM = 6, //6: New approval with refer to claim notif 
            APPROVAL_OVERTIME = 7, //7: New approval with refer to overtime notif
            APPROVAL_SHIFT = 8, //8: New approval with refer to shift notif
            ACTIVITY = 9, //9: New activity notif
            EAFORM = 10, //10: New EA form notif
            BIRTHDAY = 11, //11: New birthday notif
            INVITATION = 12, //12: New activity invitation notif
            /// <summary>
            /// The LEIU spelling is part of the member name and is used elsewhere, so renaming it
            /// breaks callers.
            /// </summary>
            LEAVE_IN_LEIU = 13, //13: New leave in lieu notif
            APPROVAL_LEAVE_IN_LEIU = 14, //14: New approval with refer to leave in lieu notif
            ATTENDANCE_TIMESHEET = 15, //15: New timesheet notif
            APPROVAL_ATTENDANCE_TIMESHEET = 16, //16: New timesheet approval notif

            /// <summary>
            /// Sales document types start at 17. Keep the existing numbers, since each notification
            /// carries one of these ids.
            /// </summary>
            APPROVAL_SO = 17, //17: New approval with refer to SO notif
            APPROVAL_PR = 18, //18: New approval with refer to PR notif
            SO = 19, //19: New SO notif
            PR = 20, //20: New PR notif
            BP = 21, //21: New BP notif
            APPROVAL_BP = 22, //22: New approval with refer to BP notif
            QUO = 23, //23: New quotation notif
            APPROVAL_QUO = 24, //24: New approval with refer to quotation notif
            SI = 25, //25: New Invoice notif
            APPROVAL_SI = 26, //26: New approval with refer to Invoice notif
            DO = 27, //27: New Delivery Order notif
            APPROVAL_DO = 28, //28: New approval with refer to Delivery Order notif
            CN = 29, //29: New Credit Note notif
            APPROVAL_CN = 30, //30: New approval with refer to Credit Note notif
            PI = 31, //31: New Proforma Invoice notif
            APPROVAL_PI = 32, //32: New approval with refer to Proforma Invoice notif
        }
    }
}
