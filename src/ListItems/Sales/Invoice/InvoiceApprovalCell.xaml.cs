/*
 * A list cell that turns taps on its approve and reject image buttons into view model commands.
 * Each handler prompts the user for a comment, stops if the prompt is cancelled, then passes the
 * tapped approval's Id and the comment to the view model.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.ViewModels.Sales.Invoice.Approval;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Helpers.Amount;
using DaltaLio.Controls.List;

namespace DaltaLio.ListItems.Sales.Invoice
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class InvoiceApprovalCell : ViewCell
	{
		/// <summary>
		/// Set once by the constructor and used by both handlers.
		/// </summary>
		private InvoiceApprovalViewModel vm;

		public InvoiceApprovalCell(InvoiceApprovalViewModel viewModel)
		{
			InitializeComponent();
			vm = viewModel;
		}

        async void RejectApplicationClicked(System.Object sender, System.EventArgs args)
        {
            ImageButton imageButton = sender as ImageButton;

            string result = await Application.Current.MainPage.DisplayPromptAsync("Reject Application", "Input comments", "OK", "Cancel");

            // A cancelled prompt returns null, so the approval is not rejected.
            if (result == null)
            {
                return;
            }

            // The tapped button's CommandParameter holds its row's approval model.
            InvoiceApprovalModel selectedApproval = imageButton.CommandParameter as InvoiceApprovalModel;
            vm.OnRejectApplicationCommand(selectedApproval.Id, result);
        }

        async void ApproveApplicationClicked(System.Object sender, System.EventArgs args)
        {
            ImageButton imageButton = sender as ImageButton;

            string result = await Application.Current.MainPage.DisplayPromptAsync("Approve Applications", "Input comments", "OK", "Cancel");

            // As with rejecting, Cancel yields null and nothing is sent.
            if (result == null)
            {
                return;
            }

            InvoiceApprovalModel selectedApproval = imageButton.CommandParameter as InvoiceApprovalModel;
            vm.OnApproveApplicationCommand(selectedApproval.Id, result);
        }
	}
}
