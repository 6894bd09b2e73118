/*
 * Loads and exposes the profile of one employee, chosen by the code passed to the constructor, and
 * shows the phone number only when that profile has emergency information.
 */
using DaltaLio.Models.General.MyProfile;
using DaltaLio.Repository;
using DaltaLio.Repository.General;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.Generic;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.General.Workforce
{
    public class EmployeeDetailsPageViewModel : BaseViewModel
    {
        readonly WorkforceRepository teamsRepository;
        ProfileModel profileModel;
        private string empCode;
        public List<ProfileModel.PersonalInformationDto> profileDetails;

        public ProfileModel ProfileModel
        {
            set { SetProperty(ref profileModel, value); }
            get { return profileModel; }
        }
        private bool isPhoneNumberVisible;
        public bool IsPhoneNumberVisible
        {
            set { SetProperty(ref isPhoneNumberVisible, value); }
            get { return isPhoneNumberVisible; }
        }

        public Action<ResourceClient<object>> GetDataActions;

        public EmployeeDetailsPageViewModel(string _empCode)
        {
            teamsRepository = new WorkforceRepository();
            empCode = _empCode;
            // Started without awaiting, so ProfileModel stays null until the response arrives;
            // failures are only written to the console.
            LoadProfileDetails();
        }

        public async void LoadProfileDetails()
        {
            try
            {

                var response = await teamsRepository.GetEmployeeProfileDetails(empCode);
                ProfileModel = response.Data;
                // A null Data makes this line throw, and the catch below logs it.
                IsPhoneNumberVisible = ProfileModel.EmergencyInformation != null;
                return;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

        }
    }
}
