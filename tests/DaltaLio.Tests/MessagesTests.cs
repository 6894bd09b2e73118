/*
 * Tests for the messages inbox, tapped notifications and push token registration. Each test first
 * creates its own messages through HTTP calls to the backend, for example calendar invitations
 * made by Invite, and then drives the app on the simulated phone. Inbox and IsRead read the user's
 * notification list straight from the server, so read and delete actions are checked on the server
 * rather than only on screen. Notification taps are simulated through NotificationCenter on the
 * main thread. The push token test starts its own server instance and stops it in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using DaltaLio.Host;
using DaltaLio.RestApiClient;
using DaltaLio.Server;
using DaltaLio.ViewModels.General.Messages;
using DaltaLio.Views.General.Calendar;
using DaltaLio.Views.General.Dashboard.melranix;
using DaltaLio.Views.General.Messages;
using DaltaLio.Views.HR.Attendance.Submission;
using Microsoft.Extensions.DependencyInjection;
using Plugin.LocalNotification;
using Xamarin.Forms;
using Xunit;

namespace DaltaLio.Tests
{
    /// <summary>
    /// Morgan's inbox: each test first has the backend send the messages it reads, with titles of
    /// its own, as colleagues' invitations.
    /// </summary>
    public class MessagesTests : AppTest
    {
        [Fact]
        public void TheInboxListsTheNewestMessagesFirstAndLoadsMore()
        {
            // Creates one invitation more than a page holds; with a page size of 10, there are 11
            // titles, the first page shows titles 10 down to 1, and loading more brings titles[0].
            var titles = Enumerable.Range(0, RestClient.PAGE_SIZE + 1).Select(_ => Invite().Title).ToList();

            var vm = OpenInbox();
            Assert.Equal(Enumerable.Reverse(titles).Take(RestClient.PAGE_SIZE), vm.Messages.Select(m => m.Title));
            // The newest message has not been opened yet, so it must be unread.
            Assert.False(vm.Messages.First().IsRead);

            // The command is run on the main thread because it updates the bound collection.
            MainThread.Invoke(() => vm.LoadMoreItemsCommand.Execute(null));
            Assert.True(Phone.WaitFor(() => vm.Messages.Count > RestClient.PAGE_SIZE));
            Assert.Equal(titles[0], vm.Messages[RestClient.PAGE_SIZE].Title);
        }

        [Fact]
        public void SelectedOrAllMessagesAreMarkedReadOnlyWhenConfirmed()
        {
            var older = Invite();
            var newer = Invite();
            var vm = OpenInbox();
            // Turns on selection mode so that tapping items selects them instead of opening them.
            Assert.True(Phone.Tap("form_checked.png"));
            Phone.TapItem(0);
            Phone.TapItem(1);

            // Queues Cancel as the answer to the confirmation prompt, so nothing may be marked
            // read.
            Phone.Answers.Enqueue("Cancel");
            Assert.True(Phone.Tap("ic_top_read.png"));
            // Lets the app finish any pending work before the server is checked.
            Phone.Settle();
            Assert.False(IsRead(newer.Id) || IsRead(older.Id));

            var mark = PhoneHost.Log;
            Assert.True(Phone.Tap("ic_top_read.png"));
            Assert.True(SignInTests.Alerted(mark, "Messages: 2 message(s) marked as read."));
            Assert.True(IsRead(newer.Id) && IsRead(older.Id));
            Assert.True(vm.Messages.Take(2).All(m => m.IsRead && !m.IsSelected));

            // Adds a new unread message so that Select All has something left to mark.
            Invite();
            Assert.True(Phone.Tap("form_checked.png"));
            Assert.True(Phone.Tap("SELECT ALL"));
            Assert.True(Phone.Tap("ic_top_read.png"));
            Assert.True(SignInTests.Alerted(mark, "Read Multiple Message"));
            // Waits until every message returned by the server inbox is read.
            Assert.True(Phone.WaitFor(() => Inbox().All(n => (bool)n["IsRead"])));
        }

        [Fact]
        public void ArchivedMessagesLeaveTheInbox()
        {
            var kept = Invite();
            var deleted = Invite();
            var vm = OpenInbox();
            Assert.True(Phone.Tap("form_checked.png"));
            Phone.TapItem(0);

            var mark = PhoneHost.Log;
            Assert.True(Phone.Tap("ic_top_delete.png"));
            Assert.True(SignInTests.Alerted(mark, "Messages: 1 message(s) deleted."));
            // Checks the server inbox, then the screen, where the remaining message must now be
            // first.
            Assert.DoesNotContain(Inbox(), n => (int)n["Id"] == deleted.Id);
            Assert.Contains(Inbox(), n => (int)n["Id"] == kept.Id);
            Assert.Equal(kept.Title, vm.Messages.First().Title);
        }

        [Fact]
        public void TappingAMessageReadsItAndOpensWhatItRefersTo()
        {
            var invitation = Invite();
            OpenInbox();

            Phone.TapItem(0);
            Expect<CalendarActivityDetailsPage>();
            See(invitation.Subject);
            // Opening the message must mark it read on the server.
            Assert.True(Phone.WaitFor(() => IsRead(invitation.Id)));

            var token = Backend.Token("morgan", "morgan123");
            // Creates a change shift request for a date one day past the invitations; it produces
            // an approval message for another user.
            Backend.Call(token, HttpMethod.Post, "/ess/attendance/changeshift", new JsonObject
            {
                ["ShiftDate"] = DateTime.Today.AddDays(401).ToString("yyyy-MM-dd"), ["ShiftName"] = "S1", ["Reason"] = "Opened from a message", ["IsDraft"] = false
            });
            // Restarts the phone so a different user can sign in from a fresh app.
            Phone.Stop();
            Start();
            LogIn("jordan", "jordan123");
            Phone.Tap("Messages");
            Expect<MessagesPage>();
            Assert.True(Phone.WaitFor(() => Phone.Describe().Contains("Change shift request waiting for your approval")));
            Phone.TapItem(0);
            Expect<ChangeShiftDetailsPage>();
            See("Opened from a message");
            // The APPROVE button shows the request opened as an approval.
            See("APPROVE");
        }

        [Fact]
        public void ATappedNotificationOpensItsDocumentOrItsFile()
        {
            var invitation = Invite();
            LogIn("morgan", "morgan123");

            // The returning data joins the resource id and a number with the "<!!>" separator; the
            // number differs between the calendar and leave cases.
            Tap(new NotificationRequest { NotificationId = 71, ReturningData = invitation.Activity + "<!!>12" });
            Expect<CalendarActivityDetailsPage>();
            See(invitation.Subject);
            Phone.Back();
            Expect<DashboardPage>();

            // A submitter's own leave opens as theirs to cancel, not as an approval.
            var leave = ApprovalAttachmentTests.ServerCalls.ApplyLeave("morgan", ApprovalAttachmentTests.ServerCalls.FreeWeekday());
            Tap(new NotificationRequest { NotificationId = 74, ReturningData = leave + "<!!>1" });
            Expect<DaltaLio.Views.HR.Leave.Submission.LeaveDetailsPage>();
            See("Cancel Leave");
            Phone.Back();
            Expect<DashboardPage>();

            var file = Path.Combine(PhoneHost.DataFolder, "payslip.pdf");
            File.WriteAllText(file, "%PDF-1.4");
            var mark = PhoneHost.Log;
            // A notification whose data is a file path should open that file, and a missing path
            // leads to a different alert.
            Tap(new NotificationRequest { NotificationId = 72, ReturningData = file });
            Assert.True(SignInTests.Alerted(mark, "open " + file));
            Tap(new NotificationRequest { NotificationId = 73, ReturningData = file + ".gone" });
            Assert.True(SignInTests.Alerted(mark, "open file " + file + ".gone"));
        }

        [Fact]
        public void ThePushTokenIsKeptAndSentOnceSignedIn()
        {
            // Port 0 lets the system choose a free port; ServerApp.Address gives the actual
            // address typed into the login form.
            var server = ServerApp.Build(new[] { "--urls", "http://127.0.0.1:0" });
            server.StartAsync().Wait();
            try
            {
                var sam = server.Services.GetRequiredService<Store>().UserByCode("E1001");
                Start();
                // A token pushed before sign-in must not reach the server until the user has
                // signed in.
                Phone.PushToken("token-before-login");
                Phone.Type("Username", "sam");
                Phone.Type("Password", "sam123");
                Phone.Type("IP Address", ServerApp.Address(server));
                Phone.Tap("reloadCompanies");
                Phone.Settle();
                Assert.Null(sam["FcmToken"]);

                Phone.Tap("SIGN IN");
                Expect<DashboardPage>();
                Assert.True(Phone.WaitFor(() => (string)sam["FcmToken"] == "token-before-login"));
                Phone.PushToken("token-renewed");
                // A renewed token is forwarded while the user stays signed in.
                Assert.True(Phone.WaitFor(() => (string)sam["FcmToken"] == "token-renewed"));
            }
            finally
            {
                server.StopAsync().Wait();
            }
        }

        /// <summary>
        /// Each access creates a new Backend for the test server.
        /// </summary>
        Backend Backend => new Backend(ServerUrl);

        /// <summary>
        /// Alex invites Morgan to an activity of its own, which puts an invitation in Morgan's inbox.
        /// </summary>
        (int Id, string Activity, string Subject, string Title) Invite()
        {
            // A random subject lets the test find its own invitation among messages left by
            // earlier tests.
            var subject = "Meeting " + Guid.NewGuid().ToString("N").Substring(0, 8);
            var start = DateTime.Today.AddDays(400).AddHours(10);
            Backend.Call(Backend.Token("alex", "alex123"), HttpMethod.Post, "/ess/calendar/activity", new JsonObject
            {
                ["Subject"] = subject, ["StartDate"] = start.ToString("s"), ["EndDate"] = start.AddHours(1).ToString("s"),
                ["Attendees"] = new JsonArray("E1004"), ["IsDraft"] = false
            });
            // First throws if the invitation is not in the inbox when the list is read.
            var message = Inbox().First(n => (string)n["Title"] == "Invitation: " + subject);
            // ResourceId is returned as the activity that notifications refer to.
            return ((int)message["Id"], (string)message["ResourceId"], subject, "Invitation: " + subject);
        }

        /// <summary>
        /// Only the first 100 notifications are read, so messages beyond them are not seen by
        /// IsRead or the read checks.
        /// </summary>
        JsonArray Inbox() => (JsonArray)Backend.Call(Backend.Token("morgan", "morgan123"), HttpMethod.Get, "/notifications?pageSize=100", null)["results"];

        bool IsRead(int id) => Inbox().Any(n => (int)n["Id"] == id && (bool)n["IsRead"]);

        MessagesViewModel OpenInbox()
        {
            LogIn("morgan", "morgan123");
            Assert.True(Phone.Tap("Messages"));
            var vm = (MessagesViewModel)Expect<MessagesPage>().BindingContext;
            // Waits until the refresh has ended and at least one message is loaded; Settle then
            // lets the list finish rendering.
            Assert.True(Phone.WaitFor(() => !vm.IsRefreshing && vm.Messages.Count > 0));
            Phone.Settle();
            return vm;
        }

        /// <summary>
        /// The notification shows on the phone and the person taps it.
        /// </summary>
        static void Tap(NotificationRequest notification)
        {
            // Shows the notification first and then taps it on the main thread, the order a person
            // would follow.
            NotificationCenter.Current.Show(notification).Wait();
            MainThread.Invoke(() => NotificationCenter.Current.Tap(notification));
        }
    }
}
