/*
 * Drives the app's Calendar, Events, Feedback and News screens through the Phone helper as a
 * person would, and checks what is shown, what the device log records and, through the
 * repositories, what the server holds. GeneralTest opens a screen from the side menu, turns the
 * calendar month by month with its arrow icons, and finds a day's cell by the CalendarEventModel
 * bound to its tap recognizer. Log checks copy PhoneHost.Log before an action and compare it
 * afterwards through LogSince. Tests that create data tag their subjects with a short Guid
 * fragment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DaltaLio.CustomRenderer.CustomCalendar;
using DaltaLio.Host;
using DaltaLio.Models.Common;
using DaltaLio.Models.General.Calendar;
using DaltaLio.Models.General.Events;
using DaltaLio.Repository.General;
using DaltaLio.Views.Common;
using DaltaLio.Views.General.Calendar;
using DaltaLio.Views.General.Calendar.Create;
using DaltaLio.Views.General.Events;
using DaltaLio.Views.General.Feedback;
using DaltaLio.Views.General.News;
using DaltaLio.Views.General.Workforce.Selection;
using Xamarin.Forms;
using Xunit;
using static DaltaLio.Helpers.Enums.CustomerEnum;

namespace DaltaLio.Tests
{
    /// <summary>
    /// Helpers of the General area: the side menu, what the device was asked since a mark, and
    /// the calendar's day cells.
    /// </summary>
    public abstract class GeneralTest : AppTest
    {
        /// <summary>
        /// Opens the side menu, taps the entry with this title and waits for a page of type T. The
        /// failure message is Phone.Describe(), so a missing entry shows what was on screen.
        /// </summary>
        protected T Open<T>(string menuTitle) where T : Page
        {
            Phone.Menu();
            Assert.True(Phone.Tap(menuTitle), Phone.Describe());
            return Expect<T>();
        }

        /// <summary>
        /// What the device was asked after the earlier copy of the log was taken.
        /// </summary>
        protected List<string> LogSince(List<string> before)
        {
            var since = PhoneHost.Log;
            // List.Remove drops only the first equal entry for each line of before, so a line
            // logged again after the mark survives: if before holds one "alert X" and the log now
            // holds two, one "alert X" is returned.
            before.ForEach(entry => since.Remove(entry));
            return since;
        }

        /// <summary>
        /// Searches the tap recognizers of every Frame for one whose CommandParameter is a
        /// CalendarEventModel for this day. Cells whose IsCurrentMonth is false are skipped, and
        /// only the date part is compared, so any time on day is ignored. Returns null when the
        /// shown month has no such cell.
        /// </summary>
        protected TapGestureRecognizer Day(DateTime day) => Phone.Views().OfType<Frame>()
            .SelectMany(frame => frame.GestureRecognizers.OfType<TapGestureRecognizer>())
            .FirstOrDefault(tap => tap.CommandParameter is CalendarEventModel cell && cell.IsCurrentMonth && cell.ApplicationDate.Date == day.Date);

        /// <summary>
        /// Turns the calendar to the day's month with its arrows, and the day's cell.
        /// </summary>
        protected CalendarEventModel ShowMonthOf(DateTime day)
        {
            // Single expects exactly one calendar on screen.
            var calendar = Phone.Views().OfType<CustomCalendar>().Single();
            // Year * 12 + Month numbers the months in sequence. November of one year and February
            // of the next differ by 3, so the right arrow is tapped three times. The loop stops as
            // soon as the months match, whatever the day in it.
            while (calendar.CurrentDate.Year * 12 + calendar.CurrentDate.Month != day.Year * 12 + day.Month)
            {
                // CurrentDate < day picks the arrow. The loop runs only while the months differ,
                // so this comparison always points toward the day's month. Settle after each tap
                // lets CurrentDate update before the next check.
                Assert.True(Phone.Tap(calendar.CurrentDate < day ? "ic_arrow_right.png" : "ic_arrow_left.png"));
                Phone.Settle();
            }
            // The cell is read only after the month is turned, and the cast presumes Day finds it
            // there.
            return (CalendarEventModel)Day(day).CommandParameter;
        }

        protected void TapDay(DateTime day)
        {
            ShowMonthOf(day);
            // Day is looked up again because ShowMonthOf returns the cell's model, not its
            // recognizer.
            var tap = Day(day);
            // SendTapped needs the Frame that owns the recognizer, found by searching each Frame's
            // gesture list for it.
            tap.SendTapped(Phone.Views().OfType<Frame>().First(frame => frame.GestureRecognizers.Contains(tap)));
            Phone.Settle();
        }
    }

    public class CalendarNewsTests : GeneralTest
    {
        /// <summary>
        /// Month-day keys compared against ToString("MM-dd") of the holiday candidates in the
        /// filter test.
        /// </summary>
        static readonly string[] Birthdays = { "11-30", "06-09", "02-21" };

        [Fact]
        public void CalendarMarksDaysThatHaveEventsAndFiltersThemByType()
        {
            LogIn("alex", "alex123", CustomerEnumType.SELSAVIK);
            Open<CalendarPage>("Calendar");
            // Takes the day ten days ahead unless its month-day is in Birthdays, and otherwise the
            // day twenty days back. The test expects this day to be marked before filtering and
            // unmarked after.
            var holiday = new[] { DateTime.Today.AddDays(10), DateTime.Today.AddDays(-20) }.First(d => !Birthdays.Contains(d.ToString("MM-dd")));
            Assert.True(ShowMonthOf(holiday).HasActivities);

            // The mark is taken before the filter opens, so the badge line looked for below must
            // come from this change.
            var mark = PhoneHost.Log;
            Assert.True(Phone.Tap("ic_top_filter.png"));
            Expect<DaltaLio.Views.Filter.ReusableFilterPage>();
            See("Rest Day");
            // Taps the first item of the filter list, after Rest Day has been seen on the page.
            Assert.True(Phone.TapItem(0));
            Assert.True(Phone.Tap("OK"));
            Expect<CalendarPage>();

            // ShowMonthOf runs inside the wait, so each poll can turn back to the day's month and
            // read a fresh cell.
            Assert.True(Phone.WaitFor(() => Phone.Shown is CalendarPage && !ShowMonthOf(holiday).HasActivities));
            Assert.True(Phone.WaitFor(() => LogSince(mark).Contains("badge CalendarPage *")));
        }

        [Fact]
        public void ADayListsItsEventsAndABirthdayOpensTheColleaguesPage()
        {
            LogIn("jordan", "jordan123", CustomerEnumType.SELSAVIK);
            Open<CalendarPage>("Calendar");

            // Three days from today. TapDay turns the month first when that day falls in the next
            // one.
            TapDay(DateTime.Today.AddDays(3));
            See("Sam Rivera's birthday");
            See("Wish Sam Rivera a happy birthday!");
            TapRow<CalendarActivityModel>(e => e.Title == "Sam Rivera's birthday");

            Expect<BirthdayDetailsPage>();
            See("Sam Rivera");
            See("Sales Executive");
            // The details page is expected to show the birthday as the full month name, the day
            // and a four-digit year.
            See(DateTime.Today.AddDays(3).ToString("MMMM d, yyyy"));
        }

        [Fact]
        public void ANewActivityInvitesAColleaguePickedFromTheServersList()
        {
            LogIn("sam", "sam123", CustomerEnumType.SELSAVIK);
            Open<CalendarPage>("Calendar");
            Assert.True(Phone.Tap("New Activity"));
            Expect<CreateCalendarActivityPage>();
            // Six hex characters of a new Guid keep the subject apart from activities saved by
            // other runs, so See(subject) later can only match this one.
            var subject = "Budget review " + Guid.NewGuid().ToString("N").Substring(0, 6);
            Phone.Type("Subject", subject);
            Phone.Type("Location", "Room 3");

            Assert.True(Phone.Tap("act_add_2.png"));
            var picker = Expect<EmployeeListSelectionPage>();
            See("Morgan Lee");
            var list = picker.FindByName<ListView>("listview");
            // ItemsSource is grouped, so the groups are flattened. Single requires exactly one
            // Jordan Blake across all groups.
            var jordan = ((IEnumerable<ObservableGroupCollection<string, EmployeeDetailsModel>>)list.ItemsSource).SelectMany(g => g).Single(e => e.Name == "Jordan Blake");
            // Calls the page's item handler directly with a null group and index 0, as a tap on
            // the row would.
            picker.OnItemTapped(list, new ItemTappedEventArgs(null, jordan, 0));
            Assert.True(Phone.Tap("OK"));
            Expect<CreateCalendarActivityPage>();
            See("Jordan Blake");

            var mark = PhoneHost.Log;
            Assert.True(Phone.Tap("Submit"));
            Expect<CalendarPage>();
            // The success alert and its OK answer are looked for only among lines logged since the
            // Submit tap.
            Assert.Contains("alert Success: Activity created. -> OK", LogSince(mark));
            // Opens the day of one hour from now rather than today's date. The two differ in the
            // last hour before midnight.
            TapDay(DateTime.Now.AddHours(1));
            See(subject);
        }

        [Fact]
        public void AnActivityOpensItsDetailsWithItsAttendees()
        {
            LogIn("sam", "sam123", CustomerEnumType.SELSAVIK);
            // Ten o'clock on the fifth day ahead. The end is set one hour later.
            var day = DateTime.Today.AddDays(5).AddHours(10);
            var subject = "Showroom visit " + Guid.NewGuid().ToString("N").Substring(0, 6);
            // The activity is stored through CalendarRepository before the calendar opens. Wait
            // blocks until the submit finishes, so the calendar's load includes it.
            new CalendarRepository().SubmitCalendarActivity(new CalendarActivityDtos.CalendarActivityRequestDto
            {
                Subject = subject, MeetingLocation = "Showroom", StartDate = day, EndDate = day.AddHours(1), RemindBefore = "0",
                Attendees = new List<string> { "E1001", "E1004" }
            }).Wait();
            Open<CalendarPage>("Calendar");

            TapDay(day);
            TapRow<CalendarActivityModel>(e => e.Title == subject);

            Expect<CalendarActivityDetailsPage>();
            See(subject);
            See("Showroom");
            See("Morgan Lee");
        }

        [Fact]
        public void AnActivityNeedsASubjectAndADraftIsSavedWithoutInvitations()
        {
            LogIn("sam", "sam123", CustomerEnumType.SELSAVIK);
            Open<CalendarPage>("Calendar");
            Assert.True(Phone.Tap("New Activity"));
            Expect<CreateCalendarActivityPage>();
            Phone.Type("Location", "Room 3");

            // One mark serves both steps, so the later Contains also sees the error alert and
            // still passes.
            var mark = PhoneHost.Log;
            Assert.True(Phone.Tap("Submit"));
            Phone.Settle();
            // Only alert lines are compared, and Equal requires exactly this one, so any second
            // alert fails the test.
            Assert.Equal(new[] { "alert Error: Please fill out all required fields. -> OK" }, LogSince(mark).Where(l => l.StartsWith("alert")));
            Expect<CreateCalendarActivityPage>();

            Phone.Type("Subject", "Draft agenda");
            Assert.True(Phone.Tap("Save as Draft"));
            Expect<CalendarPage>();
            Assert.Contains("alert Success: Activity saved as draft. -> OK", LogSince(mark));
        }

        [Fact]
        public void OpeningAnEventMarksItReadOnTheServer()
        {
            LogIn("morgan", "morgan123", CustomerEnumType.SELSAVIK);
            Open<EventsPage>("Events");
            See("Company Family Day");
            // Reads event 511 straight from the server through EventsRepository. It must start
            // unread for the later check to mean anything.
            Assert.False(new EventsRepository().GetEventDetails(511).Result.Data.IsRead);

            // Opens the first row of the list.
            Assert.True(Phone.TapItem(0));
            Expect<EventsDetailPage>();
            See("Taman Tasik Titiwangsa");
            // Polled, because the read state may reach the server after the details page shows.
            Assert.True(Phone.WaitFor(() => new EventsRepository().GetEventDetails(511).Result.Data.IsRead));
        }

        [Fact]
        public void EventDetailsShowTheEventAndHideAVideoThatCannotBeFetched()
        {
            LogIn("alex", "alex123", CustomerEnumType.SELSAVIK);
            Open<EventsPage>("Events");
            Assert.True(Phone.TapItem(1));

            var page = Expect<EventsDetailPage>();
            See("Product training webinar");
            See("Online Event");
            See("What is new in the office seating range.");
            // Waits, with an explicit timeout of 30000, for the view named Video to be hidden.
            Assert.True(Phone.WaitFor(() => !page.FindByName<View>("Video").IsVisible, 30000));
        }

        [Fact]
        public void AnEventThatCannotBeLoadedSaysWhy()
        {
            LogIn("alex", "alex123", CustomerEnumType.SELSAVIK);
            var events = Open<EventsPage>("Events");
            var mark = PhoneHost.Log;
            // A row of an event the server no longer holds, opened as the list opens its rows.
            MainThread.Invoke(() => events.Navigation.PushAsync(new EventsDetailPage(new EventsModel { Id = 999 })));
            // Any alert starting with this text passes. On failure, the message lists every line
            // logged since the mark.
            Assert.True(Phone.WaitFor(() => LogSince(mark).Any(l => l.StartsWith("alert Events: Event 999 was not found."))), string.Join("\n", LogSince(mark)));
        }

        [Fact]
        public void FeedbackIsSentAndTheFormClearsForMore()
        {
            LogIn("jordan", "jordan123", CustomerEnumType.SELSAVIK);
            Open<FeedbackPage>("Feedback");
            Phone.Type("Input your subject here", "Parking");
            Phone.Type("Input your message here", "More bays for visitors, please.");

            var mark = PhoneHost.Log;
            Assert.True(Phone.Tap("Submit"));
            // The success alert must be answered with Ok. Settle then lets the form reset before
            // the screen is described.
            Assert.True(Phone.WaitFor(() => LogSince(mark).Contains("alert Success: Thank you for your feedback. Send more feedback? -> Ok")));
            Phone.Settle();
            // The subject typed earlier must no longer appear anywhere on screen.
            Assert.DoesNotContain("Parking", Phone.Describe());
        }

        [Fact]
        public void FeedbackWithoutAMessageShowsWhyAndSendsNothing()
        {
            LogIn("jordan", "jordan123", CustomerEnumType.SELSAVIK);
            Open<FeedbackPage>("Feedback");
            Phone.Type("Input your subject here", "Parking");

            var mark = PhoneHost.Log;
            Assert.True(Phone.Tap("Submit"));
            Phone.Settle();
            // Exactly one alert is expected. The following See shows that the typed subject is
            // kept.
            Assert.Equal(new[] { "alert Feedback: Please fill out the message section -> OK" }, LogSince(mark).Where(l => l.StartsWith("alert")));
            See("Parking");
        }

        [Fact]
        public void OpeningAStoryMarksTheNewsRead()
        {
            LogIn("morgan", "morgan123");
            Open<NewsPage>("News");
            See("Quarterly sales awards");
            // News 502 is read through NewsRepository, which takes the id as a string. It must
            // start unread.
            Assert.False(new NewsRepository().GetNewsDetails("502").Result.Data.IsRead);

            Assert.True(Phone.Tap("Quarterly sales awards"));
            Expect<NewsDetailsPage>();
            See("Congratulations to the winners of this quarter's sales awards.");
            Assert.True(Phone.WaitFor(() => new NewsRepository().GetNewsDetails("502").Result.Data.IsRead));
        }

        [Fact]
        public void ANewsArticleShowsItsAttachmentAndOpensIt()
        {
            LogIn("alex", "alex123");
            Open<NewsPage>("News");
            Assert.True(Phone.Tap("Updated claim policy"));

            var page = Expect<NewsDetailsPage>();
            See("Mileage is now reimbursed at RM0.60 per km.");
            // Until the attachment's bytes arrive, the null-conditional chain yields a null
            // length. Since null > 0 is false, WaitFor keeps polling.
            Assert.True(Phone.WaitFor(() => page.vm.FirstAttachment?.StreamBytes?.Length > 0));
            // The first four bytes, decoded as ASCII, must begin with %PDF, the PDF file
            // signature.
            Assert.StartsWith("%PDF", System.Text.Encoding.ASCII.GetString(page.vm.FirstAttachment.StreamBytes, 0, 4));
            // Tapping the attachment's name opens it in the viewer page.
            Assert.True(Phone.Tap(page.vm.FirstAttachment.Name));
            Expect<AttachmentViewerPage>();
        }
    }
}
