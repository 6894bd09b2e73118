/*
 * Starts the application, picks its first screen, and routes taps on local notifications to detail
 * pages. The constructor copies the static screen size into application resources, subscribes both
 * notification handlers and calls Navigate, which picks the login page or the main flyout from a
 * flag in secure storage. A tapped notification either opens a file or, when its data holds an id
 * and a numeric type joined by "<!!>", builds the matching detail page and pushes it onto the
 * flyout's navigation stack. PromptToConfirmExit reads the same MainPage and Detail structure to
 * tell whether the user is at a root page.
 */
using System;
using System.IO;
using Xamarin.Forms;
using DaltaLio.Views;
using DaltaLio.Views.Main;
using DaltaLio.Services;
using Plugin.LocalNotification.EventArgs;
using Xamarin.Essentials;
using DaltaLio.Models.Common;
using DaltaLio.Helpers.Enums;
using DaltaLio.Views.HR.Leave.Submission;
using DaltaLio.Views.HR.Claim.Submission;
using DaltaLio.Views.HR.Claim.Approval;
using DaltaLio.Views.HR.Attendance.Submission;
using DaltaLio.Views.General.Calendar;
using DaltaLio.Views.Sales.PurchaseRequisition.Submission;
using DaltaLio.Views.Sales.SalesOrder.Submission;
using DaltaLio.Helpers;
using DaltaLio.Views.Auth;
using DaltaLio.Models.Database;
using DaltaLio.Helpers.Constants;

namespace DaltaLio
{
    public partial class App : Application
    {
        private static AppDatabase database;
        /// <summary>
        /// These are read once by the constructor into application resources, so they must hold
        /// their values before App is constructed; later changes do not reach the resources.
        /// </summary>
        public static double ScreenWidth;
        public static double ScreenHeight;
        public readonly IDeviceOrientation ScreenOrientation;

        /// <summary>
        /// Created on first access in the local application data folder, with a file name made from
        /// the APP_CUSTOMER value plus ".db3"; later accesses return the same instance.
        /// </summary>
        public static AppDatabase Database
        {
            get
            {
                if (database == null)
                {
                    database = new AppDatabase(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), $"{Constants.APP_CUSTOMER.ToString()}.db3"));
                }
                return database;
            }
        }

        public App(IDeviceOrientation ScreenOrientation)
        {
            InitializeComponent();

            this.ScreenOrientation = ScreenOrientation;

            Application.Current.Resources["ScreenWidth"] = ScreenWidth;
            Application.Current.Resources["ScreenHeight"] = ScreenHeight;

            Plugin.LocalNotification.NotificationCenter.Current.NotificationReceived += OnLocalNotificationReceived;
            Plugin.LocalNotification.NotificationCenter.Current.NotificationTapped += OnLocalNotificationTapped;

            DependencyService.Register<MockDataStore>();

            // Navigate is async void, so the constructor returns before the secure-storage read
            // finishes, and MainPage may be assigned afterwards.
            Navigate();
        }

        async void Navigate()
        {
            // Demo builds always start at login and skip the stored session flag.
            if (Constants.DEMO_GRADE)
            {
                MainPage = new NavigationPage(new LoginPage());

                return;
            }

            string _isLoggedIn = await SecureStorage.GetAsync("is_logged_in");

            // Only the exact value "1" counts as logged in; a missing key (null) or any other
            // value leads to login.
            if (_isLoggedIn == "1")
            {
                // The main page is not wrapped in a NavigationPage, and session tracking starts
                // only after it is assigned.
                MainPage = new MainPage();

                await InactivitySessionHelper.Instance.StartTrackSessionAsync();
            }
            else
            {      
                MainPage = new NavigationPage(new LoginPage());
            }
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }

        private void OnLocalNotificationReceived(NotificationEventArgs e)
        {
        }

        [Obsolete]
        private async void OnLocalNotificationTapped(NotificationEventArgs e)
        {
            // Empty or missing returning data means the tap has nothing to open, so it is ignored.
            if (e.Request.ReturningData != "" && e.Request.ReturningData != null)
            {

                ContentPage contentPage = null;

                string[] splitted_Data = e.Request.ReturningData.Split(new string[] { "<!!>" }, StringSplitOptions.None);

                // Without the "<!!>" separator the data is treated as a file path. The value
                // "DOWNLOADING" is ignored, and if opening the file throws, the raw data is
                // broadcast as a "NotifTapped" message instead.
                if (splitted_Data.Length < 2)
                {
                    if (e.Request.ReturningData == "DOWNLOADING") return;

                    try
                    {
                        if (e.Request.ReturningData != null && e.Request.ReturningData != "")
                        {
                            await Launcher.OpenAsync(new OpenFileRequest
                            {
                                File = new ReadOnlyFile(e.Request.ReturningData)
                            });
                        }
                    }
                    catch
                    {
                        MessagingCenter.Send<App, string>(this, "NotifTapped", e.Request.ReturningData);
                    }

                    return;
                }

                // For example "42<!!>3" gives transId "42" and enum value 3; the second part must
                // parse as an integer, and any parts after it are ignored.
                string transId = splitted_Data[0];

                var type = (NotificationEnum.NotificationTypeEnum)int.Parse(splitted_Data[1]);

                DetailApprovalRouteModel route = DetailApprovalRouteModel.Default(transId);

                // IsDefaultRoute is false for the types from APPROVAL_LEAVE to APPROVAL_SHIFT by
                // numeric enum value, and for APPROVAL_LEAVE_IN_LEIU,
                // APPROVAL_ATTENDANCE_TIMESHEET and APPROVAL_PR; every other type, such as LEAVE,
                // gets true.
                route.IsDefaultRoute = (type >= NotificationEnum.NotificationTypeEnum.APPROVAL_LEAVE && type <= NotificationEnum.NotificationTypeEnum.APPROVAL_SHIFT) || type == NotificationEnum.NotificationTypeEnum.APPROVAL_LEAVE_IN_LEIU || type == NotificationEnum.NotificationTypeEnum.APPROVAL_ATTENDANCE_TIMESHEET || type == NotificationEnum.NotificationTypeEnum.APPROVAL_PR ? false : true;

                switch (type)
                {
                    case NotificationEnum.NotificationTypeEnum.LEAVE:
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_LEAVE:
                        contentPage = new LeaveDetailsPage(route);
                        break;;
                    case NotificationEnum.NotificationTypeEnum.LEAVE_IN_LEIU:
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_LEAVE_IN_LEIU:
                        contentPage = new LeaveLieuDetailsPage(route);
                        break;;
                    // Claim, activity and sales order pages receive transId instead of route.
                    case NotificationEnum.NotificationTypeEnum.CLAIM:
                        contentPage = new ClaimDetailsPage(transId);
                        break; ;
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_CLAIM:
                        contentPage = new ClaimApprovalDetailsPage(transId, "");
                        break; ;
                    case NotificationEnum.NotificationTypeEnum.OVERTIME:
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_OVERTIME:
                        contentPage = new OvertimeRequestDetailsPage(route);
                        break; ;
                    case NotificationEnum.NotificationTypeEnum.CHANGE_SHIFT:
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_SHIFT:
                        contentPage = new ChangeShiftDetailsPage(route);
                        break; ;
                    case NotificationEnum.NotificationTypeEnum.ATTENDANCE_TIMESHEET:
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_ATTENDANCE_TIMESHEET:
                        contentPage = new ProjectTimeSheetDetailsPage(route);
                        break; ;
                    case NotificationEnum.NotificationTypeEnum.ACTIVITY:
                    case NotificationEnum.NotificationTypeEnum.INVITATION:
                        contentPage = new CalendarActivityDetailsPage(transId);
                        break; ;
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_PR:
                    case NotificationEnum.NotificationTypeEnum.PR:
                        contentPage = new PurchaseRequisitionDetailsPage(route);
                        break; ;
                    case NotificationEnum.NotificationTypeEnum.APPROVAL_SO:
                    case NotificationEnum.NotificationTypeEnum.SO:
                        contentPage = new SalesOrderDetailsPage(transId, "", false);
                        break; ;
                    // BP and unrecognised types leave contentPage null, so the tap does nothing.
                    case NotificationEnum.NotificationTypeEnum.BP:
                        break;
                    default:
                        break;
                }

                if (contentPage != null)
                {
                    // When the flyout with a navigation detail is showing, the page is pushed so
                    // that Back returns to where the user was; the push is not awaited.
                    FlyoutPage mainPage = MainPage as FlyoutPage;

                    if (mainPage != null)
                    {
                        var detailPage = mainPage.Detail as NavigationPage;

                        if (detailPage != null)
                        {
                            _ = detailPage.Navigation.PushAsync(contentPage);

                            return;
                        }
                    }

                    // Otherwise, such as on the login screen, the root is replaced by a new
                    // navigation stack that holds only the detail page.
                    Current.MainPage = new NavigationPage(contentPage);
                }
            }
        }

        /// <summary>
        /// True when the root is a bare ContentPage, or when the flyout's detail stack holds at
        /// most its root page: [Home] gives true but [Home, Details] gives false. A NavigationPage
        /// root such as login, or any other root, gives false.
        /// </summary>
        public bool PromptToConfirmExit
        {
            get
            {
                var result = false;

                if (MainPage is ContentPage)
                {
                    result = true;
                }
                else
                {
                    var mainPage = MainPage as FlyoutPage;

                    if (mainPage != null)
                    {
                        var detailPage = mainPage.Detail as NavigationPage;

                        if (detailPage != null)
                        {
                            result = (detailPage.Navigation.NavigationStack.Count <= 1);
                        }
                    }
                }

                return result;
            }
        }
    }
}
