/*
 * Describes one claim type for an employee: its entitlement amounts, cycle and carry-forward
 * settings, and a long set of flags saying which form fields apply or are required. Balance is
 * stored raw but read back clamped at zero, and setting it raises a change notification.
 * BalanceProgress and GetSummaryTableFields derive display values from the amounts. FilterKey and
 * FilterTitle let the type take part in filtering as a FilterModel.
 */
using System.Collections.Generic;
using DaltaLio.Helpers;
using DaltaLio.Models.Common;
using DaltaLio.Models.Filter;
using Newtonsoft.Json;

namespace DaltaLio.Models.HR.Claim
{
    public class ClaimSummaryTypeModel :FilterModel
    {
        public int Id { get; set; }
        public string EmpId { get; set; }
        public string ClaimType { get; set; }
        public string ClaimName { get; set; }

        public string ClaimCategory { get; set; }
        public decimal Entitlement { get; set; }
        public decimal Taken { get; set; }
        public string Code { get; set; }
        /// <summary>
        /// Starts at 1, and Status starts at "A", unless the incoming data sets them.
        /// </summary>
        public int NumDaysPercent { get; set; } = 1;

        public string Name { get; set; }
        public string Status { get; set; } = "A";
        public string EligibilityGroup { get; set; }
        public string EntitlementCycle { get; set; }
        public string EntitleType { get; set; }
        public bool ProrationReq { get; set; }
        public string ProrationCalc { get; set; }
        public bool  CustomCycle { get; set; }
        public string CycleStartMonth { get; set; }
        public string CycleStartDate { get; set; }
        public string CycleStartEnd { get; set; }
        public bool NoOfCycleAllowed { get; set; }
        public bool OccasionInCycle { get; set; }
        public bool OccasionInService { get; set; }
        public bool AllowCarryForward { get; set; }
        public string CarryForwardMethod { get; set; }
        public string Calculation { get; set; }
        public bool SweepAll { get; set; }
        public bool Forfeit { get; set; }
        public string ForfeitBalBy { get; set; }
        public bool AllowIncash { get; set; }
        public string EarnDefination { get; set; }
        public bool AllowDeduction { get; set; }
        public string DeductDefinition { get; set; }
        public int CreatedBy { get; set; }
        public bool IsMonthsDue { get; set; }
        public bool IsDaysDue { get; set; }
        public int MonthsDueAllowed { get; set; }
        public int DaysDueAllowed { get; set; }
        public int OccasionServiceLimit { get; set; }
        public string GLAccount { get; set; }
        public string GLAccountCode { get; set; }
        public string GLAccountDescription { get; set; }
        public bool IsUseUOMRate { get; set; }
        public decimal UOMRate { get; set; }
        public string UomSetupCode { get; set; }
        public string UomType { get; set; }
        public bool UseFixedAmount { get; set; }
        public bool ForQualifiedDependantsOnly { get; set; }
        public bool IsReeligiblePeriod { get; set; }
        public int ReeligibilityDaysPeriod { get; set; }
        public bool HideESS { get; set; }
        public bool AllowNegative { get; set; }
        public string ExceedBalance { get; set; }
        public bool IsMedicalClaim { get; set; }
        /// <summary>
        /// SingleClaimApplicationRequestDto reads these ESS flags. When ESSReason, ESSClinicType,
        /// ESSIllness, ESSFromLocation, ESSToLocation, ESSRequisitionID or ESSReceiptNumber is
        /// false, the matching value is sent as an empty string.
        /// </summary>
        public bool ESSClaimDate { get; set; }
        public bool ESSTravellingDate { get; set; }
        public bool ESSFromLocation { get; set; }
        public bool ESSToLocation { get; set; }
        public bool ESSMileage { get; set; }
        public bool ESSReceiptNumber { get; set; }
        public bool ESSReceiptDate { get; set; }
        public bool ESSClinicType { get; set; }
        public bool ESSIllness { get; set; }
        public bool ESSReason { get; set; }
        public bool ESSRequisitionID { get; set; }
        public bool ESSOvertimeDate { get; set; }
        public bool ESSOvertimeType { get; set; }
        public bool ESSOvertimeUnit { get; set; }
        public bool ESSDepartureTime { get; set; }
        public bool ESSFromDate { get; set; }
        public bool ESSToDate { get; set; }
        public bool IsOvertimeClaim { get; set; }
        public bool AttachIsMandatory { get; set; }
        public bool ReasonIsMandatory { get; set; }
        public bool AdditionalCommentsIsMandatory { get; set; }
        public bool isUOMRateRequired { get; set; }
        public bool isDepartureTimeRequired { get; set; }
        public bool isFromToDateRequired { get; set; }
        public bool isPredifinedBenefitRequired { get; set; }
        public bool isProjectCodeRequired { get; set; }
        public bool isLocationFromRequired { get; set; }
        public bool isLocationToRequired { get; set; }
        public bool UseMaximumAmountPerSubmission { get; set; }
        public decimal MaximumAmountPerSubmission { get; set; }
        public bool IsReceiptNumberRequired { get; set; }
        public bool IsAdvanceClaimRequired { get; set; }
        public bool ESSPredefinedBenefits { get; set; }
        public bool ESSLocationFrom { get; set; }
        public bool ESSLocationTo { get; set; }
        public bool ESSProjectCode { get; set; }

        /// <summary>
        /// Holds the raw value, which may be negative.
        /// </summary>
        [JsonIgnore]
        private decimal _balance;

        /// <summary>
        /// Reads never go below zero: a stored -3 reads as 0, and a stored 4.5 reads as 4.5. The
        /// setter keeps the raw value and raises a change notification.
        /// </summary>
        public decimal Balance
        {
            get
            {
                return _balance < 0 ? 0 : _balance;
            }
            set
            {
                _balance = value;
                OnPropertyChanged(nameof(Balance));
            }
        }

        public decimal Adjustment { get; set; }
        public decimal ConsumeAmount { get; set; }
        public decimal BroughtForward { get; set; }
        public decimal InLieu { get; set; }
        public decimal Forfeited { get; set; }
        public int CreateBy { get; set; }
        /// <summary>
        /// Gives a 0 to 1 fill ratio of Balance against Entitlement. Entitlement 10 with Balance 4
        /// gives 0.4, and any Balance above Entitlement gives 1. With Entitlement 0, the result is
        /// 0 when Balance is 0 and 1 when Balance is positive. Balance is never negative, so the
        /// division runs only with a positive Entitlement, and a negative Entitlement returns 1.
        /// </summary>
        public decimal BalanceProgress
        {
            get
            {
                if (Entitlement < Balance && Balance > 0)
                {
                    return 1;
                }
                else if (Entitlement == 0)
                {
                    return 0;
                }
                else if (Entitlement < Balance)
                {
                    return 1;
                }
                else
                {
                    return Balance / Entitlement;
                }
            }
        }
        /// <summary>
        /// Builds five display rows, each with a sign column, a label and a value, in the order
        /// Eligibility, Adjustment, Brought Forward, Forfeited, Taken. The two deducted amounts are
        /// wrapped in parentheses, so Taken 2.5 shows "(2.5)". Values use decimal.ToString with the
        /// current culture, and InLieu, ConsumeAmount and Balance do not appear.
        /// </summary>
        public List<SummaryListItemModel> GetSummaryTableFields()
        {
            return new List<SummaryListItemModel>(){
                    new SummaryListItemModel(){PosNegSign=" ",Field="Eligibility",Value=this.Entitlement.ToString()},
                    new SummaryListItemModel(){PosNegSign="+/-",Field="Adjustment",Value=Adjustment.ToString()},
                    new SummaryListItemModel(){PosNegSign="+",Field="Brought Forward",Value=BroughtForward.ToString()},
                    new SummaryListItemModel(){PosNegSign="-",Field="Forfeited",Value="("+this.Forfeited.ToString()+")"},
                    new SummaryListItemModel(){PosNegSign="-",Field="Taken",Value="("+this.Taken.ToString()+")"}
                };
        }

        /// <summary>
        /// Id as text, so 7 gives "7"; FilterTitle shows ClaimName.
        /// </summary>
        public override string FilterKey => Id.ToString() ?? "";

        public override string FilterTitle => ClaimName;

    }
}
