/*
 * Loads the leave-application page's markup and binds its named controls to fields of the partial
 * ApplyLeavePage class, so the class's other code can read and drive the date, leave-type,
 * half-day, clinic, illness, reason, comment and attachment controls. The markup must be loaded
 * before any lookup runs. Warning CS1591, about missing XML documentation, is off for this file
 * and restored at its end.
 */
#pragma warning disable CS1591

using Xamarin.Forms;

namespace DaltaLio.Views.HR.Leave.Create {
    public partial class ApplyLeavePage : global::Xamarin.Forms.ContentPage {
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private void __InitComponentRuntime() {
            // Builds the visual tree and registers the markup's element names, which the
            // FindByName calls below search, so this call must come first.
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::DaltaLio.Views.HR.Leave.Create.ApplyLeavePage));
            // Each string must match the element's name in the markup exactly, and the type
            // argument must match that element's type.
            fromDatePicker = this.FindByName<global::Xamarin.Forms.DatePicker>("fromDatePicker");
            fromDateLabel = this.FindByName<global::Xamarin.Forms.Label>("fromDateLabel");
            toDatePicker = this.FindByName<global::Xamarin.Forms.DatePicker>("toDatePicker");
            toDateLabel = this.FindByName<global::Xamarin.Forms.Label>("toDateLabel");
            LeaveTypePicker = this.FindByName<global::Xamarin.Forms.Picker>("LeaveTypePicker");
            LeaveTypeRemainingLabel = this.FindByName<global::Xamarin.Forms.Label>("LeaveTypeRemainingLabel");
            HalfDayField = this.FindByName<global::Xamarin.Forms.Grid>("HalfDayField");
            // The app's own control types are resolved the same way as the built-in Xamarin.Forms
            // ones.
            checkboxSelection = this.FindByName<global::DaltaLio.Controls.Buttons.CustomCheckboxView>("checkboxSelection");
            HalfDayIndicatorField = this.FindByName<global::DaltaLio.Controls.Create.HR.HRCreateItemView>("HalfDayIndicatorField");
            HalfDayLeaveTypePicker = this.FindByName<global::Xamarin.Forms.Picker>("HalfDayLeaveTypePicker");
            ClinicField = this.FindByName<global::DaltaLio.Controls.Create.HR.HRCreateItemView>("ClinicField");
            ClinicPicker = this.FindByName<global::Xamarin.Forms.Picker>("ClinicPicker");
            IllnessField = this.FindByName<global::DaltaLio.Controls.Create.HR.HRCreateItemView>("IllnessField");
            IllnessPicker = this.FindByName<global::Xamarin.Forms.Picker>("IllnessPicker");
            ReasonField = this.FindByName<global::DaltaLio.Controls.Create.HR.HRCreateItemView>("ReasonField");
            LeaveReasonPicker = this.FindByName<global::Xamarin.Forms.Picker>("LeaveReasonPicker");
            ReasonWarningLabel = this.FindByName<global::Xamarin.Forms.Label>("ReasonWarningLabel");
            AdditionalCommentField = this.FindByName<global::DaltaLio.Controls.Create.HR.HRCreateItemView>("AdditionalCommentField");
            AttachmentField = this.FindByName<global::Xamarin.Forms.Label>("AttachmentField");
            // The attachment list, the count of further attachments and the add button are bound
            // last.
            AttachmentsView = this.FindByName<global::DaltaLio.ListItems.Attachment.AttachmentView>("AttachmentsView");
            AttachmentCount = this.FindByName<global::DaltaLio.ListItems.Attachment.MoreAttachmentView>("AttachmentCount");
            AddAttachmentView = this.FindByName<global::DaltaLio.ListItems.Attachment.AddAttachmentView>("AddAttachmentView");
        }
    }
}
#pragma warning restore CS1591
