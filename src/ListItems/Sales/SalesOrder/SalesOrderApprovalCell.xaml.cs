/*
 * Turns taps on a sales order approval row's buttons into approve or reject calls on the view
 * model handed to the constructor. Each handler first asks the user for a comment in a prompt on
 * the main page, then forwards the row's Id with that comment.
 */
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Sales.SalesOrder.Approval;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.SalesOrder
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SalesOrderApprovalCell : ViewCell
    {
        /// <summary>
        /// Both click handlers send their decision through this instance.
        /// </summary>
        private readonly SalesOrderApprovalViewModel viewModel;

        public SalesOrderApprovalCell(SalesOrderApprovalViewModel viewModel)
        {
            InitializeComponent();
            this.viewModel = viewModel;
        }

        private async void RejectApplicationClicked(object sender, System.EventArgs args)
        {
            ImageButton imageButton = sender as ImageButton;
            var comment = await Application.Current.MainPage.DisplayPromptAsync("Reject Application", "Input comments", "OK", "Cancel");
            // DisplayPromptAsync returns null when Cancel is pressed, so nothing is sent. An empty
            // comment still goes through.
            if (comment == null) return;

            // The row's model is read from the tapped button's CommandParameter, and only its Id
            // reaches the view model.
            SalesOrderApprovalModel salesOrderApprovalModel = imageButton.CommandParameter as SalesOrderApprovalModel;
            viewModel.OnRejectApplicationCommand(salesOrderApprovalModel.Id, comment);
        }

        private async void ApproveApplicationClicked(object sender, System.EventArgs args)
        {
            ImageButton imageButton = sender as ImageButton;
            var comment = await Application.Current.MainPage.DisplayPromptAsync("Approve Applications", "Input comments", "OK", "Cancel");
            if (comment == null) return;

            SalesOrderApprovalModel salesOrderApprovalModel = imageButton.CommandParameter as SalesOrderApprovalModel;
            viewModel.OnApproveApplicationCommand(salesOrderApprovalModel.Id, comment);
        }
    }
}
