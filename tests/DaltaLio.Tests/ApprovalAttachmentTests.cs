using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json.Nodes;
using DaltaLio.Host;
using DaltaLio.Views;
using DaltaLio.Views.Common;
using DaltaLio.Views.HR.Leave;
using DaltaLio.Views.HR.Leave.Create;
using DaltaLio.Views.HR.Leave.Submission;
using Plugin.LocalNotification;
using Xamarin.Essentials;
using Xunit;

namespace DaltaLio.Tests
{
    public class ApprovalAttachmentTests : AppTest
    {
        /// <summary>
        /// The password follows the seeded rule of name plus "123", the same rule Send uses when it
        /// logs in.
        /// </summary>
        void OpenMySubmissions(string user)
        {
            LogIn(user, user + "123");
            Assert.True(Phone.Tap("Absence"));
            Expect<LeaveOptionPage>();
            Assert.True(Phone.Tap("My Submission"));
            Expect<LeaveSubmissionPage>();
        }

        void OpenApplyLeave()
        {
            LogIn();
            Assert.True(Phone.Tap("Absence"));
            Expect<LeaveOptionPage>();
            Assert.True(Phone.Tap("Apply Leave"));
            Expect<ApplyLeavePage>();
        }

        [Fact]
        public void ApprovalProgressShowsEachLevelWithItsRemarks()
        {
            // Morgan applies through the API and Jordan approves the first level. To approve, the
            // test looks for the row in Jordan's own approval list whose DocId matches the leave
            // id and uses that row's Id.
            var id = ServerCalls.ApplyLeave("morgan", ServerCalls.FreeWeekday());
            var approval = ServerCalls.Send("jordan", HttpMethod.Get, "/ess/approval/leaves/self")["results"].AsArray()
                .First(row => row["DocId"].ToString() == id)["Id"];
            ServerCalls.Send("jordan", HttpMethod.Put, $"/ess/approval/{approval}/approve", new { remarks = "Fine by me" });

            OpenMySubmissions("morgan");
            // Taps the first row of Morgan's submissions and expects it to open the leave that was
            // just applied.
            Assert.True(Phone.TapItem(0));
            Expect<LeaveDetailsPage>();
            Assert.True(Phone.Tap("View Details >"));
            Expect<ApprovalProgressDetailPage>();

            var shown = Phone.Describe();
            Assert.Contains("Approval Process", shown);
            // The [\s\S]* parts match across line breaks, so the pattern checks the order: level 1
            // is approved by Jordan and has the remark, and after it comes level 2, pending with
            // Alex.
            Assert.Matches(@"Level 1\s+Approved\s+Approver:\s+Jordan Blake[\s\S]*Fine by me[\s\S]*Level 2\s+Pending\s+Approver:\s+Alex Tan", shown);
        }

        [Fact]
        public void ALeavesAttachmentsAreListedViewedAndDownloaded()
        {
            // Two files are attached. The details page lists only route.txt and puts the other
            // file behind "+1 More".
            ServerCalls.ApplyLeave("sam", ServerCalls.FreeWeekday(), ("route.txt", "Office to airport"), ("receipt.txt", "Taxi RM 42.50"));
            OpenMySubmissions("sam");
            Assert.True(Phone.TapItem(0));
            Expect<LeaveDetailsPage>();
            See("route.txt");

            Assert.True(Phone.Tap("+1 More"));
            Expect<AttachmentListPage>();
            See("receipt.txt");
            // Row 1 is the second attachment, receipt.txt.
            Assert.True(Phone.TapItem(1));
            Expect<AttachmentViewerPage>();
            Assert.True(Phone.Tap("ic_download.png"));

            var file = Path.Combine(PhoneHost.DataFolder, "downloads", "receipt.txt");
            Assert.True(Phone.WaitFor(() => File.Exists(file)));
            Assert.Equal("Taxi RM 42.50", File.ReadAllText(file));
            Assert.Contains(NotificationCenter.Current.Shown, n => n.Description == "receipt.txt");
        }

        [Fact]
        public void APhotoAndAPickedFileGoWithTheLeave()
        {
            var photo = Path.Combine(Path.GetTempPath(), "daltalio-tests", "desk.png");
            var note = Path.Combine(Path.GetTempPath(), "daltalio-tests", "doctor-note.txt");
            File.WriteAllText(photo, "PNG bytes");
            File.WriteAllText(note, "Rest for one day");
            OpenApplyLeave();

            StandIn.CameraPhotos.Enqueue(photo);
            Assert.True(Phone.Tap("Take Photo"));
            StandIn.PickedFiles.Enqueue(note);
            Assert.True(Phone.Tap("Attach File"));
            See("+1 More");
            // This queued "Cancel" answers the prompt that Save as Draft shows.
            Phone.Answers.Enqueue("Cancel");
            Assert.True(Phone.Tap("Save as Draft"));
            Expect<LeaveOptionPage>();

            // Reads the first draft on page one with page size one, which is expected to be the
            // one just saved.
            var draft = ServerCalls.Send("sam", HttpMethod.Get, "/ess/absence/employeeleaveapplications?pageSize=1&pageNumber=1")["results"][0];
            // The server returns each attachment as base64, so the test decodes it back to the
            // written text.
            var files = draft["AttachmentList"].AsArray().ToDictionary(f => f["FileName"].ToString(), f => Encoding.UTF8.GetString(Convert.FromBase64String(f["Attachment"].ToString())));
            Assert.Equal("Rest for one day", files["doctor-note.txt"]);
            // The camera file is renamed and only its IMG_ prefix and .png suffix are fixed, so
            // the test matches on those.
            Assert.Equal("PNG bytes", files.Single(f => f.Key.StartsWith("IMG_") && f.Key.EndsWith(".png")).Value);
        }

        [Fact]
        public void ARefusedPermissionAddsNothingAndOffersTheSettings()
        {
            OpenApplyLeave();
            // A file is queued so that, if the refusal were ignored, the picker would add a .tmp
            // file, which the last assert would catch.
            StandIn.PermissionAnswers["StorageWrite"] = PermissionStatus.Denied;
            StandIn.PickedFiles.Enqueue(Path.GetTempFileName());
            try
            {
                // The log count is taken before the tap, so only an entry written after the tap
                // counts.
                var settingsOpened = Logged("permission settings");
                Phone.Answers.Enqueue("Go to Settings");
                Assert.True(Phone.Tap("Attach File"));
                Assert.True(Phone.WaitFor(settingsOpened));
                var declined = Logged("alert Permission: Please allow media and photo permission to continue. -> Cancel");
                Phone.Answers.Enqueue("Cancel");
                Assert.True(Phone.Tap("Take Photo"));
                Assert.True(Phone.WaitFor(declined));
            }
            finally
            {
                // StandIn is static and shared across the run, so it is reset even when an assert
                // above fails.
                StandIn.PermissionAnswers.Remove("StorageWrite");
                StandIn.PickedFiles.Clear();
            }
            Assert.DoesNotContain(".tmp", Phone.Describe());
        }

        /// <summary>
        /// Whether the device has recorded the entry once more since this was called (the log is
        /// shared by every test of the run).
        /// </summary>
        internal static Func<bool> Logged(string entry)
        {
            // For example, if the entry has been logged twice before this call, the returned check
            // is true only once the count reaches three.
            var before = PhoneHost.Log.Count(e => e == entry);
            return () => PhoneHost.Log.Count(e => e == entry) > before;
        }

        /// <summary>
        /// What other people and earlier sessions leave on the server, sent straight to it.
        /// </summary>
        internal static class ServerCalls
        {
            static readonly Random random = new Random();

            public static JsonNode Send(string user, HttpMethod method, string path, object body = null)
            {
                // Each call makes a new client and logs in again as the given user, so a test can
                // act as several people in turn.
                using var http = new HttpClient { BaseAddress = new Uri(ServerUrl) };
                var login = http.PostAsJsonAsync("/auth/login", new { username = user, password = user + "123", database = "DaltaLio" }).Result;
                var request = new HttpRequestMessage(method, path) { Content = body == null ? null : JsonContent.Create(body) };
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", JsonNode.Parse(login.Content.ReadAsStringAsync().Result)["data"]["authToken"].ToString());
                var reply = JsonNode.Parse(http.SendAsync(request).Result.Content.ReadAsStringAsync().Result);
                // A reply whose success flag is false fails the test and shows the server's
                // message.
                Assert.True((bool)reply["success"], reply["message"]?.ToString());
                return reply["data"];
            }

            /// <summary>
            /// A weekday far enough ahead that no other test's leave falls on it.
            /// </summary>
            public static DateTime FreeWeekday()
            {
                // The day is picked between 100 and 2099 days ahead. A Saturday moves forward two
                // days and a Sunday one day, so both land on the following Monday.
                var day = DateTime.Today.AddDays(100 + random.Next(2000));
                return day.DayOfWeek == DayOfWeek.Saturday ? day.AddDays(2) : day.DayOfWeek == DayOfWeek.Sunday ? day.AddDays(1) : day;
            }

            /// <summary>
            /// Submits a day of unpaid leave with the given text files attached; returns its id.
            /// </summary>
            public static string ApplyLeave(string user, DateTime day, params (string Name, string Text)[] files)
            {
                // When the body is serialized to JSON, the byte arrays are written as base64.
                var attachments = files.Select(f => new { FileName = f.Name, Attachment = Encoding.UTF8.GetBytes(f.Text) });
                return Send(user, HttpMethod.Post, "/ess/absence/employeeleaveapplications",
                    new { LeaveType = "UL", LeaveStartDate = day, LeaveEndDate = day, Reason = "Family matters", IsDraft = false, AttachmentList = attachments })["Id"].ToString();
            }
        }
    }
}
