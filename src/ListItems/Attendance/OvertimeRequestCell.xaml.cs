/*
 * List cell for an overtime request that relays taps on its image buttons through MessagingCenter,
 * leaving the delete or update to a subscriber.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Models.HR.Attendance;


namespace DaltaLio.ListItems.Attendance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OvertimeRequestCell : ViewCell
    {
        public OvertimeRequestCell()
        {
            InitializeComponent();
        }

        private void Delete_Clicked(object sender, EventArgs e)
        {
            var button = sender as ImageButton;
            // Only the GuId is sent; a CommandParameter that isn't an OvertimeRequestModel makes
            // the cast null and this line throws.
            MessagingCenter.Send(this, "DeleteOvertimeRequest", (button.CommandParameter as OvertimeRequestModel).GuId);
        }

        private void Update_Clicked(object sender, EventArgs e)
        {
            var button = sender as ImageButton;
            // The whole model is sent; a parameter of another type arrives as null instead of
            // throwing.
            MessagingCenter.Send(this, "UpdateOvertimeRequest", button.CommandParameter as OvertimeRequestModel);
        }
    }
}
