/*
 * Serves the dashboard, profile, lookup lists and employee details through one ProfileClient. The
 * profile status, profile details, image upload and profile update calls short-circuit when
 * Constants.DEMO_GRADE is set and hand null to BaseResponse.Empty. The dashboard and the lookup
 * lists always go to the client. GetEmployeeDetails works differently: it reads a locally stored
 * record through App.Database, refreshes three of its fields from the server when it can, saves
 * it, and returns that local copy.
 */
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dashboard;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.MyProfile;
using DaltaLio.Models.General.Workforce;
using DaltaLio.RestApiClient.General;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace DaltaLio.Repository.General
{
    /// <summary>
    /// Internal to its assembly, since it has no access modifier.
    /// </summary>
    class ProfileRepository
    {
        private readonly ProfileClient profileClient;

        public ProfileRepository()
        {
            this.profileClient = new ProfileClient();
        }
        public async Task<BaseResponse<UserDashboardModel>> GetDashboardDetails()
        {
            return await profileClient.GetDashboard();
        }

        public async Task<BaseResponse<UpdateProfileModel>> GetUpdateProfileStatus()
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<UpdateProfileModel>.Empty(null);
            }
            return await profileClient.GetProfileUpdateStatus();
        }

        public async Task<BaseResponse<ProfileModel>> GetEmployeeProfileDetails()
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<ProfileModel>.Empty(null);
            }
            return await profileClient.GetEmployeeProfileDetails();
        }

        /// <summary>
        /// In the demo branch imageData is never sent.
        /// </summary>
        public async Task<BaseResponse<ProfileModel>> UpdateProfileImage(byte[] imageData)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<ProfileModel>.Empty(null);
            }
            return await profileClient.UpdateProfileImage(imageData);
        }

        /// <summary>
        /// The lookup lists below have no demo branch and return the client's response unchanged.
        /// </summary>
        public async Task<BaseResponse<List<ReligionModel>>> GetReligionList()
        {
            return await profileClient.GetReligionList();
        }

        public async Task<BaseResponse<List<GenderModel>>> GetGenderList()
        {
            return await profileClient.GetGenderList();
        }

        public async Task<BaseResponse<List<RaceModel>>> GetRaceList()
        {
            return await profileClient.GetRaceList();
        }

        public async Task<BaseResponse<List<MaritalStatusModel>>> GetMaritalStatusList()
        {
            return await profileClient.GetMaritalStatusList();
        }

        public async Task<BaseResponse<List<NationalityModel>>> GetNationalityList()
        {
            return await profileClient.GetNationalityList();
        }

        public async Task<BaseResponse<List<CountryModel>>> GetCountryList()
        {
            return await profileClient.GetCountryList();
        }

        public async Task<BaseResponse<List<BloodTypeModel>>> GetBloodTypeList()
        {
            return await profileClient.GetBloodTypeList();
        }

        public async Task<BaseResponse<List<DisabilityModel>>> GetDisabilityList()
        {
            return await profileClient.GetDisabilityList();
        }

        public async Task<BaseResponse<EmployeeDetailsModel>> GetEmployeeDetails()
        {
            // The local record is read before the server call, so it is available even when that
            // call fails.
            EmployeeDetailsModel loggedInUser = await App.Database.GetByIdAsync<EmployeeDetailsModel>("");
            try
            {
                BaseResponse<EmployeeDetailsModel> response = await profileClient.GetEmployeeDetails();
                // All three checks must pass; if no local record exists, the fetched data is
                // neither saved nor returned.
                if (response.Success && response.Data != null && loggedInUser != null)
                {
                    // Only Code, Name and ProfilePhoto are copied; other local fields keep their
                    // stored values.
                    loggedInUser.Code = response.Data.Code;
                    loggedInUser.Name = response.Data.Name;
                    loggedInUser.ProfilePhoto = response.Data.ProfilePhoto;
                    await App.Database.UpdateAsync(loggedInUser);
                }
            } catch (Exception) { }
            // The result carries the local object, updated in place when the refresh succeeded,
            // never response.Data itself.
            return BaseResponse<EmployeeDetailsModel>.Empty(loggedInUser);
        }

        public async Task<BaseResponse<ProfileModelDto>> UpdateProfile(ProfileModelDto requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<ProfileModelDto>.Empty(null);
            }
            return await profileClient.UpdateProfile(requestDto);
        }
    }
}
