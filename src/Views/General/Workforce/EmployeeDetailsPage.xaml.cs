/*
 * Shows one employee's details page. The constructor builds a view model from the passed model's
 * code and binds it. The tap handlers read phone numbers and the company email from the view
 * model's ProfileModel and pass them to the scheme helpers to place a call, open WhatsApp or start
 * an email. A tab handler switches between three sections by the tapped layout's ClassId. The
 * handlers read vm.ProfileModel without null checks, so it must be filled before any tap.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.ViewModels.General.Workforce;
using DaltaLio.Models.Common;
using DaltaLio.Helpers.Utilities;
using DaltaLio.Helpers.Constants;

namespace DaltaLio.Views.General.Workforce
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeDetailsPage : ContentPage
    {
        public EmployeeDetailsPageViewModel vm;
        EmployeeDetailsModel Data;
        public EmployeeDetailsPage(EmployeeDetailsModel data)
        {
            InitializeComponent();

            // The view model receives only data.Code, while the full model is kept in Data.
            BindingContext = vm = new EmployeeDetailsPageViewModel(data.Code);
            Data = data;
            // The button in CTABtnsView is routed to the emergency-contact call.
            CTABtnsView.BtnWithImgClicked += (sender, args) =>
            {
                Emergency_Call_Tapped(sender, args);
            };
        }
         
        public async void Call_Tapped(object sender, EventArgs e)
        {
            SchemeUtilities.PlacePhoneCall(vm.ProfileModel.PersonalInformation.PersonalContactNumber);
        }

        public void Whats_Tapped(object sender, EventArgs e)
        {
            SchemeUtilities.OpenWhatsApp(vm.ProfileModel.PersonalInformation.PersonalContactNumber);
        }

        public void Email_Tapped(object sender, EventArgs e)
        {
            // The subject is the app name in square brackets followed by a space, and the body is
            // empty.
            SchemeUtilities.SendEmail(vm.ProfileModel.EmploymentInformation.CompanyEmail, $"[{Constants.APP_NAME}] ", "");
        }
        
        public void Emergency_Call_Tapped(object sender, EventArgs e)
        {
            SchemeUtilities.PlacePhoneCall(vm.ProfileModel.EmergencyInformation.EmergencyContactNumber);
        }

        public void OnProfileTabTapped(object sender, EventArgs e)
        {
            // The sender must be a StackLayout, or the cast throws. A ClassId other than the three
            // names hides every section and greys every label.
            string classId = ((StackLayout)sender).ClassId;

            // For example, ClassId "emergency" turns that label black and shows its underline and
            // section, while the other two are greyed and hidden.
            label_employment.TextColor = classId == "employment" ? Color.Black : Color.Gray;
            label_emergency.TextColor =   classId == "emergency" ? Color.Black : Color.Gray;
            label_personal.TextColor =    classId == "personal" ? Color.Black : Color.Gray;

            boxview_employment.IsVisible = (classId == "employment");
            boxview_emergency.IsVisible = (classId == "emergency");
            boxview_personal.IsVisible = (classId == "personal");

            stack_employment.IsVisible = (classId == "employment");
            stack_emergency.IsVisible = (classId == "emergency");
            stack_personal.IsVisible = (classId == "personal");
        }
    }
}
