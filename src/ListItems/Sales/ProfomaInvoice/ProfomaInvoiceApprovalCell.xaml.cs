/*
 * A list cell whose approve and reject buttons ask for a comment, then pass the tapped item's Id
 * and that comment to the approval view model. Both handlers prompt, check for cancel, then
 * forward.
 */
using System;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.ViewModels.Sales.ProfomaInvoice.Approval;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.ProfomaInvoice
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfomaInvoiceApprovalCell : ViewCell
    {
        /// <summary>
        /// Set once in the constructor; both button handlers forward their result to it.
        /// </summary>
        private ProfomaInvoiceApprovalViewModel vm;
        public ProfomaInvoiceApprovalCell(ProfomaInvoiceApprovalViewModel viewModel)
        {
            InitializeComponent();
            this.vm = viewModel;
        }

        private async void RejectApplicationClicked(object sender, EventArgs args)
        {
            var comment = await Application.Current.MainPage.DisplayPromptAsync("Reject Application", "Input comments");
            // A cancelled prompt returns null and nothing is sent; an empty entry still goes
            // through.
            if (comment is null) return;

            var button = sender as ImageButton;
            // The item comes from the tapped button's CommandParameter.
            var data = button.CommandParameter as ProformaInvoiceApprovalModel;
            vm.OnRejectApplicationCommand(data.Id, comment);
        }

        private async void ApproveApplicationClicked(object sender, EventArgs args)
        {
            var comment = await Application.Current.MainPage.DisplayPromptAsync("Approve Applications", "Input comments");
            if (comment is null) return;

            var button = sender as ImageButton;
            var data = button.CommandParameter as ProformaInvoiceApprovalModel;
            vm.OnApproveApplicationCommand(data.Id, comment);
        }
    }
}
