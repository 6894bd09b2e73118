/*
 * Supplies four fixed HR menu buttons, each pairing a class id, a display title and an image file.
 * The list is built once in the constructor and exposed as an observable collection for binding.
 */
using System.Collections.ObjectModel;
using DaltaLio.Models.Common;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.ViewModels.HR
{
    public class HROptionViewModel : BaseViewModel
    {
        public ObservableCollection<ButtonOptionModel> MenuOptions { get; set; }
        public HROptionViewModel()
        {
            MenuOptions = new ObservableCollection<ButtonOptionModel>()
            {
                new ButtonOptionModel
                {
                    // OptionClassId and OptionTitle are separate values and can differ, as in this
                    // first entry where the id is not the text shown.
                    OptionClassId = "Leave",
                    OptionTitle = "Absence",
                    OptionImage = "ic_hr_leave_2x.png",
                },
                new ButtonOptionModel
                {
                    OptionClassId = "Attendance",
                    OptionTitle = "Attendance",
                    OptionImage = "ic_hr_attendance_2x.png",
                },
                new ButtonOptionModel
                {
                    OptionClassId = "Claim",
                    OptionTitle = "Claim",
                    OptionImage = "ic_hr_claim_2x.png",
                },
                new ButtonOptionModel
                {
                    OptionClassId = "Payroll",
                    OptionTitle = "Payroll",
                    OptionImage = "ic_hr_payroll_2x.png",
                },
            };
        }

    }
}
