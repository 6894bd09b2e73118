/*
 * Builds the option menus shown on each module's landing page. PageNavigations names the pages a
 * menu can open and PageModules names the modules. GetPageId, GetPageTitle and GetPageImage each
 * turn a page into one piece of display data, and AddMenu gathers all three into a
 * ButtonOptionModel together with a badge. BuildOptionMenu then picks a module's pages in a fixed
 * order, and only the APPROVAL entry ever receives a badge count.
 */
using DaltaLio.Models.Common;

using System.Collections.ObjectModel;

namespace DaltaLio.Helpers.Enums
{
    public class PageNavigationsEnum
    {
        /// <summary>
        /// SUBMISSION and APPROVAL appear in the menu BuildOptionMenu builds for every PageModules
        /// value.
        /// </summary>
        public enum PageNavigations
        {
            APPROVAL = 1,
            SUBMISSION = 2,
            APPLY_LEAVE = 3,
            APPLY_LIEU = 4,
            LEAVE_SUMMARY = 5,
            APPLY_BATCH_CLAIM = 6,
            APPLY_CLAIM = 7,
            CLAIM_SUMMARY = 8,
            APPLY_CHANGE_SHIFT = 9,
            APPLY_OT = 10,
            APPLY_CHANGESHIFT_OT = 11,
            ATTENDANCE_TIMESHEET = 12,
            ATTENDANCE_HISTORY = 13,

            CREATE_QUO = 14,
            CREATE_SO = 15,
            CREATE_PR = 16,
            CREATE_DO = 17,
            CREATE_CN = 18,
            CREATE_SI = 19,
            CREATE_PI = 20
        }

        /// <summary>
        /// These values use their own numbering and differ from SalesTypeModuleEnum: SO is 4 here
        /// and 0 there.
        /// </summary>
        public enum PageModules
        {
            LEAVE = 1,
            CLAIM = 2,
            ATTENDANCE = 3,

            SO = 4,
            PR = 5,
            DO = 6,
            CN = 7,
            SI = 8,
            PI = 9,
            QUO = 10,
        }

        /// <summary>
        /// The id is the member name, so CREATE_SO gives "CREATE_SO"; a numeric value with no
        /// member gives its digits, such as "99".
        /// </summary>
        public static string GetPageId(PageNavigations pageEnum)
        {
            return pageEnum.ToString();
        }

        /// <summary>
        /// Unlisted values get an empty title. CREATE_QUO carries a line break so its title wraps
        /// onto two lines, and CLAIM_SUMMARY is titled just "Summary".
        /// </summary>
        public static string GetPageTitle(PageNavigations pageEnum)
        {
            switch (pageEnum)
            {
                case PageNavigations.APPLY_LEAVE: return "Apply Leave";
                case PageNavigations.APPLY_LIEU: return "Apply Leave-in-Lieu";
                case PageNavigations.APPLY_BATCH_CLAIM: return "Claim Batch Control";
                case PageNavigations.APPLY_CLAIM: return "Apply Claim";
                case PageNavigations.APPLY_CHANGE_SHIFT: return "Change Shift";
                case PageNavigations.APPLY_OT: return "Pre Approve OT";
                case PageNavigations.APPLY_CHANGESHIFT_OT: return "Change Shift & Pre Approve OT";

                case PageNavigations.CREATE_QUO: return "Create\nQuotation";
                case PageNavigations.CREATE_SO: return "Create SO";
                case PageNavigations.CREATE_PR: return "Create PR";
                case PageNavigations.CREATE_DO: return "Create DO";
                case PageNavigations.CREATE_CN: return "Create CN";
                case PageNavigations.CREATE_SI: return "Create Invoice";
                case PageNavigations.CREATE_PI: return "Create Proforma Invoice";

                case PageNavigations.SUBMISSION: return "My Submission";
                case PageNavigations.APPROVAL: return "My Approval";

                case PageNavigations.LEAVE_SUMMARY: return "Leave Summary";
                case PageNavigations.CLAIM_SUMMARY: return "Summary";
                case PageNavigations.ATTENDANCE_TIMESHEET: return "Project Timesheet";
                case PageNavigations.ATTENDANCE_HISTORY: return "Attendance History";

                default: return "";
            }
        }

        /// <summary>
        /// Several pages share an icon: the leave, lieu and claim apply pages share one file, both
        /// OT pages share another, and the three summary and history pages share a third. Unlisted
        /// values get an empty file name.
        /// </summary>
        public static string GetPageImage(PageNavigations pageEnum)
        {
            switch (pageEnum)
            {
                case PageNavigations.APPLY_LEAVE:
                case PageNavigations.APPLY_LIEU:
                case PageNavigations.APPLY_CLAIM: return "ic_main_apply.png";

                case PageNavigations.APPLY_BATCH_CLAIM: return "ic_main_claim_batch.png";
                case PageNavigations.APPLY_CHANGE_SHIFT: return "ic_main_change_shift.png";
                case PageNavigations.APPLY_OT: return "ic_main_preapprove_ot.png";
                case PageNavigations.APPLY_CHANGESHIFT_OT: return "ic_main_preapprove_ot.png";

                case PageNavigations.CREATE_QUO: return "ic_main_quotation.png";
                case PageNavigations.CREATE_SO: return "ic_main_sales.png";
                case PageNavigations.CREATE_PR: return "ic_main_pr.png";
                case PageNavigations.CREATE_DO: return "ic_main_create_do.png";
                case PageNavigations.CREATE_CN: return "ic_main_create_cn.png";
                case PageNavigations.CREATE_SI: return "ic_main_create_invoice.png";
                case PageNavigations.CREATE_PI: return "ic_main_proforma_inv.png";

                case PageNavigations.SUBMISSION: return "ic_main_submission.png";
                case PageNavigations.APPROVAL: return "ic_main_approval.png";

                case PageNavigations.ATTENDANCE_TIMESHEET: return "ic_main_emp_timesheet.png";

                case PageNavigations.LEAVE_SUMMARY:
                case PageNavigations.CLAIM_SUMMARY:
                case PageNavigations.ATTENDANCE_HISTORY: return "ic_main_summary.png";

                default: return "";
            }
        }

        /// <summary>
        /// ShowNotif is true only for a positive count; a zero or negative count hides the badge
        /// while NotifCount still keeps the raw number.
        /// </summary>
        public static ButtonOptionModel AddMenu(PageNavigations pageEnum, int badgeCount = 0)
        {
            return new ButtonOptionModel
            {
                OptionClassId = GetPageId(pageEnum),
                OptionTitle = GetPageTitle(pageEnum),
                OptionImage = GetPageImage(pageEnum),
                ShowNotif = badgeCount > 0,
                NotifCount = badgeCount
            };
        }

        /// <summary>
        /// Leave yields 4 entries, and claim and attendance yield 5 each, with their summary or
        /// history page last. Each sales module yields 3: its create page, then Submission and
        /// Approval from the shared block below. approvalBadge is passed only to the Approval
        /// entry.
        /// </summary>
        public static ObservableCollection<ButtonOptionModel> BuildOptionMenu(PageModules module, int approvalBadge = 0)
        {
            // Each call builds a new collection, so callers receive their own list to bind or
            // modify.
            ObservableCollection<ButtonOptionModel> menu = new ObservableCollection<ButtonOptionModel>();

            switch (module)
            {
                case PageModules.LEAVE:
                    menu.Add(AddMenu(PageNavigations.APPLY_LEAVE));
                    menu.Add(AddMenu(PageNavigations.SUBMISSION));
                    menu.Add(AddMenu(PageNavigations.APPROVAL, approvalBadge));
                    menu.Add(AddMenu(PageNavigations.LEAVE_SUMMARY));
                    break;
                case PageModules.CLAIM:
                    menu.Add(AddMenu(PageNavigations.APPLY_BATCH_CLAIM));
                    menu.Add(AddMenu(PageNavigations.APPLY_CLAIM));
                    menu.Add(AddMenu(PageNavigations.SUBMISSION));
                    menu.Add(AddMenu(PageNavigations.APPROVAL, approvalBadge));
                    menu.Add(AddMenu(PageNavigations.CLAIM_SUMMARY));
                    break;
                case PageModules.ATTENDANCE:
                    menu.Add(AddMenu(PageNavigations.APPLY_CHANGESHIFT_OT));
                    menu.Add(AddMenu(PageNavigations.ATTENDANCE_TIMESHEET));
                    menu.Add(AddMenu(PageNavigations.SUBMISSION));
                    menu.Add(AddMenu(PageNavigations.APPROVAL, approvalBadge));
                    menu.Add(AddMenu(PageNavigations.ATTENDANCE_HISTORY));
                    break;
                case PageModules.QUO:
                    menu.Add(AddMenu(PageNavigations.CREATE_QUO));
                    break;
                case PageModules.SO:
                    menu.Add(AddMenu(PageNavigations.CREATE_SO));
                    break;
                case PageModules.PR:
                    menu.Add(AddMenu(PageNavigations.CREATE_PR));
                    break;
                case PageModules.DO:
                    menu.Add(AddMenu(PageNavigations.CREATE_DO));
                    break;
                case PageModules.CN:
                    menu.Add(AddMenu(PageNavigations.CREATE_CN));
                    break;
                case PageModules.SI:
                    menu.Add(AddMenu(PageNavigations.CREATE_SI));
                    break;
                case PageModules.PI:
                    menu.Add(AddMenu(PageNavigations.CREATE_PI));
                    break;
            }

            // Modules other than leave, claim and attendance get Submission and Approval appended
            // here rather than in their switch cases. A value outside PageModules matches no case
            // but still reaches this block, giving a 2-entry menu.
            if (module != PageModules.LEAVE && module != PageModules.CLAIM && module != PageModules.ATTENDANCE)
            {
                menu.Add(AddMenu(PageNavigations.SUBMISSION));
                menu.Add(AddMenu(PageNavigations.APPROVAL, approvalBadge));
            }

            return menu;
        }
    }
}
