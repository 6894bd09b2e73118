/*
 * Wraps the server's authentication and database-list endpoints on top of RestClient's generic
 * GET, POST and PUT helpers. Each method sends one request and takes the deserialized
 * BaseResponse. It throws TypeLoadException with the server's Message when Success is false, or
 * with a fixed text when no object came back. Callers therefore only ever receive a response whose
 * Success is true.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using static DaltaLio.Models.Auth.AuthDtos;
using DaltaLio.Models.Auth.ChangePassword;
using DaltaLio.Models.Dtos;

namespace DaltaLio.RestApiClient
{
    public class AuthClient:RestClient
    {
        private const string BaseAuthURL = "/auth/";
        private const string LoginURL = BaseAuthURL + "login";
        /// <summary>
        /// The {0} slot takes the id passed to Logout; Id 42 gives "/auth/logout/42", and the base
        /// URL is prefixed later in RestClient.
        /// </summary>
        private const string LogoutURL = BaseAuthURL + "logout/{0}";
        private const string ChangePasswordURL = BaseAuthURL + "changepassword";
        private const string ForgotPasswordURL = BaseAuthURL + "forgotpassword";
        private const string GetDatabasesURL = "/menus/databases";


        public async Task<BaseResponse<List<string>>> GetDatabases()
        {
            var response = await GetGenericAsync<BaseResponse<List<string>>>(GetDatabasesURL);

            // A null response reaches this check after a 401, because HandleErrorResponse only
            // broadcasts SessionExpired and returns in that case, so the caller sees the fixed
            // text here.
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something Went Wrong!");
            }

            return response;
        }

        public async Task<BaseResponse<LoginResponse>> Login(LoginRequestDto requestDto)
        {
            var response = await PostGenericAsync<BaseResponse<LoginResponse>>(LoginURL, requestDto);
          
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something Went Wrong!");
            }

            return response;
        }

        /// <summary>
        /// Returns only the HTTP success flag of a plain GET on the login path; the body is never
        /// read and nothing is thrown here.
        /// </summary>
        public async Task<bool> GetCompanies()
        {
            var response = await GetAsync(LoginURL);

            return response.IsSuccessStatusCode;
        }

        public async Task<BaseResponse<string>> ChangePassword(ChangePasswordDtos passwordDtos)
        {
            var response = await PutGenericAsync<BaseResponse<string>>(ChangePasswordURL, passwordDtos);

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null? response.Message:"Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<EmailModel>> ForgotPassword(EmailDto emailDtos)
        {
            var response = await PostGenericAsync<BaseResponse<EmailModel>>(ForgotPasswordURL, emailDtos);

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }
        public async Task<BaseResponse<string>> Logout(int Id)
        {
            // Passing null as the body makes PutAsync send the PUT with no content at all.
            var response = await PutGenericAsync<BaseResponse<string>>(string.Format(LogoutURL,Id), null);

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }
    }
}
