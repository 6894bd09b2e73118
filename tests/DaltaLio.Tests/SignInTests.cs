/*
 * Drives the app's sign-in, session and password screens through the phone host against the server
 * at ServerUrl, and checks the results on screen, in SecureStorage, in the local database and on
 * the server. Each test begins with Start or LogIn from the base class and acts through Phone.
 * Dialogs are awaited by taking PhoneHost.Log as a mark and then calling Alerted. The Backend
 * class calls the same server directly over HTTP to get tokens, end sessions or restore data
 * without going through the phone. Tests that change shared state, such as a password or the
 * static session timeout, set it back in a finally block.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using DaltaLio.Helpers;
using DaltaLio.Host;
using DaltaLio.Models.Common;
using DaltaLio.Views.Auth;
using DaltaLio.Views.Auth.ChangePassword;
using DaltaLio.Views.General.Dashboard.melranix;
using DaltaLio.Views.General.Dashboard.SelsaVik;
using DaltaLio.Views.General.Messages;
using DaltaLio.Views.Main;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static DaltaLio.Helpers.Enums.CustomerEnum;

namespace DaltaLio.Tests
{
    public class SignInTests : AppTest
    {
        [Fact]
        public void DaltaLioSignsInAgainstTheTypedServerAndKeepsTheSession()
        {
            LogIn("sam", "sam123");

            Expect<DashboardPage>();
            See("Sam Rivera - E1001");
            // The server typed at login is stored as base_url, and is_logged_in holds "1" while a
            // session is active.
            Assert.Equal(ServerUrl, SecureStorage.GetAsync("base_url").Result);
            Assert.Equal("1", SecureStorage.GetAsync("is_logged_in").Result);
        }

        [Fact]
        public void SelsaVikSignsInAgainstItsServer()
        {
            LogIn("jordan", "jordan123", CustomerEnumType.SELSAVIK);

            Expect<WCDashboardPage>();
        }

        [Fact]
        public void AnEmptyFieldOrAWrongPasswordKeepsTheLoginPage()
        {
            // One mark serves every later check in this test, because Alerted counts matches for
            // each text separately, so an earlier dialog with a different text cannot satisfy it.
            Start();
            var mark = PhoneHost.Log;
            // Only the username is filled in, so the first tap has to stop at the required-fields
            // check.
            Phone.Type("Username", "sam");
            Phone.Tap("SIGN IN");
            Assert.True(Alerted(mark, "Login: Please fillup all required fields."));

            Phone.Type("Password", "wrong");
            Phone.Type("IP Address", ServerUrl);
            // The company list is reloaded from the typed server before signing in, and Settle
            // lets that finish before the next tap.
            Phone.Tap("reloadCompanies");
            Phone.Settle();
            Phone.Tap("SIGN IN");
            Assert.True(Alerted(mark, "Login: Invalid user name or password."));
            Assert.IsType<LoginPage>(Expect<LoginPage>());
            // The failed attempt must not leave the session flag set.
            Assert.NotEqual("1", SecureStorage.GetAsync("is_logged_in").Result);
        }

        [Fact]
        public void TheCompanyDatabasesComeFromTheTypedServerAndTheChosenOneIsChecked()
        {
            Start();
            Phone.Type("Username", "alex");
            Phone.Type("Password", "alex123");
            Phone.Type("IP Address", ServerUrl);
            Phone.Tap("reloadCompanies");
            Phone.Settle();
            var picker = Expect<LoginPage>().FindByName<Picker>("companyPicker");
            // The picker lists the databases the server returns, and the first one is shown as
            // chosen.
            Assert.Equal(new[] { "DaltaLio", "DaltaLio_Training", "SelsaVik" }, picker.Items);
            See("DaltaLio");

            // The picker's own dialog chooses the item.
            var mark = PhoneHost.Log;
            picker.SelectedItem = "DaltaLio_Training";
            Phone.Tap("SIGN IN");
            // The server refuses alex on the training database, and the message names the database
            // in upper case.
            Assert.True(Alerted(mark, "no access to company database 'DALTALIO_TRAINING'"));
            Phone.Settle();
            picker.SelectedItem = "SelsaVik";
            Phone.Tap("SIGN IN");
            Expect<DashboardPage>();
            See("Alex Tan - E1003");
        }

        [Fact]
        public void ARestartWithASavedSessionOpensTheMainPage()
        {
            LogIn();

            // Restart has already stopped the old phone, so only the returned host is stopped, in
            // finally so it happens even when an assertion fails.
            var again = Restart();
            try
            {
                Expect<DashboardPage>();
                Assert.IsType<MainPage>(Application.Current.MainPage);
                See("Sam Rivera - E1001");
                // Only the start of the greeting is matched.
                See("Good ");
            }
            finally
            {
                again.Stop();
            }
        }

        [Fact]
        public void ForgotPasswordSendsTheResetToAKnownEmail()
        {
            Start();
            Phone.Type("IP Address", ServerUrl);
            Phone.Tap("reloadCompanies");
            Phone.Settle();
            Assert.True(Phone.Tap("Forgot Password?"));
            Expect<ForgotPasswordPage>();
            var mark = PhoneHost.Log;
            // Three submissions cover an empty email, an unknown email and a known one; only the
            // last one returns to the login page.
            Phone.Tap("SUBMIT");
            Assert.True(Alerted(mark, "Error: Please enter an email"));
            Phone.Type("Email", "nobody@mail.example");
            Phone.Tap("SUBMIT");
            Assert.True(Alerted(mark, "Error: No account uses the email address 'nobody@mail.example'."));

            Phone.Type("Email", "sam.rivera@mail.example");
            Phone.Tap("SUBMIT");
            Assert.True(Alerted(mark, "Success: A link to reset your password was sent to sam.rivera@mail.example."));
            Expect<LoginPage>();
        }

        [Fact]
        public void ChangePasswordChecksTheOldOneAndTheNewOneSignsIn()
        {
            LogIn("morgan", "morgan123");
            try
            {
                Phone.Menu();
                Phone.Tap("Change Password");
                Expect<ChangePasswordPage>();
                var mark = PhoneHost.Log;
                // Each rule is checked in turn: a wrong old password, a confirmation that differs,
                // and a new password with no upper-case letter, before a valid change.
                ChangePassword("wrong", "N3w-pass!", "N3w-pass!");
                Assert.True(Alerted(mark, "Error: The current password is not correct."));
                ChangePassword("morgan123", "N3w-pass!", "N3w-pass");
                Assert.True(Alerted(mark, "Error: New Passwords don't match"));
                ChangePassword("morgan123", "newpass-1", "newpass-1");
                Assert.True(Alerted(mark, "Error: Your password must contain an upper letter."));

                ChangePassword("morgan123", "N3w-pass!", "N3w-pass!");
                Assert.True(Alerted(mark, "Success: Your password was changed."));
                // After the change, the server accepts only the new password.
                Assert.NotNull(Backend.Token("morgan", "N3w-pass!"));
                Assert.Null(Backend.Token("morgan", "morgan123"));
            }
            finally
            {
                // Whatever happened above, the password is set back to morgan123 through the
                // server so that other tests can still sign in as morgan. Both values are sent
                // encrypted. If the new password never took effect, Token returns null and nothing
                // is sent.
                var token = Backend.Token("morgan", "N3w-pass!");
                if (token != null)
                    Backend.Call(token, HttpMethod.Put, "/auth/changepassword", new JsonObject
                    {
                        ["oldPassword"] = EncryptionHelper.Encrypt("N3w-pass!"),
                        ["newPassword"] = EncryptionHelper.Encrypt("morgan123")
                    });
            }
        }

        [Fact]
        public void LogOutEndsTheSessionOnTheServerAndThePhone()
        {
            LogIn();
            // The token is read before logout so the server can be asked afterwards whether it
            // still accepts it.
            var token = SecureStorage.GetAsync("oauth_token").Result;

            Phone.Menu();
            Phone.Tap("Logout");
            Expect<LoginPage>();

            // Logout sets the stored values to empty strings rather than removing them, and it
            // clears the cached employee details.
            Assert.Equal("", SecureStorage.GetAsync("is_logged_in").Result);
            Assert.Equal("", SecureStorage.GetAsync("oauth_token").Result);
            Assert.Equal(0, App.Database.GetCount<EmployeeDetailsModel>().Result);
            // A 401 here shows that the session ended on the server and not only on the phone.
            Assert.Equal(401, Backend.Status(token, "/ess/teams/dashboard"));
            // A restart after logout has to land on the login page again.
            Restart().Stop();
            Expect<LoginPage>();
        }

        [Fact]
        public void AnExpiredSessionOnTheServerLogsThePhoneOut()
        {
            LogIn();
            // Ends the session on the server only and leaves the phone's stored token in place, so
            // the next server call made by the Messages tap gets the expiry dialog.
            Backend.Call(SecureStorage.GetAsync("oauth_token").Result, HttpMethod.Put, "/auth/logout/1", null);
            var mark = PhoneHost.Log;

            Phone.Tap("Messages");
            Assert.True(Alerted(mark, "Session Expired: Your session has expired, navigating to login page"));
            Expect<LoginPage>();
            Assert.Equal("", SecureStorage.GetAsync("is_logged_in").Result);
        }

        [Fact]
        public void AnIdleSessionTimesOutToTheLoginPage()
        {
            var timeout = InactivitySessionHelper.SessionTimeout;
            // SessionTimeout is static and shared between tests, so it is cut to two seconds here
            // and restored in finally.
            InactivitySessionHelper.SessionTimeout = TimeSpan.FromSeconds(2);
            try
            {
                // The mark is taken before LogIn so that a timeout dialog raised while LogIn is
                // still waiting is counted.
                var mark = PhoneHost.Log;
                LogIn();
                Assert.True(Alerted(mark, "Session Expired"));
                Expect<LoginPage>();
                Assert.Equal("", SecureStorage.GetAsync("oauth_token").Result);
            }
            finally
            {
                InactivitySessionHelper.SessionTimeout = timeout;
            }
        }

        /// <summary>
        /// Each access builds a new Backend on ServerUrl, and they all share the one static
        /// HttpClient.
        /// </summary>
        Backend Backend => new Backend(ServerUrl);

        /// <summary>
        /// Fills the three fields of the change-password page and submits; Settle lets the reply
        /// arrive before the caller checks the log.
        /// </summary>
        void ChangePassword(string old, string fresh, string confirm)
        {
            Phone.Type("Enter Old Password", old);
            Phone.Type("Enter New Password", fresh);
            Phone.Type("Confirm New Password", confirm);
            Assert.True(Phone.Tap("Submit"));
            Phone.Settle();
        }

        /// <summary>
        /// Starts the phone again on the same data folder, as a person reopening the app does.
        /// </summary>
        PhoneHost Restart()
        {
            Phone.Stop();
            // The new host reuses the old host's DataFolder, so what was saved there is seen
            // again, as on a reopened device.
            var again = PhoneHost.Start(new HostOptions { Customer = CustomerEnumType.DaltaLio, Server = ServerUrl, DataFolder = PhoneHost.DataFolder });
            again.Settle();
            return again;
        }

        /// <summary>
        /// Whether the device was asked something with the text since the log was as in mark.
        /// </summary>
        internal static bool Alerted(System.Collections.Generic.List<string> mark, string text) =>
            SpinWait.SpinUntil(() => PhoneHost.Log.Count(entry => entry.Contains(text)) > mark.Count(entry => entry.Contains(text)), 10000);
    }

    /// <summary>
    /// Calls to the backend stand-in from outside the phone: another person's or the company's side.
    /// </summary>
    class Backend
    {
        /// <summary>
        /// One HttpClient is shared by every Backend instance.
        /// </summary>
        static readonly HttpClient http = new HttpClient();
        readonly string _url;

        public Backend(string url)
        {
            _url = url;
        }

        public string Token(string user, string password)
        {
            // Always signs in to the DaltaLio database. The cast gives null when the reply has no
            // data or no authToken, as after a failed login.
            var reply = Send(null, HttpMethod.Post, "/auth/login", new JsonObject { ["username"] = user, ["password"] = password, ["database"] = "DaltaLio" });
            return (string)reply.Body["data"]?["authToken"];
        }

        public JsonNode Call(string token, HttpMethod method, string path, JsonNode body)
        {
            var reply = Send(token, method, path, body);
            // Any status other than 200 fails the test, with the reply body as the failure
            // message.
            Assert.True(reply.Status == 200, reply.Body?.ToJsonString());
            return reply.Body["data"];
        }

        public int Status(string token, string path) => Send(token, HttpMethod.Get, path, null).Status;

        (int Status, JsonNode Body) Send(string token, HttpMethod method, string path, JsonNode body)
        {
            var request = new HttpRequestMessage(method, _url + path);
            if (token != null)
                request.Headers.Add("Authorization", "bearer " + token);
            if (body != null)
                request.Content = new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json");
            // Sends synchronously and parses the body as JSON whatever the status, so Status and
            // Call also see error replies.
            var response = http.Send(request);
            return ((int)response.StatusCode, JsonNode.Parse(response.Content.ReadAsStringAsync().Result));
        }
    }
}
