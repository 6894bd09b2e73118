/*
 * A list cell whose delete and update image buttons take the TimesheetItemModel bound as their
 * CommandParameter and broadcast it through MessagingCenter, so whichever subscriber listens does
 * the actual delete or update.
 */
using DaltaLio.Models;
using DaltaLio.Models.HR;
using DaltaLio.Models.HR.EmpProjectTimesheet;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.ListItems.HR.Attendance
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmpProjectTimesheetRequestCell : ViewCell
    {
        public EmpProjectTimesheetRequestCell()
        {
            InitializeComponent();
        }
        void Delete_Clicked(object sender, System.EventArgs e)
        {
            ImageButton imageButton = sender as ImageButton;
            var model = imageButton.CommandParameter as TimesheetItemModel;
            // Deletion sends only the item's GuId; subscribers must register with this cell type
            // as sender and string as argument.
            MessagingCenter.Send<EmpProjectTimesheetRequestCell, string>(this, "DeleteTimesheetRequest", model.GuId);
        }
        void Update_Clicked(object sender, System.EventArgs e)
        {
            ImageButton imageButton = sender as ImageButton;
            var model = imageButton.CommandParameter as TimesheetItemModel;
            // Update sends the whole model, so subscribers must register with TimesheetItemModel
            // as the argument type.
            MessagingCenter.Send<EmpProjectTimesheetRequestCell, TimesheetItemModel>(this, "UpdateTimesheetRequest", model);
        }
    }
}
