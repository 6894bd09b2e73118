/*
 * A list cell for delivery order approvals that asks the user for a comment in a prompt on the
 * main page, then passes the tapped row's Id and that comment to the view model's reject or
 * approve method.
 */
using System;
using DaltaLio.ViewModels.Sales.DeliveryOrder.Approval;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.DeliveryOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryOrderApprovalCell : ViewCell
    {
        /// <summary>
        /// Shared by both click handlers, which send their results here; set once in the
        /// constructor.
        /// </summary>
        readonly DeliveryOrderApprovalViewModel vm;

        public DeliveryOrderApprovalCell(DeliveryOrderApprovalViewModel viewModel)
        {
            InitializeComponent();

            this.vm = viewModel;
        }

        async void RejectApplicationClicked(object sender, EventArgs args)
        {
            ImageButton imageButton = sender as ImageButton;

            string result = await Application.Current.MainPage.DisplayPromptAsync("Reject Application", "Input comments");

            // A cancelled prompt returns null and nothing is sent, while an empty comment still
            // goes through.
            if (result != null)
            {
                // The row comes from the button's CommandParameter, so its Id identifies which
                // order the comment applies to.
                var viewModel = imageButton.CommandParameter as DaltaLio.Models.Sales.DeliveryOrder.DeliveryOrderApprovalModel;

                vm.OnRejectApplicationCommand(viewModel.Id, result);
            }
        }

        async void ApproveApplicationClicked(object sender, EventArgs args)
        {
            ImageButton imageButton = sender as ImageButton;

            string result = await Application.Current.MainPage.DisplayPromptAsync("Approve Applications", "Input comments");

            if (result != null)
            {
                // As in the reject handler, the approval uses this row's Id with the entered
                // comment.
                var viewModel = imageButton.CommandParameter as DaltaLio.Models.Sales.DeliveryOrder.DeliveryOrderApprovalModel;

                vm.OnApproveApplicationCommand(viewModel.Id, result);
            }
        }
    }
}
