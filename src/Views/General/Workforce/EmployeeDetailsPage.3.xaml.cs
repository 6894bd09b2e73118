/*
 * Code-behind for a page that shows a profile's personal and employment fields and dials emergency
 * contacts. After the XAML loads, the constructor adds one label per profile property to two stack
 * layouts and keeps the page's view model. The labels bind to that view model through the
 * inherited BindingContext, and the tap handler reads its ProfileModel to choose which number to
 * call.
 */
using DaltaLio.ViewModels.General.Workforce;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.General.Workforce
{
	// Learn more about making custom code visible in the Xamarin.Forms previewer
	// by visiting https://aka.ms/xamarinforms-previewer
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class EmployeeDetailsPage : ContentPage
	{
		EmployeeDetailsPageViewModel viewModelObject;
		public EmployeeDetailsPage()
		{
			InitializeComponent();
			// Must follow InitializeComponent, which assigns the named stack_personal and
			// stack_employment layouts; otherwise AddBoundLabel skips every row.
			AddInformationRows();
			// The cast expects BindingContext to already hold an EmployeeDetailsPageViewModel; any
			// other type throws InvalidCastException.
			viewModelObject = (EmployeeDetailsPageViewModel)this.BindingContext;
		} 

		private void AddInformationRows()
		{
			AddBoundLabel(stack_personal, "ProfileModel.PersonalInformation.FullName");
			AddBoundLabel(stack_personal, "ProfileModel.PersonalInformation.DateOfBirth");
			AddBoundLabel(stack_personal, "ProfileModel.PersonalInformation.Age");
			AddBoundLabel(stack_personal, "ProfileModel.PersonalInformation.Gender");
			AddBoundLabel(stack_personal, "ProfileModel.PersonalInformation.Race");
			AddBoundLabel(stack_personal, "ProfileModel.PersonalInformation.Religion");
			AddBoundLabel(stack_personal, "ProfileModel.PersonalInformation.MaritalStatus");
			AddBoundLabel(stack_personal, "ProfileModel.PersonalInformation.Nationality");
			AddBoundLabel(stack_personal, "ProfileModel.PersonalInformation.CountryOfOrigin");
			AddBoundLabel(stack_personal, "ProfileModel.PersonalInformation.BloodGroup");
			AddBoundLabel(stack_personal, "ProfileModel.PersonalInformation.PersonalContactNumber");

			AddBoundLabel(stack_employment, "ProfileModel.EmploymentInformation.EmployeeId");
			AddBoundLabel(stack_employment, "ProfileModel.EmploymentInformation.JoinDate");
			AddBoundLabel(stack_employment, "ProfileModel.EmploymentInformation.Company");
			AddBoundLabel(stack_employment, "ProfileModel.EmploymentInformation.Branch");
		}

		/// <summary>
		/// Each label binds its Text to a path relative to its inherited BindingContext and is
		/// appended, so rows appear in call order.
		/// </summary>
		private static void AddBoundLabel(StackLayout container, string path)
		{
			if (container == null)
				return;
			var label = new Label();
			label.SetBinding(Label.TextProperty, new Binding(path));
			container.Children.Add(label);
		}

		private void Emergency_Call_Tapped(object sender, System.EventArgs e)
		{

			// ClassId tells the two emergency buttons apart; a ClassId other than emergency_btn1
			// or emergency_btn2 does nothing.
			string buttonName = ((AppCompat.Custom.Button)sender).ClassId.ToString();
			var profile = viewModelObject.ProfileModel;
			// A null profile, a null EmergencyInformation, or an empty number skips the call.
			if (buttonName == "emergency_btn1" && !string.IsNullOrEmpty(profile?.EmergencyInformation?.EmergencyContactNo1))
			{
				// The number is prefixed with "tel:" so the platform opens its dialer with that
				// number.
				Device.OpenUri(new System.Uri("tel:" + profile.EmergencyInformation.EmergencyContactNo1));
			}
			else if(buttonName == "emergency_btn2" && !string.IsNullOrEmpty(profile?.EmergencyInformation?.EmergencyContactNo2))
			{
				Device.OpenUri(new System.Uri("tel:" + viewModelObject.ProfileModel.EmergencyInformation.EmergencyContactNo2));
			}
		}
	}
}
