/*
 * Drives the payroll page on a simulated phone and checks what it shows, what it writes to the
 * app's downloads folder and which local notifications it raises. Every test starts from
 * OpenPayroll, which logs in and lands on the current month; the month arrows then step the page,
 * and the figures are checked against the net pay constant. The last test overrides a storage
 * permission answer and restores it in a finally block, so later taps run with the default answer.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DaltaLio.Host;
using DaltaLio.Repository.HR;
using DaltaLio.Views.HR.Payroll;
using Plugin.LocalNotification;
using Xamarin.Essentials;
using Xunit;

namespace DaltaLio.Tests
{
    public class PayrollTests : AppTest
    {
        // Sam's payslip: 5,100.00 earned less EPF 11 %, SOCSO 0.5 %, EIS 0.2 % and 185.00 tax.
        const string SamNetPay = "4,318.30";

        /// <summary>
        /// Computed once when the class is first used; the page's left arrow is expected to land
        /// exactly on this month.
        /// </summary>
        static readonly DateTime LastMonth = DateTime.Today.AddMonths(-1);

        void OpenPayroll()
        {
            LogIn();
            Assert.True(Phone.Tap("Payroll"));
            Expect<PayrollPage>();
            // The page opens on the current month, and each test relies on that before stepping
            // with the arrows.
            See(DateTime.Today.ToString("MMMM yyyy"));
        }

        [Fact]
        public void ThePayslipBreakdownMovesBetweenMonths()
        {
            OpenPayroll();

            Assert.True(Phone.Tap("ic_arrow_left.png"));
            See(LastMonth.ToString("MMMM yyyy"));
            // The net pay is 5,100.00 − 561.00 (EPF 11 %) − 25.50 (SOCSO 0.5 %) − 10.20 (EIS 0.2
            // %) − 185.00 tax = 4,318.30.
            See(SamNetPay);
            // The earning lines stay hidden until the Earning section is tapped open.
            Assert.DoesNotContain("Basic Salary", Phone.Describe());
            Assert.True(Phone.Tap("Earning"));
            See("Basic Salary");
            See("Transport Allowance");
        }

        [Fact]
        public void ThePayslipIsDownloadedFromTheServerWithItsNotification()
        {
            OpenPayroll();
            Assert.True(Phone.Tap("ic_arrow_left.png"));
            See(SamNetPay);

            Assert.True(Phone.Tap("Download Payslip"));

            var folder = Path.Combine(PhoneHost.DataFolder, "downloads");
            // Polls until the PDF appears; the month is interpolated as a plain int, so a March
            // payslip matches Payslip-3-… with no leading zero.
            Assert.True(Phone.WaitFor(() => Directory.Exists(folder) && Directory.GetFiles(folder, $"Payslip-{LastMonth.Month}-{LastMonth.Year}_*.pdf").Any()));
            // Single also requires the download to have left exactly one file in the folder.
            var text = File.ReadAllText(Directory.GetFiles(folder).Single());
            Assert.StartsWith("%PDF", text);
            // The net pay is searched for in the raw file read as text, so the amount must be
            // stored as plain text in the PDF.
            Assert.Contains(SamNetPay, text);
            // The notification description starts with the file name, which is why it is matched
            // on the Payslip- prefix.
            Assert.Contains(NotificationCenter.Current.Shown, n => n.Title == "Download complete" && n.Description.StartsWith("Payslip-"));
        }

        [Fact]
        public void TheStatutoryTabsShowTheYearToDateRows()
        {
            OpenPayroll();

            // The statutory tabs open on EPF: 561.00 is 11 % of 5,100.00, and the EIS and TAX rows
            // below match the 10.20 and 185.00 deductions behind the net pay.
            See("561.00");
            See("663.00");
            Assert.True(Phone.Tap("SOCSO"));
            See("89.25");
            Assert.True(Phone.Tap("EIS"));
            See("10.20");
            Assert.True(Phone.Tap("TAX"));
            See("185.00");
        }

        [Fact]
        public void AYearsEAFormIsDownloadedFromTheServer()
        {
            OpenPayroll();

            // Tapping a year row starts the EA form download for that year.
            Assert.True(Phone.Tap("2023"));

            var folder = Path.Combine(PhoneHost.DataFolder, "downloads");
            Assert.True(Phone.WaitFor(() => Directory.Exists(folder) && Directory.GetFiles(folder, "EAForm-2023_*.pdf").Any()));
            // The saved file must match, byte for byte, what the repository returns for the same
            // year; Result blocks until that request finishes.
            Assert.Equal(new PayrollRepository().DownloadEAForm("2023").Result.Data, File.ReadAllBytes(Directory.GetFiles(folder).Single()));
            // 61,200.00 is twelve times the 5,100.00 monthly earnings behind the net pay.
            Assert.Contains("61,200.00", File.ReadAllText(Directory.GetFiles(folder).Single()));
        }

        [Fact]
        public void AMonthWithoutPayslipOrAStorageRefusalDownloadsNothing()
        {
            OpenPayroll();
            // The override makes the storage write request come back denied, so the tap must end
            // in the alert instead of a file.
            StandIn.PermissionAnswers["StorageWrite"] = PermissionStatus.Denied;
            try
            {
                // The tap also starts the page's progress bar, which creeps on for about 50 s when no
                // download follows; tapped off the test's context, xunit does not wait for it.
                var refused = ApprovalAttachmentTests.Logged("alert Permission Denied: App needs permission to download files -> OK");
                Assert.True(Task.Run(() => Phone.Tap("Download Payslip")).Result);
                Assert.True(Phone.WaitFor(refused));
            }
            finally
            {
                // Removed in finally so a failed assertion above cannot leave the denial in place
                // for later steps.
                StandIn.PermissionAnswers.Remove("StorageWrite");
            }

            Assert.True(Phone.Tap("ic_arrow_right.png"));
            See(DateTime.Today.AddMonths(1).ToString("MMMM yyyy"));
            // The next month has no payslip, so the download button disappears once the page has
            // loaded it.
            Assert.True(Phone.WaitFor(() => !Phone.Describe().Contains("Download Payslip")));
            Assert.DoesNotContain(SamNetPay, Phone.Describe());
            // A missing downloads folder shows that neither the refused tap nor the empty month
            // wrote anything.
            Assert.False(Directory.Exists(Path.Combine(PhoneHost.DataFolder, "downloads")));
        }
    }
}
