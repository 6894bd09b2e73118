/*
 * List cell whose delete and update image buttons publish MessagingCenter messages about the item
 * they are bound to, leaving the actual deletion or edit to whichever subscriber listens.
 */
using DaltaLio.Models.HR.Attendance;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.HR.Attendance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OTChangeShiftListCell : ViewCell
    {
        public OTChangeShiftListCell()
        {
            InitializeComponent();
        }

        private void Delete_Clicked(object sender, EventArgs e)
        {
            var cell = sender as ImageButton;
            // The button's CommandParameter must hold an OTChangeShiftItemModel; only its Guid is
            // sent, with this cell as sender.
            MessagingCenter.Send(this, "DeleteOTCSRequest", (cell.CommandParameter as OTChangeShiftItemModel).Guid);
        }

        private void Update_Clicked(object sender, EventArgs e)
        {
            var cell = sender as ImageButton;
            // Unlike delete, the whole model is sent.
            MessagingCenter.Send(this, "UpdateOTCSRequest", cell.CommandParameter as OTChangeShiftItemModel);
        }
    }
}
