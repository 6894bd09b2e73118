/*
 * Shows the employment details of a profile as read-only labels inside a Frame. The constructor
 * builds the XAML layout and then attaches a binding path to each label. The labels stay empty
 * until the hosting view calls SetBindingFromParent with a view model. At that point every path
 * resolves against that view model.
 */
using DaltaLio.ViewModels.General.MyProfile;
using Xamarin.CommunityToolkit.Effects;
using DaltaLio.Helpers;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Models.General.MyProfile;
using Xamarin.Essentials;
using FFImageLoading.Forms;

namespace DaltaLio.Views.MyProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmploymentPage : Frame
    {
        public EmploymentPage()
        {
            // This must come first because it creates the label fields; binding before it would
            // dereference null.
            InitializeComponent();
            SetEmploymentBindings();
        }

        public void SetBindingFromParent(MyProfilePageViewModel viewModel)
        {
            // Assigning the context makes every binding set in the constructor resolve at once;
            // assigning a different view model later re-resolves them against the new one.
            BindingContext = viewModel;
        }

        /// <summary>
        /// Paths are relative to the BindingContext, which the hosting view hands on through
        /// SetBindingFromParent and which must expose ProfileModel. A misspelled path fails
        /// silently and leaves the label empty.
        /// </summary>
        private void SetEmploymentBindings()
        {
            // No converter or format string is given, so values such as JoinDate and MonthlySalary
            // show as the binding engine's default text for them.
            label_employment_empid.SetBinding(Label.TextProperty, "ProfileModel.EmploymentInformation.EmployeeId");
            label_employment_class.SetBinding(Label.TextProperty, "ProfileModel.EmploymentInformation.Classifications");
            label_employment_grade.SetBinding(Label.TextProperty, "ProfileModel.EmploymentInformation.Grade");
            label_employment_reporttopos.SetBinding(Label.TextProperty, "ProfileModel.EmploymentInformation.ReportToPosition");
            label_employment_leavegroup.SetBinding(Label.TextProperty, "ProfileModel.EmploymentInformation.LeaveGroup");
            label_employment_claimgroup.SetBinding(Label.TextProperty, "ProfileModel.EmploymentInformation.ClaimGroup");
            label_employment_workgroup.SetBinding(Label.TextProperty, "ProfileModel.EmploymentInformation.WorkgroupGroup");
            label_employment_payroll.SetBinding(Label.TextProperty, "ProfileModel.EmploymentInformation.PayrollGroup");
            label_employment_company.SetBinding(Label.TextProperty, "ProfileModel.EmploymentInformation.Company");
            label_employment_department.SetBinding(Label.TextProperty, "ProfileModel.EmploymentInformation.Department");
            label_employment_pos.SetBinding(Label.TextProperty, "ProfileModel.EmploymentInformation.Position");
            label_employment_compemail.SetBinding(Label.TextProperty, "ProfileModel.EmploymentInformation.CompanyEmail");
            label_employment_joindate.SetBinding(Label.TextProperty, "ProfileModel.EmploymentInformation.JoinDate");
            label_employment_monthlysalary.SetBinding(Label.TextProperty, "ProfileModel.EmploymentInformation.MonthlySalary");
        }
    }
}
