/*
 * A list cell for claim approvals: each of its two image-button handlers asks for a comment in a
 * prompt on the main page, then passes the claim Id from the button's CommandParameter and that
 * comment to the view model given in the constructor.
 */
using DaltaLio.Models.HR.Claim;
using DaltaLio.ViewModels.HR.Claim.Approval;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.HR.Claim
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClaimApprovalCell : ViewCell
    {
        /// <summary>
        /// Both handlers use this view model, which is set once in the constructor.
        /// </summary>
        private readonly ClaimApprovalViewModel viewModel;

        public ClaimApprovalCell(ClaimApprovalViewModel viewModel)
        {
            InitializeComponent();

            this.viewModel = viewModel;
        }

        private async void RejectApplicationClicked(object sender, EventArgs args)
        {
            var button = sender as ImageButton;

            var result = await Application.Current.MainPage.DisplayPromptAsync("Reject Application", "Input comments");
            // DisplayPromptAsync returns null on cancel, so nothing is sent, but an empty comment
            // still goes through.
            if (result == null)
            {
                return;
            }

            var cell = button.CommandParameter as ClaimApprovalStatusModel;

            viewModel.OnRejectApplicationCommand(cell.Id, result);
        }

        private async void ApproveApplicationClicked(object sender, EventArgs args)
        {
            var button = sender as ImageButton;

            var result = await Application.Current.MainPage.DisplayPromptAsync("Approve Application", "Input comments");
            if (result == null)
            {
                return;
            }

            var cell = button.CommandParameter as ClaimApprovalStatusModel;

            viewModel.OnApproveApplicationCommand(cell.Id, result);
        }
    }
}
