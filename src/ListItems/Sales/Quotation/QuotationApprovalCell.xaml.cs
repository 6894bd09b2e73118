/*
 * Shows one quotation-approval row whose approve and reject buttons ask for a comment on the main
 * page. If the prompt is not cancelled, they pass the row's Id and the comment to the view model
 * given to the constructor.
 */
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.ViewModels.Sales.Quotation.Approval;
using System;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Sales.Quotation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QuotationApprovalCell : ViewCell
    {
        /// <summary>
        /// Both handlers call into this view model, so a cell can only act once it is constructed
        /// with one.
        /// </summary>
        readonly QuotationApprovalViewModel vm;

        public QuotationApprovalCell(QuotationApprovalViewModel viewModel)
        {
            InitializeComponent();

            vm = viewModel;
        }

        async void RejectApplicationClicked(object sender, EventArgs args)
        {
            var imageButton = sender as ImageButton;

            // A cancelled prompt returns null and nothing is sent, but an empty comment still goes
            // through.
            var result = await Application.Current.MainPage.DisplayPromptAsync("Reject Application", "Input comments");

            if (result != null)
            {
                // The row's data is read from the tapped button's CommandParameter rather than the
                // cell's BindingContext.
                QuotationApprovalModel model = imageButton.CommandParameter as QuotationApprovalModel;
                vm.OnRejectApplicationCommand(model.Id, result);
            }
        }

        async void ApproveApplicationClicked(object sender, EventArgs args)
        {
            var imageButton = sender as ImageButton;

            var result = await Application.Current.MainPage.DisplayPromptAsync("Approve Applications", "Input comments");

            if (result != null)
            {
                QuotationApprovalModel model = imageButton.CommandParameter as QuotationApprovalModel;
                vm.OnApproveApplicationCommand(model.Id, result);
            }
        }
    }
}
