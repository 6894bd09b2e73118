/*
 * Handles the approve and reject buttons of an attendance-approval list cell. Each button asks for
 * comments in a prompt on the app's main page. It then passes the Id of the record bound to the
 * button's CommandParameter, along with the comments, to the view model supplied at construction.
 * Cancelling the prompt sends nothing.
 */
using DaltaLio.ViewModels.HR.Attendance.Approval;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.Attendance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttendanceApprovalCell : ViewCell
    {
        /// <summary>
        /// This is the cell's only route back to the approval logic.
        /// </summary>
        private readonly AttendanceApprovalViewModel viewModel;

        public AttendanceApprovalCell(AttendanceApprovalViewModel viewModel)
        {
            InitializeComponent();

            this.viewModel = viewModel;
        }

        private async void RejectApplicationClicked(object sender, System.EventArgs args)
        {
            // The prompt appears before the sender is checked, so it shows even when the button
            // carries no record.
            string comments = await Application.Current.MainPage.DisplayPromptAsync("Reject Application", "Input comments");

            var button = sender as ImageButton;
            if (button != null && button.CommandParameter != null)
            {
                var attendanceCommand = button.CommandParameter as Models.HR.Attendance.AttendanceApprovalStatusModel;

                // The prompt returns null on cancel, which aborts the action, while an empty entry
                // is still sent.
                if (comments == null)
                    return;

                viewModel.OnRejectApplicationCommand(attendanceCommand.Id, comments);
            }
        }

        /// <summary>
        /// This mirrors the reject handler but calls the approve command.
        /// </summary>
        private async void ApproveApplicationClicked(object sender, System.EventArgs args)
        {
            string comments = await Application.Current.MainPage.DisplayPromptAsync("Approve Application", "Input comments");

            var button = sender as ImageButton;
            if (button != null && button.CommandParameter != null)
            {
                var attendanceCommand = button.CommandParameter as Models.HR.Attendance.AttendanceApprovalStatusModel;

                if (comments == null)
                    return;

                viewModel.OnApproveApplicationCommand(attendanceCommand.Id, comments);
            }
        }
    }
}
