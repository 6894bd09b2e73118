/*
 * Bundles the lookup lists a claim screen works with (categories, clinics, illnesses, reasons,
 * group approvers, projects) together with the view, claim type, claim, batch and multiple-claim
 * settings. The type holds public fields only and contains no logic.
 */
using DaltaLio.Models.Common;
using DaltaLio.Models.HR.EmpProjectTimesheet;
using System.Collections.ObjectModel;

namespace DaltaLio.Models.HR.Claim
{
    public class ClaimAccordionRouteModel
    {
        public ObservableCollection<ClaimSummaryCategoryModel> Categories;
        public ObservableCollection<ClinicModel> Clinics;
        public ObservableCollection<IllnessModel> Illnesses;
        public ObservableCollection<ClaimReason> Reasons;
        public ObservableCollection<UserDefineGroupApprover> GroupApprovers;
        public ObservableCollection<TimeSheetProjectTypeModel> Projects;

        public int viewId;
        /// <summary>
        /// Defaults to an empty string rather than null, so readers can compare it without a null
        /// check.
        /// </summary>
        public string claimType = "";
        public bool isMultipleClaim;
        public string claimApplicationId;
        public int batchId;
    }
}
