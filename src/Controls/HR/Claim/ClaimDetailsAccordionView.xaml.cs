/*
 * Shows one claim as an expandable card: the constructor wraps the claim model in a view model
 * used as the binding context, and the handler toggles the content frame while switching the
 * header icon.
 */
using DaltaLio.CustomRenderer;
using DaltaLio.Models.Common;
using DaltaLio.Models.HR.Claim;
using DaltaLio.ViewModels.HR.Claim;
using DaltaLio.ViewModels.HR.Claim.Submission;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Controls.HR.Claim
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimDetailsAccordionView : Frame
    {
        ClaimDetailsAccordionViewModel vm;
        public ClaimDetailsAccordionView(ClaimModel claimModel)
        {
            InitializeComponent();
            vm = new ClaimDetailsAccordionViewModel(claimModel);
            BindingContext = vm;
            // Starts with the plus icon, which the handler also uses for the hidden state.
            ClaimTypeImage.Source = "ic_plus.png";
        }

        void OnCollapseSection(object sender, EventArgs e)
        {
            ContentFrame.IsVisible = !ContentFrame.IsVisible;
            // Reads the new visibility, so the minus icon shows when expanded.
            ClaimTypeImage.Source = ContentFrame.IsVisible ? "ic_minus.png" : "ic_plus.png";
        }
    }
}
