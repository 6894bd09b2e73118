/*
 * Builds the employee details form in code as a vertical stack holding an employment group and an
 * emergency-contact group of text entries. Each entry comes from CreateBoundEntry and is bound
 * two-way to a path under ProfileModel, resolved against whatever BindingContext the returned view
 * inherits.
 */
using Plugin.Messaging;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using DaltaLio.ViewModels.General.Workforce;
using DaltaLio.Models.General.MyProfile;
using System.Dynamic;
using DaltaLio.ViewModels;

namespace DaltaLio.Views.General.Workforce
{
    public partial class EmployeeDetailsPage : ContentPage
    {
        #region Member Methods - Private

        private View CreateEmployeeDetailsFields()
        {
            var employmentFields = new StackLayout();
            employmentFields.Children.Add(CreateBoundEntry("ProfileModel.EmploymentInformation.Branch"));
            employmentFields.Children.Add(CreateBoundEntry("ProfileModel.EmploymentInformation.Department"));
            employmentFields.Children.Add(CreateBoundEntry("ProfileModel.EmploymentInformation.Division"));
            employmentFields.Children.Add(CreateBoundEntry("ProfileModel.EmploymentInformation.Position"));
            employmentFields.Children.Add(CreateBoundEntry("ProfileModel.EmploymentInformation.Section"));
            employmentFields.Children.Add(CreateBoundEntry("ProfileModel.EmploymentInformation.CompanyEmail"));

            var workContactNumberEntry = CreateBoundEntry("ProfileModel.EmploymentInformation.WorkContactNumber");
            // Visibility comes from IsPhoneNumberVisible on the same context, so this entry hides
            // when that value is false while its text binding stays active.
            workContactNumberEntry.SetBinding(VisualElement.IsVisibleProperty, "IsPhoneNumberVisible");
            employmentFields.Children.Add(workContactNumberEntry);

            employmentFields.Children.Add(CreateBoundEntry("ProfileModel.EmploymentInformation.ReportToEmployee"));
            employmentFields.Children.Add(CreateBoundEntry("ProfileModel.EmploymentInformation.ReportToPosition"));

            var emergencyFields = new StackLayout();
            emergencyFields.Children.Add(CreateBoundEntry("ProfileModel.EmergencyInformation.EmergencyContactPerson"));
            emergencyFields.Children.Add(CreateBoundEntry("ProfileModel.EmergencyInformation.EmergencyContactNumber"));
            emergencyFields.Children.Add(CreateBoundEntry("ProfileModel.EmergencyInformation.Relationship"));

            // The order children are added sets the on-screen order, so employment fields appear
            // above the emergency fields.
            var layout = new StackLayout();
            layout.Children.Add(employmentFields);
            layout.Children.Add(emergencyFields);
            return layout;
        }

        private static Entry CreateBoundEntry(string path)
        {
            var entry = new Entry();
            // TwoWay writes edits back into the model property. The path is resolved only at
            // runtime, so a misspelled path leaves the entry empty rather than throwing.
            entry.SetBinding(Entry.TextProperty, path, BindingMode.TwoWay);
            return entry;
        }

        #endregion
    }
}
