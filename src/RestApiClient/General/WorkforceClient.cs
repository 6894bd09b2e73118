/*
 * Calls the team endpoints to list employees, read one employee's profile, and store an FCM token,
 * through RestClient's GET and PUT helpers. All three methods treat a null or unsuccessful
 * response the same way, by throwing TypeLoadException.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using DaltaLio.Helpers;
using static DaltaLio.Models.Auth.AuthDtos;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.General.MyProfile;
using DaltaLio.RestApiClient.General;
using Newtonsoft.Json;

namespace DaltaLio.RestApiClient.General
{
    public class WorkforceClient : RestClient
    {
        private const string BaseTeamsURL = "/ess/teams";
        private const string EmployeeDetailsURL = "/ess/teams/employee";
        private const string UpdateFCMURL = "/ess/teams/fcmtoken";

        public async Task<BaseResponse<PaginatedListResponse<EmployeeDetailsModel>>> GetEmployeeList(string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<EmployeeDetailsModel>>>(BaseTeamsURL + "?" + queryParams);

            // Unlike ResourceMediaClient, a failed response is not wrapped in ApiErrorException.
            // The server's Message becomes the exception text, and only a null response gets the
            // generic text.
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<ProfileModel>> GetEmployeeProfileDetails(string empCode)
        {
            // The code is added as a path segment, so code A12 gives /ess/teams/employee/A12.
            var response = await GetGenericAsync<BaseResponse<ProfileModel>>(EmployeeDetailsURL + "/" + empCode);

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }
        
        public async Task<BaseResponse<string>> UpdateToken(string token)
        {
            // The token is sent by PUT to /ess/teams/fcmtoken, in a body with the single key
            // FCMToken.
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("FCMToken", token);
            var response = await PutGenericAsync<BaseResponse<string>>(UpdateFCMURL, data);

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }
    }
}
