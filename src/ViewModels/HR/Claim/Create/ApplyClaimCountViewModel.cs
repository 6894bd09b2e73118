/*
 * Supplies a fixed list of two claim choices, single and multiple, each with an id, a title and an
 * image file name, for a view to bind to.
 */
using System;
using System.Collections.ObjectModel;
using DaltaLio.Models.HR.Claim;

namespace DaltaLio.ViewModels.HR.Claim.Create
{
    public class ApplyClaimCountViewModel
    {
        public ObservableCollection<ClaimOptionModel> ClaimOptions { get; set; }
        public ApplyClaimCountViewModel()
        {
            // The list is built once here and never changes; OptionClassId is the value that tells
            // the two entries apart.
            ClaimOptions = new ObservableCollection<ClaimOptionModel>
            {
                new ClaimOptionModel
                {
                    OptionClassId = "Single",
                    OptionTitle = "Single Claim",
                    OptionImage = "menu_single_claim.png"
                },

                new ClaimOptionModel
                {
                    OptionClassId = "Multiple",
                    OptionTitle = "Multiple Claim",
                    OptionImage = "menu_multiple_claim.png"
                }
            };
        }
    }
}
