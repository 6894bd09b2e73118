/*
 * UI-level tests for the media, resources, workforce directory and personal profile screens. Each
 * test signs in as a fixture user, moves between pages by tapping visible labels or list rows on
 * the simulated phone, and checks results in several ways: rendered text through See or Describe,
 * files written under PhoneHost.DataFolder, or data read back through the repositories. Several
 * tests first take a snapshot of PhoneHost.Log as a mark. LogSince then returns only the log lines
 * written after that mark, so earlier activity cannot satisfy an assertion. Answers set on
 * StandIn, such as permission results and queued camera photos, decide how the simulated device
 * responds.
 */
using System;
using System.IO;
using System.Linq;
using DaltaLio.Host;
using DaltaLio.Models.Common;
using DaltaLio.Models.General.Media;
using DaltaLio.Models.General.Resources;
using DaltaLio.Repository;
using DaltaLio.Repository.General;
using DaltaLio.Views.Common;
using DaltaLio.Views.Filter;
using DaltaLio.Views.General.Media;
using DaltaLio.Views.General.Media.Attributes;
using DaltaLio.Views.General.Resources;
using DaltaLio.Views.General.Workforce;
using DaltaLio.Views.MyProfile;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using static DaltaLio.Helpers.Enums.CustomerEnum;

namespace DaltaLio.Tests
{
    public class MediaProfileTests : GeneralTest
    {
        static readonly byte[] Face = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");

        /// <summary>
        /// Walks the album list, then the album, then the photo at a zero-based item index, then
        /// its details, and returns the attributes page; each Assert.True fails the test at once if
        /// the tap target is not on screen.
        /// </summary>
        PhotoAttributesPage OpenPhoto(string album, int photo)
        {
            LogIn("jordan", "jordan123", CustomerEnumType.SELSAVIK);
            Open<MediaPage>("Media");
            Assert.True(Phone.Tap(album));
            Expect<PhotoAlbumDetailsPage>();
            Assert.True(Phone.TapItem(photo));
            Expect<PhotoDetailsPage>();
            Assert.True(Phone.Tap("View Details"));
            return Expect<PhotoAttributesPage>();
        }

        /// <summary>
        /// Unlike OpenPhoto, rows are chosen by a predicate on their bound model rather than by
        /// visible text.
        /// </summary>
        FileResourcePage OpenFile(string folder, string file)
        {
            LogIn("morgan", "morgan123", CustomerEnumType.SELSAVIK);
            Open<ResourcesPage>("Resources");
            TapRow<ResourceModel>(f => f.Name == folder);
            Expect<FolderResourcePage>();
            TapRow<FileResourceModel>(f => f.FileName == file);
            return Expect<FileResourcePage>();
        }

        [Fact]
        public void MediaListsThePhotoAlbumsWithTheirPhotoCounts()
        {
            LogIn("sam", "sam123", CustomerEnumType.SELSAVIK);
            Open<MediaPage>("Media");

            See("Showroom opening");
            See("Family Day last year");
            // The count label is only checked as present on the list, not tied to a particular
            // album.
            See("2 Photos");
        }

        [Fact]
        public void AnAlbumShowsItsPhotosAndItsDetails()
        {
            LogIn("sam", "sam123", CustomerEnumType.SELSAVIK);
            Open<MediaPage>("Media");
            Assert.True(Phone.Tap("Family Day last year"));

            Expect<PhotoAlbumDetailsPage>();
            // Single throws unless the page has exactly one CollectionView; SequenceEqual requires
            // exactly these two captions, in this order.
            Assert.True(Phone.WaitFor(() => Phone.Views().OfType<CollectionView>().Single().ItemsSource.Cast<PhotoModel>().Select(p => p.Caption).SequenceEqual(new[] { "Tug of war", "Prize giving" })));
            Assert.True(Phone.Tap("View Album Details"));
            Expect<PhotoAlbumAttributesPage>();
            See("Photos from the last family day.");
            See("Alex Tan");
        }

        [Fact]
        public void APhotoIsDownloadedIntoTheDownloadsFolder()
        {
            var page = OpenPhoto("Showroom opening", 0);
            See("showroom.png");
            // Marks the log so the permission check below only sees lines from the download.
            var mark = PhoneHost.Log;

            Assert.True(Phone.Tap("Download"));
            var file = Path.Combine(PhoneHost.DataFolder, "downloads", "showroom.png");
            Assert.True(Phone.WaitFor(() => File.Exists(file)));
            // Compares the saved file with bytes fetched directly through the repository, so
            // content is checked, not just that a file exists.
            Assert.Equal(new MediaRepository().DownloadFile("533").Result, File.ReadAllBytes(file));
            Assert.Contains("permission StorageWrite", LogSince(mark));
        }

        [Fact]
        public void APhotoIsNotDownloadedWithoutStoragePermission()
        {
            OpenPhoto("Family Day last year", 0);
            var mark = PhoneHost.Log;
            // Forces the next storage permission request to be denied; the finally block removes
            // the override so later tests get the default answer even when an assertion fails.
            StandIn.PermissionAnswers["StorageWrite"] = PermissionStatus.Denied;
            try
            {
                Assert.True(Phone.Tap("Download"));
                // The second argument prints the new log lines if the wait fails, to show which
                // alert appeared instead.
                Assert.True(Phone.WaitFor(() => LogSince(mark).Contains("alert Permission: Permission is needed to download this file. -> Ok")), string.Join("\n", LogSince(mark)));
            }
            finally
            {
                StandIn.PermissionAnswers.Remove("StorageWrite");
            }
            // Checked after the override is removed; no file with this name may have been written.
            Assert.False(File.Exists(Path.Combine(PhoneHost.DataFolder, "downloads", "family-day-1.png")));
        }

        [Fact]
        public void AVideoOpensAndReportsThatItCannotStreamWithoutTheNetwork()
        {
            LogIn("sam", "sam123", CustomerEnumType.SELSAVIK);
            Open<MediaPage>("Media");
            Assert.True(Phone.Tap("Videos"));
            See("Welcome to DaltaLio");
            var mark = PhoneHost.Log;
            Assert.True(Phone.Tap("Welcome to DaltaLio"));

            Expect<VideoDetailsPage>();
            // Uses a larger wait limit than the other WaitFor calls, because the alert only
            // appears after the stream attempt fails.
            Assert.True(Phone.WaitFor(() => LogSince(mark).Any(l => l.StartsWith("alert Video: Unable to play video.")), 30000));
            Assert.True(Phone.Tap("View Details"));
            Expect<VideoAttributesPage>();
            See("A short company introduction.");
        }

        [Fact]
        public void ResourceFoldersAreFilteredByFolderType()
        {
            LogIn("sam", "sam123", CustomerEnumType.SELSAVIK);
            Open<ResourcesPage>("Resources");
            See("HR Forms");
            See("2 item(s)");

            Assert.True(Phone.Tap("ic_top_filter.png"));
            Expect<ReusableFilterPage>();
            // Taps the first and third entries of the filter list; afterwards one folder must
            // disappear and another must stay.
            Assert.True(Phone.TapItem(0));
            Assert.True(Phone.TapItem(2));
            Assert.True(Phone.Tap("OK"));

            Expect<ResourcesPage>();
            // Waits for the hidden folder to disappear before the immediate checks, since the list
            // reloads after the filter page closes.
            Assert.True(Phone.WaitFor(() => !Phone.Describe().Contains("HR Policies")));
            See("HR Forms");
            Assert.DoesNotContain("Seating range", Phone.Describe());
        }

        [Fact]
        public void AFolderListsItsFiles()
        {
            LogIn("sam", "sam123", CustomerEnumType.SELSAVIK);
            Open<ResourcesPage>("Resources");
            TapRow<ResourceModel>(f => f.Name == "HR Policies");

            Expect<FolderResourcePage>();
            See("leave-policy.pdf");
            See("claim-policy.pdf");
            Assert.DoesNotContain("overtime-form.pdf", Phone.Describe());
        }

        [Fact]
        public void AFileIsSharedDownloadedAndViewed()
        {
            OpenFile("HR Policies", "claim-policy.pdf");
            See("Alex Tan");
            var mark = PhoneHost.Log;

            Assert.True(Phone.Tap("SHARE"));
            Assert.True(Phone.Tap("DOWNLOAD"));
            var file = Path.Combine(PhoneHost.DataFolder, "downloads", "claim-policy.pdf");
            Assert.True(Phone.WaitFor(() => File.Exists(file)));
            Assert.Contains("Submit claims within 30 days", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(file)));
            // The share action is logged with a link that contains the file's download path.
            Assert.Contains(LogSince(mark), l => l.StartsWith("share ") && l.Contains("/general/resources/files/572/download"));

            Assert.True(Phone.Tap("imageView"));
            Expect<AttachmentViewerPage>();
        }

        [Fact]
        public void TheDirectorySearchFindsAColleague()
        {
            LogIn("morgan", "morgan123");
            Open<EmployeeListPage>("Workforce");
            See("Alex Tan");

            Assert.True(Phone.Tap("ic_top_search.png"));
            Assert.True(Phone.Type("Search Employee", "jor"));
            See("1 RECORD(S) FOUND");
            See("Jordan Blake");
            Assert.DoesNotContain("Alex Tan", Phone.Describe());
        }

        [Fact]
        public void AColleaguesPageCallsMessagesAndMailsThem()
        {
            LogIn("morgan", "morgan123");
            Open<EmployeeListPage>("Workforce");
            var mark = PhoneHost.Log;
            TapRow<EmployeeDetailsModel>(e => e.Name == "Jordan Blake");

            Expect<EmployeeDetailsPage>();
            See("+60 13-222 3344");
            Assert.True(Phone.Tap("Call"));
            Assert.True(Phone.Tap("Whatsapp"));
            Assert.True(Phone.Tap("Email"));
            Assert.True(Phone.Tap("EMERGENCY"));
            See("Chris Blake");
            ((IButtonController)Phone.Views().OfType<Button>().Single(b => b.Text == "Call")).SendClicked();
            // Waiting for the mail line, the last launch triggered, makes sure the dial and
            // WhatsApp lines are already logged.
            Assert.True(Phone.WaitFor(() => LogSince(mark).Contains("mail jordan.blake@daltalio.example [DaltaLio] ")));
            // The dialled number is the displayed one without the plus sign and spaces, e.g. "+60
            // 13-222 3344" becomes "6013-2223344"; the order is the employee first, then the
            // emergency contact.
            Assert.Equal(new[] { "dial 6013-2223344", "dial 6013-5556677" }, LogSince(mark).Where(l => l.StartsWith("dial")));
            Assert.Contains("launch whatsapp://send/?phone=+60 13-222 3344", LogSince(mark));
        }

        [Fact]
        public void MyProfileShowsPersonalEmploymentAndEmergencyTabs()
        {
            LogIn("sam", "sam123");
            Open<MyProfilePage>("Profile");
            See("920415-14-5521");

            Assert.True(Phone.Tap("EMPLOYMENT"));
            See("sam.rivera@daltalio.example");
            See("4800.00");
            Assert.True(Phone.Tap("EMERGENCY"));
            See("Maria Rivera");
            See("+60 12-987 6543");
        }

        [Fact]
        public void EditedPersonalDetailsAreSavedAndListedInTheApprovalStatus()
        {
            LogIn("morgan", "morgan123");
            Open<MyProfilePage>("Profile");
            Assert.True(Phone.Tap("EMERGENCY"));
            Assert.True(Phone.Tap("Edit"));
            Assert.True(Phone.Tap("PERSONAL"));
            // A random four-character suffix makes the address differ from any earlier run, so the
            // saved value and the approval entry come from this run.
            var address = "12 Jalan Tun Razak " + Guid.NewGuid().ToString("N").Substring(0, 4);
            Assert.True(Phone.Type("2", address));
            // Changes the picker at index 2 to a new nationality; race is left alone and must stay
            // unchanged after saving.
            Assert.True(Phone.Pick(2, "Indonesian"));

            var mark = PhoneHost.Log;
            Assert.True(Phone.Tap("EMERGENCY"));
            Assert.True(Phone.Tap("Save"));
            Assert.True(Phone.WaitFor(() => LogSince(mark).Contains("alert Success: Your profile was updated. -> OK")), string.Join("\n", LogSince(mark)));
            // Reads the profile back from the server rather than from the screen.
            var saved = new WorkforceRepository().GetEmployeeProfileDetails("E1004").Result.Data.PersonalInformation;
            Assert.Equal(address, saved.CorrespondenceAddress);
            Assert.Equal("Indonesian", saved.Nationality);
            Assert.Equal("Malay", saved.Race);

            // Reopens the profile so the approval status reflects the save just made.
            Open<MyProfilePage>("Profile");
            Assert.True(Phone.Tap("Last Approval"));
            Expect<UpdateProfileStatusPage>();
            See("Correspondence address");
            See(address);
        }

        [Fact]
        public void ANewProfilePhotoGoesToTheServerAndTheLocalDatabase()
        {
            LogIn("alex", "alex123");
            Open<MyProfilePage>("Profile");
            Assert.True(Phone.Tap("EMERGENCY"));
            Assert.True(Phone.Tap("Edit"));
            var photo = Path.Combine(PhoneHost.DataFolder, "face.png");
            File.WriteAllBytes(photo, Face);
            StandIn.CameraPhotos.Enqueue(photo);

            var mark = PhoneHost.Log;
            Assert.True(Phone.Tap("act_snap_photo.png"));
            // Waits until the page's view model holds exactly the queued image bytes before
            // saving.
            Assert.True(Phone.WaitFor(() => ((MyProfilePage)Phone.Shown).vm.ProfileImage?.SequenceEqual(Face) == true));
            Assert.True(Phone.Tap("Save"));
            // Either success alert is accepted; the checks that matter are the stored bytes below.
            Assert.True(Phone.WaitFor(() => LogSince(mark).Contains("alert Success: Your profile was updated. -> OK")
                || LogSince(mark).Contains("alert Success: Nothing was changed. -> OK")));
            Assert.Contains("camera", LogSince(mark));
            // The photo must match both on the server and in the locally stored login employee.
            Assert.Equal(Face, new WorkforceRepository().GetEmployeeProfileDetails("E1003").Result.Data.PersonalInformation.ProfilePhoto);
            Assert.Equal(Face, new AuthRepository().GetLoginEmployee().Result.ProfilePhoto);
        }

    }
}
