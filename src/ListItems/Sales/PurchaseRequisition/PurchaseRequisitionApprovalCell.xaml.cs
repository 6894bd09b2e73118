/*
 * List cell for approving or rejecting purchase requisition entries: each button handler prompts
 * on the main page for a comment, then passes the tapped entry's Id and that comment to the view
 * model given at construction.
 */
using DaltaLio.ViewModels.Sales.PurchaseRequisition.Approval;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AmountConverter = DaltaLio.Helpers.Amount.AmountConverter;

namespace DaltaLio.ListItems.Sales.PurchaseRequisition
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PurchaseRequisitionApprovalCell : ViewCell
    {
        #region Fields

        /// <summary>
        /// Both handlers forward their results here; the cell only collects input and leaves the
        /// approval logic to the view model.
        /// </summary>
        private readonly PurchaseRequisitionApprovalViewModel vm;

        #endregion

        #region Constructor

        public PurchaseRequisitionApprovalCell(PurchaseRequisitionApprovalViewModel vm)
        {
            InitializeComponent();

            this.vm = vm;
        }

        #endregion

        #region Methods

        async void RejectApplicationClicked(object sender, EventArgs args)
        {
            var imageButton = sender as ImageButton;

            var result = await Application.Current.MainPage
                .DisplayPromptAsync("Reject Application", "Input comments");
            // A cancelled prompt returns null and sends nothing; an empty comment still goes
            // through.
            if (result == null)
                return;

            // The button's CommandParameter supplies which requisition entry was tapped.
            var noteParameter = imageButton.CommandParameter as Models.Sales.PurchaseRequisition.PurchaseRequisitionApprovalModel;

            vm.OnRejectApplicationCommand(noteParameter.Id, result);
        }
        async void ApproveApplicationClicked(object sender, EventArgs args)
        {
            var imageButton = sender as ImageButton;

            var result = await Application.Current.MainPage
                .DisplayPromptAsync("Approve Application", "Input comments");
            if (result == null)
                return;

            var noteParameter = imageButton.CommandParameter as Models.Sales.PurchaseRequisition.PurchaseRequisitionApprovalModel;

            // Same flow as rejection, calling the approve path instead.
            vm.OnApproveApplicationCommand(noteParameter.Id, result);
        }

        #endregion
    }
}
