/*
 * Holds one leave type's configuration together with the employee's figures for it, such as
 * entitlement, taken, adjustment, brought forward, in-lieu and forfeited days. Balance stores
 * whatever it is given but reads back no lower than zero, and its setter also notifies
 * FormattedBalance. BalanceProgress, on a 0 to 100 scale, drives a ring fraction and two
 * complementary star widths for a progress bar. GetSummaryTableFields turns the figures into six
 * signed rows for a summary table.
 */
using System;
using System.Collections.Generic;
using DaltaLio.Helpers;
using DaltaLio.Models.Common;
using Newtonsoft.Json;

namespace DaltaLio.Models.HR.Leave
{
    public class LeaveSummaryTypeModel : HasNotifyPropertyChanged
    {
        /// <summary>
        /// Raw value as set, which may be negative; only the Balance getter clamps it.
        /// </summary>
        [JsonIgnore]
        private double _balance;

        public string LeaveType { get; set; }
        public string LeaveName { get; set; }
        /// <summary>
        /// Entitlement and Taken are decimals while the other figures are doubles, so their text
        /// comes from decimal.ToString.
        /// </summary>
        public decimal Entitlement { get; set; }
        public decimal Taken { get; set; }

        public string Code { get; set; }
        public string Name { get; set; }
        public string EntitleType { get; set; }
        public string EntitleCycle { get; set; }
        public bool ProrationReq { get; set; }
        public string ProrationCalc { get; set; }
        public bool CustomCycle { get; set; }
        public DateTime CycleStartDate { get; set; }
        public DateTime CycleEndDate { get; set; }
        public bool IncludeWeekend { get; set; }
        public bool IncludeHoliday { get; set; }
        public string GenderType { get; set; }
        public bool ChildNumAllow { get; set; }
        public int NoOfChildAllowed { get; set; }
        public int OccasionServiceLimit { get; set; }
        public bool MarriageLeave { get; set; }
        public bool OccasionService { get; set; }
        public string ExceedBalance { get; set; }
        public bool AllowCarryForward { get; set; }
        public string CarryForwardMethod { get; set; }
        public string Calculation { get; set; }
        public bool SweepAll { get; set; }
        public bool Forfeit { get; set; }
        public DateTime ForfeitDate { get; set; }
        public string ForfeitBalBy { get; set; }
        public bool AllowIncash { get; set; }
        public string EarnDefination { get; set; }
        public bool AllowDeduction { get; set; }
        public string DeductDefination { get; set; }
        public bool IsChildLeaveType { get; set; }
        public string ParentLeaveTypeId { get; set; }

        // Limits
        public bool StepOut { get; set; }
        public decimal StepOutLimit { get; set; }
        public decimal PlannedLeaveLimit { get; set; }

        public bool IsRoundUp { get; set; }
        public decimal RoundUpValue { get; set; }
        public decimal NumberOfDaysPercentageCarryForward { get; set; }

        public bool DirectEncashCarryForward { get; set; }

        // In-Lieu
        public bool AllowInLieu { get; set; }
        public bool InLieuDayTypePH { get; set; }
        public bool InLieuDayTypeRD { get; set; }
        public bool InLieuDayTypeOD { get; set; }
        public bool InLieuDayTypeWD { get; set; }
        public bool DirectEncashInLieu { get; set; }

        //Forfeit
        public int ForfeitPeriod { get; set; }
        public decimal ForfeitedInDays { get; set; }
        public bool EncashForfeitedCarryForward { get; set; }
        public bool EnableForfeitureForInLieu { get; set; }
        public bool DirectEncashForfietedLeaveInLieu { get; set; }

        public bool AdditionalCommentsIsMandatory { get; set; }
        public bool AllowEmergencyLeave { get; set; }
        public bool AttachIsMandatory { get; set; }
        public bool ReasonIsMandatory { get; set; }
        public bool PlannedLeave { get; set; }
        public bool Gender { get; set; }
        public bool HideInESS { get; set; }
        public bool AllowNegative { get; set; }
        /// <summary>
        /// Defaults used when the source does not supply these values.
        /// </summary>
        public int NumDaysPercent { get; set; } = 1;
        public int CreatedBy { get; set; } = 1;
        public string Status { get; set; } = "A";
        public bool AllowBackDatedLeave { get; set; }
        public bool AMPMIndication { get; set; }
        public bool AllowHalfDay { get; set; }
        public bool AllowAdvanceLeave { get; set; }

        public int DaysBeforeLeaveStart { get; set; }

        /// <summary>
        /// Reads clamp negatives to zero, e.g. setting -2 reads back 0 and FormattedBalance becomes
        /// "0 day"; the raw value stays in _balance.
        /// </summary>
        public double Balance
        {
            get => _balance < 0 ? 0 : _balance;
            set
            {
                _balance = value;
                // Raises the event for Balance and for FormattedBalance, which is derived from it.
                OnPropertyChanged(nameof(Balance));
                OnPropertyChanged(nameof(FormattedBalance));
            }
        }

        public double Adjustment { get; set; }
        public double BroughtForward { get; set; }
        public double InLieu { get; set; }
        public double Forfeited { get; set; }
        public double BalanceProgress { get; set; }
        /// <summary>
        /// Uses the clamped Balance and is plural only above 1: 1 gives "1 day", 2.5 gives "2.5
        /// days". Its notification comes from the Balance setter.
        /// </summary>
        public string FormattedBalance
        {
            get => Balance + " " + (Balance > 1 ? "days" : "day");
        }
        /// <summary>
        /// Scales 0 to 100 down to a 0 to 1 fraction, e.g. 75 gives 0.75; zero or negative progress
        /// gives 0.
        /// </summary>
        public double RingBalanceProgress
        {
            get => (BalanceProgress == 0 || BalanceProgress < 0) ? 0 : BalanceProgress / 100;
        }
        /// <summary>
        /// Non-positive progress gives an absolute width of 0; otherwise the value becomes a star
        /// weight.
        /// </summary>
        public Xamarin.Forms.GridLength GradientBalanceProgress
        {
            get
            {
                if (BalanceProgress == 0 || BalanceProgress < 0)
                {
                    return 0;
                }

                return new Xamarin.Forms.GridLength(BalanceProgress, Xamarin.Forms.GridUnitType.Star);
            }
        }
        /// <summary>
        /// Complement of the balance weight: 100 gives 0 and 30 gives 70 stars; negative progress,
        /// e.g. -10, gives 110 stars while the balance part is 0.
        /// </summary>
        public Xamarin.Forms.GridLength GradientUsedProgress
        {
            get
            {
                if (BalanceProgress == 100)
                {
                    return 0;
                }

                return new Xamarin.Forms.GridLength(100 - BalanceProgress, Xamarin.Forms.GridUnitType.Star);
            }
        }

        /// <summary>
        /// Rows come in a fixed order: Entitlement, Adjustment, Brought Forward, In-Lieu,
        /// Forfeited, Taken. Each carries a sign label, and the two deductions are wrapped in
        /// parentheses, e.g. Taken 3 shows "(3)". Numbers use the current culture's default
        /// ToString formatting.
        /// </summary>
        public List<SummaryListItemModel> GetSummaryTableFields()
        {
            var details = new List<SummaryListItemModel>
            {
                new SummaryListItemModel
                {
                    // Entitlement gets a blank sign, a single space, where the other rows show
                    // "+/-", "+" or "-".
                    PosNegSign = " ",
                    Field = "Entitlement",
                    Value = Entitlement.ToString()
                },
               new SummaryListItemModel
                {
                    PosNegSign = "+/-",
                    Field = "Adjustment",
                    Value = Adjustment.ToString()
                },
               new SummaryListItemModel
                {
                    PosNegSign = "+",
                    Field = "Brought Forward",
                    Value = BroughtForward.ToString()
                },
               new SummaryListItemModel
                {
                    PosNegSign = "+",
                    Field = "In-Lieu",
                    Value = InLieu.ToString()
                },
               new SummaryListItemModel
                {
                    PosNegSign = "-",
                    Field = "Forfeited",
                    Value = "(" + Forfeited.ToString() + ")"
                },
               new SummaryListItemModel
                {
                    PosNegSign = "-",
                    Field = "Taken",
                    Value = "(" + Taken.ToString() + ")"
                } };
            
            return details;
        }
    }
}
