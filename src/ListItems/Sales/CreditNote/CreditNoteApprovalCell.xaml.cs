/*
 * A list cell for credit note approvals that prompts the user for comments and then sends the
 * tapped item's Id with those comments to the shared view model. Both handlers read that item from
 * the tapped ImageButton's CommandParameter.
 */
using DaltaLio.Models.Sales.CreditNote;
using DaltaLio.ViewModels.Sales.CreditNote.Approval;
using System;
using Xamarin.Forms;

namespace DaltaLio.ListItems.Sales.CreditNote
{
    public partial class CreditNoteApprovalCell : ViewCell
    {
        /// <summary>
        /// Supplied by the creator of the cell.
        /// </summary>
        readonly CreditNoteApprovalViewModel vm;

        public CreditNoteApprovalCell(CreditNoteApprovalViewModel viewModel)
        {
            InitializeComponent();
            vm = viewModel;
        }

        async void RejectApplicationClicked(object sender, EventArgs args)
        {
            var imageButton = sender as ImageButton;

            var comments = await Application.Current.MainPage.DisplayPromptAsync("Reject Application", "Input comments");
            
            // A cancelled prompt yields null, so nothing is sent; an empty reply still goes
            // through.
            if (comments is null) 
                return;

            var data = imageButton.CommandParameter as CreditNoteApprovalModel;

            vm.OnRejectApplicationCommand(data.Id, comments);
        }

        async void ApproveApplicationClicked(object sender, EventArgs args)
        {
            var imageButton = sender as ImageButton;

            var comments = await Application.Current.MainPage.DisplayPromptAsync("Approve Applications", "Input comments");

            if (comments is null)
                return;

            var data = imageButton.CommandParameter as CreditNoteApprovalModel;

            // Same path as rejection, only the view-model call differs.
            vm.OnApproveApplicationCommand(data.Id, comments);
        }
    }
}
