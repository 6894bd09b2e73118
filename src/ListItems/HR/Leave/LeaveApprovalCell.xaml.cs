/*
 * A list cell for leave approvals that lets the user approve or reject an application through a
 * comment prompt, passing the result to the view model given to its constructor. Each button
 * handler reads the record from the tapped button's CommandParameter and sends its Id with the
 * entered comments.
 */
using DaltaLio.Models.HR.Leave;
using DaltaLio.ViewModels.HR.Leave.Approval;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.HR.Leave
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveApprovalCell : ViewCell
    {
        /// <summary>
        /// Shared with whoever builds the cell, so both handlers act on that caller's view model.
        /// </summary>
        private readonly LeaveApprovalViewModel viewModel;
        public LeaveApprovalCell(LeaveApprovalViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;
        }
        async void RejectApplicationClicked(object sender, EventArgs args)
        {
            ImageButton button = sender as ImageButton;
            // The prompt opens before the sender is checked, so it appears even when no record is
            // attached.
            var resultComments = await App.Current.MainPage.DisplayPromptAsync("Reject Application", "Input comments");
            if (button != null && button.CommandParameter != null)
            {
                LeaveApprovalStatusModel leaveApprovalStatus = button.CommandParameter as LeaveApprovalStatusModel;
                // A null result means the prompt was cancelled, so nothing is sent; an empty
                // string still goes through.
                if (resultComments != null)
                    viewModel.OnRejectApplicationCommand(leaveApprovalStatus.Id, resultComments);
            }
        }

        async void ApproveApplicationClicked(object sender, EventArgs args)
        {
            ImageButton button = sender as ImageButton;

            var resultComments = await App.Current.MainPage.DisplayPromptAsync("Approve Application", "Input comments");

            if (button != null && button.CommandParameter != null)
            {
                LeaveApprovalStatusModel leaveApprovalStatus = button.CommandParameter as LeaveApprovalStatusModel;
                // Same cancel rule as rejecting: only a non-null answer, even empty, triggers
                // approval.
                if (resultComments != null)
                    viewModel.OnApproveApplicationCommand(leaveApprovalStatus.Id, resultComments);
            }
        }
    }
}
