/*
 * Approve and reject handlers each prompt for comments, then pass an approve flag, the tapped
 * button's CommandParameter string and the comments to ProcessApprovalApplicationAction, which the
 * cell's owner sets.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApprovalCell : ViewCell
    {
        /// <summary>
        /// Gets true for approve or false for reject; if unset, clicks end after the prompt.
        /// </summary>
        public Action<bool, string, string> ProcessApprovalApplicationAction;

        public ApprovalCell()
		{
			InitializeComponent();
		}

        private async void ApproveApplicationClicked(object sender, EventArgs args)
        {
            var button = sender as ImageButton;
            var result = await Application.Current.MainPage.DisplayPromptAsync("Approve Application", "Input comments");
            // Null means the prompt was cancelled, so nothing is reported.
            if (result == null)
                return;
            
            // A non-string parameter yields null, which skips the callback.
            var claimId = button.CommandParameter as string;
            if (ProcessApprovalApplicationAction != null && claimId != null)
                ProcessApprovalApplicationAction.Invoke(true, claimId, result);
        }

        private async void RejectApplicationClicked(object sender, EventArgs args)
        {
            var button = sender as ImageButton;
            var result = await Application.Current.MainPage.DisplayPromptAsync("Reject Application", "Input comments");
            if (result == null)
                return;

            var claimId = button.CommandParameter as string;
            // Same path as approval except for the false flag.
            if (ProcessApprovalApplicationAction != null && claimId != null) 
                ProcessApprovalApplicationAction.Invoke(false, claimId,result);
        }
    }
}
