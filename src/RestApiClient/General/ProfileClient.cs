/*
 * Serves the employee self-service profile screens. It covers dashboard data for the user and the
 * employee, the profile approval status and the user's own profile. It also loads the lookup lists
 * used by profile forms (religion, gender, race, marital status, nationality, country, blood type,
 * disability) and sends updates to the profile and its photo. Every method awaits one inherited
 * GET or PUT and returns the BaseResponse envelope only when it is non-null and Success is true.
 * Any other result throws TypeLoadException with the server's Message, or a generic retry text
 * when no envelope came back. The class is internal, so only code in the same assembly can call
 * it.
 */
using DaltaLio.Models.Common;
using DaltaLio.Models.Dashboard;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.MyProfile;
using DaltaLio.Models.General.Workforce;
using DaltaLio.Models.Main;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DaltaLio.RestApiClient.General
{
    internal class ProfileClient : RestClient
    {
        #region *** Network API "End-Point" variables ***

        const string BaseTeamsURL = "/ess/teams";

        /// <summary>
        /// The plain dashboard path and its /employee variant are separate endpoints; GetDashboard
        /// uses the first and GetEmployeeDetails the second, each with its own model type.
        /// </summary>
        const string DashboardDataURL = "/ess/teams/dashboard";
        const string EmployeeDashboardDataURL = "/ess/teams/dashboard/employee";

        /// <summary>
        /// This path is read with a GET by GetProfileUpdateStatus, not written to.
        /// </summary>
        const string UpdateProfileStatusURL = "/ess/teams/update/approval";

        const string EmployeeProfileDetailsURL = "/ess/teams/self";
        const string UpdateEmployeeImageURL = "/ess/teams/self/photo";
        const string ReligionListURL = "/ess/teams/religion";
        const string GenderListURL = "/ess/teams/gender";
        const string RaceListURL = "/ess/teams/race";
        const string MaritalStatusListURL = "/ess/teams/maritalstatus";
        const string NationalityListURL = "/ess/teams/nationality";
        const string CountryListURL = "/ess/teams/country";
        const string BloodTypeListURL = "/ess/teams/bloodtype";
        const string DisabilityListURL = "/ess/teams/disability";

        const string UpdateProfileURL = "/ess/teams/employee";

        #endregion

        #region Methods

        public async Task<BaseResponse<UserDashboardModel>> GetDashboard()
        {
            // Wrapping the constant in an interpolated string yields the same text, so the request
            // path is exactly /ess/teams/dashboard with no query string.
            var responseData = await GetGenericAsync<BaseResponse<UserDashboardModel>>($"{DashboardDataURL}");

            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        public async Task<BaseResponse<UpdateProfileModel>> GetProfileUpdateStatus()
        {
            // Success must still be true here, so a Success false reply about approval state
            // reaches the caller as an exception rather than a model.
            var responseData = await GetGenericAsync<BaseResponse<UpdateProfileModel>>($"{UpdateProfileStatusURL}");

            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        /// <summary>
        /// Reads the /self profile into a ProfileModel, the same model type that UpdateProfileImage
        /// returns.
        /// </summary>
        public async Task<BaseResponse<ProfileModel>> GetEmployeeProfileDetails()
        {
            var responseData = await GetGenericAsync<BaseResponse<ProfileModel>>($"{EmployeeProfileDetailsURL}");

            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        public async Task<BaseResponse<ProfileModel>> UpdateProfileImage(byte[] imageData)
        {
            // The image bytes go in a dictionary under the key profilePhoto, so the PUT body is an
            // object with one profilePhoto member; how the bytes are encoded is left to the
            // inherited PutGenericAsync.
            var dic = new Dictionary<string, byte[]>
            {
                { "profilePhoto", imageData }
            };
            var responseData = await PutGenericAsync<BaseResponse<ProfileModel>>($"{UpdateEmployeeImageURL}", dic);

            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        /// <summary>
        /// Each lookup method below has the same shape: a GET to its fixed path with no parameters,
        /// returning a list of the matching model. An empty list still passes the check as long as
        /// Success is true.
        /// </summary>
        public async Task<BaseResponse<List<ReligionModel>>> GetReligionList()
        {
            var responseData = await GetGenericAsync<BaseResponse<List<ReligionModel>>>($"{ReligionListURL}");
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        public async Task<BaseResponse<List<GenderModel>>> GetGenderList()
        {
            var responseData = await GetGenericAsync<BaseResponse<List<GenderModel>>>($"{GenderListURL}");
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        public async Task<BaseResponse<List<RaceModel>>> GetRaceList()
        {
            var responseData = await GetGenericAsync<BaseResponse<List<RaceModel>>>($"{RaceListURL}");
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }
        public async Task<BaseResponse<List<MaritalStatusModel>>> GetMaritalStatusList()
        {
            var responseData = await GetGenericAsync<BaseResponse<List<MaritalStatusModel>>>($"{MaritalStatusListURL}");
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }
        public async Task<BaseResponse<List<NationalityModel>>> GetNationalityList()
        {
            var responseData = await GetGenericAsync<BaseResponse<List<NationalityModel>>>($"{NationalityListURL}");
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        public async Task<BaseResponse<List<CountryModel>>> GetCountryList()
        {
            var responseData = await GetGenericAsync<BaseResponse<List<CountryModel>>>($"{CountryListURL}");
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        public async Task<BaseResponse<List<BloodTypeModel>>> GetBloodTypeList()
        {
            var responseData = await GetGenericAsync<BaseResponse<List<BloodTypeModel>>>($"{BloodTypeListURL}");
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        public async Task<BaseResponse<List<DisabilityModel>>> GetDisabilityList()
        {
            var responseData = await GetGenericAsync<BaseResponse<List<DisabilityModel>>>($"{DisabilityListURL}");
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }


        public async Task<BaseResponse<EmployeeDetailsModel>> GetEmployeeDetails()
        {
            // Reads the employee variant of the dashboard, so the payload is EmployeeDetailsModel
            // rather than UserDashboardModel.
            var responseData = await GetGenericAsync<BaseResponse<EmployeeDetailsModel>>($"{EmployeeDashboardDataURL}");

            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        public async Task<BaseResponse<ProfileModelDto>> UpdateProfile(ProfileModelDto requestDto)
        {
            // The DTO is sent whole as the PUT body, and the response payload is read back as the
            // same ProfileModelDto type.
            var responseData = await PutGenericAsync<BaseResponse<ProfileModelDto>>($"{UpdateProfileURL}", requestDto);
            if (responseData == null || !responseData.Success)
                throw new System.TypeLoadException(responseData != null ? responseData.Message : "Something went wrong. Please try again.");
            return responseData;
        }

        #endregion
    }
}
