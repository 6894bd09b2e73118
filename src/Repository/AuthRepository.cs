/*
 * Handles sign-in, sign-out, password changes and the profile photo for the signed-in employee,
 * combining AuthClient calls with the local database and SessionManager. Login builds a
 * LoginResponse from fixed demo data or from the server, starts the user session from it, and then
 * pushes the FCM token through WorkforceRepository. The other methods read the stored employee
 * back through GetLoginEmployee, which broadcasts SessionExpired when no record is stored. When
 * Constants.DEMO_GRADE is set, Login and ForgotPassword answer locally instead of calling the
 * server.
 */
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Utilities;
using static DaltaLio.Models.Auth.AuthDtos;
using DaltaLio.Models.Auth.ChangePassword;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.RestApiClient;
using DaltaLio.Repository.General;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DaltaLio.Repository
{
    public class AuthRepository
    {
        private readonly AuthClient authClient;

        public AuthRepository()
        {
            authClient = new AuthClient();
        }

        /// <summary>
        /// Returns whether sign-in succeeded. In both modes the session is started first and the
        /// FCM token update runs after it.
        /// </summary>
        public async Task<bool> Login(LoginRequestDto requestDto)
        {
            EmployeeDetailsModel employee = new EmployeeDetailsModel();
            bool isSuccess = false;
            LoginResponse loginResponse;
            if (Constants.DEMO_GRADE)
            {
                // Demo mode checks the request against one fixed user name and password pair, and
                // builds the demo employee below whether or not the check passes.
                if (requestDto.UserName == "sysadmin" && requestDto.Password == "sysadmin")
                {
                    isSuccess = true;
                }
                else
                {
                    isSuccess = false;
                }

                employee = new EmployeeDetailsModel
                {
                    Name = "Sam Rivera",
                    PersonalId = "SG-HO19",
                    Code = "HO19"
                };
                loginResponse = new LoginResponse
                {
                    UserModel = new UserModel
                    {
                        EmployeeDetails = employee
                    }
                };
            }
            else
            {
                var response = await authClient.Login(requestDto);
                loginResponse = response.Data;
                employee = response.Data.UserModel.EmployeeDetails;
                // The employee object here is the one inside response.Data, so copying the user Id
                // onto it also changes what StartUserSession receives through loginResponse.
                employee.Id = response.Data.UserModel.Id;
                isSuccess = response != null;
            }
            await SessionManager.StartUserSession(loginResponse);
            var workforceRepository = new WorkforceRepository();
            await workforceRepository.UpdateFcmToken();
            return isSuccess;
        }

        /// <summary>
        /// Reads the stored employee record. A null result also sends the SessionExpired message on
        /// MessagingCenter before null is returned to the caller.
        /// </summary>
        public async Task<EmployeeDetailsModel> GetLoginEmployee()
        {
            var data = await App.Database.GetByIdAsync<EmployeeDetailsModel>("");
            if (data == null)
            {
                MessagingCenter.Send(this, "SessionExpired", "");
            }
            return data;
        }

        public async Task<BaseResponse<List<string>>> GetDatabases()
        {
            return await authClient.GetDatabases();
        }

        /// <summary>
        /// Saves the new photo on the stored employee and then refreshes the session copy. When no
        /// employee is stored, it writes nothing and returns null.
        /// </summary>
        public async Task<EmployeeDetailsModel> UpdateEmployeeImage(byte[] profilePhoto)
        {
            var loggedInEmployee = await GetLoginEmployee();
            if (loggedInEmployee != null)
            {
                loggedInEmployee.ProfilePhoto = profilePhoto;
                await App.Database.UpdateAsync(loggedInEmployee);
                SessionManager.UpdateUserSessionDetails();
            }

            return loggedInEmployee;
        }

        /// <summary>
        /// The server logout is tried only while logged in, using Id 0 when no current user is
        /// available. Any exception from that call is dropped, and the finally block ends the local
        /// session in every case.
        /// </summary>
        public async Task LoggedOutEmployee()
        {
            try
            {
                if (SessionManager.IsLoggedIn)
                {
                    var id = SessionManager.GetCurrentUser?.Id ?? 0;
                    await authClient.Logout(id);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                await SessionManager.EndUserSession();
            }
        }

        public async Task<BaseResponse<string>> ChangePassword(ChangePasswordDtos requestDto)
        {
            var response = await authClient.ChangePassword(requestDto);
            return response;
        }

        /// <summary>
        /// In demo mode this returns an empty response around a new EmailModel without calling the
        /// server; ChangePassword above has no such branch.
        /// </summary>
        public async Task<BaseResponse<EmailModel>> ForgotPassword(EmailDto requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<EmailModel>.Empty(new EmailModel());
            }
            var response = await authClient.ForgotPassword(requestDto);
            return response;
        }
    }
}
