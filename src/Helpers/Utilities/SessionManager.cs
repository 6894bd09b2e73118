/*
 * Keeps the logged-in employee in a static field, backed by tokens in secure storage and a local
 * database row. StartUserSession stores the tokens and login flag, replaces the stored employee
 * rows with the one from the response, and then sets the field. EndUserSession clears the field,
 * deletes the rows and blanks the stored values. UpdateManager reloads the field after a restart
 * when the stored flag is 1.
 */
using System;
using static DaltaLio.Models.Auth.AuthDtos;
using DaltaLio.Models.Common;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DaltaLio.Helpers.Utilities
{
    public static class SessionManager
    {
        private static EmployeeDetailsModel _loggedInEmployee;

        public static async void UpdateManager()
        {
            var loggedIn = await SecureStorage.GetAsync("is_logged_in");

            // Reloads only when nothing is cached and the flag is exactly 1; the empty text
            // written by EndUserSession fails this check.
            if (_loggedInEmployee == null && loggedIn == "1")
                UpdateUserSessionDetails();
        }

        public static async void UpdateUserSessionDetails()
        {
            _loggedInEmployee = await App.Database.GetByIdAsync<EmployeeDetailsModel>("");
        }

        public static async Task StartUserSession(LoginResponse response)
        {
            await SecureStorage.SetAsync("oauth_token", response.AuthToken);
            await SecureStorage.SetAsync("refresh_token", response.RefreshToken);
            await SecureStorage.SetAsync("is_logged_in", "1");

            // Old rows are deleted first, so only this login's employee stays stored.
            await App.Database.DeleteAllAsync<EmployeeDetailsModel>();
            await App.Database.CreateAsync(response.UserModel.EmployeeDetails);

            _loggedInEmployee = response.UserModel.EmployeeDetails;

        }

        public static async Task EndUserSession()
        {
            _loggedInEmployee = null;

            await App.Database.DeleteAllAsync<EmployeeDetailsModel>();

            await SecureStorage.SetAsync("oauth_token", "");
            await SecureStorage.SetAsync("refresh_token", "");
            await SecureStorage.SetAsync("is_logged_in", "");
        }

        /// <summary>
        /// Reflects only the in-memory field, not the flag in secure storage.
        /// </summary>
        public static bool IsLoggedIn
        {
            get { return _loggedInEmployee != null; }
        }

        public static EmployeeDetailsModel GetCurrentUser
        {
            get { return _loggedInEmployee; }
        }

        public static string GetCurrentUserCode
        {
            // Empty string when no one is logged in or when the code is null.
            get { return _loggedInEmployee?.Code ?? ""; }
        }

        public static string GetCurrentUserPersonalId
        {
            get { return _loggedInEmployee?.PersonalId ?? ""; }
        }

    } //end of SessionManager
} //end of namespace
