/*
 * Hosts the app's flyout shell and swaps its detail pane according to text titles that arrive from
 * flyout item clicks and "TabBarChanged" messages. The constructor opens a customer-specific
 * dashboard, then subscribes to MessagingCenter for module-list updates, session-expiry notices
 * and notification taps. NavigateToDetail maps each title to a fresh page and also performs the
 * logout sequence. Session expiry from any of three senders funnels into CheckIfExpired, which
 * alerts once and then reuses the "Logout" branch.
 */
using System;
using System.Collections.ObjectModel;
using DaltaLio.Controls;
using DaltaLio.CustomRenderer;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Helpers.Utilities;
using DaltaLio.Repository;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Main;
using DaltaLio.Views.Auth;
using DaltaLio.Views.Auth.ChangePassword;
using DaltaLio.Views.General.Calendar;
using DaltaLio.Views.General.Dashboard.SelsaVik;
using DaltaLio.Views.General.Dashboard.melranix;
using DaltaLio.Views.General.Events;
using DaltaLio.Views.General.Feedback;
using DaltaLio.Views.General.Media;
using DaltaLio.Views.General.Messages;
using DaltaLio.Views.General.News;
using DaltaLio.Views.General.Resources;
using DaltaLio.Views.General.Workforce;
using DaltaLio.Views.HR;
using DaltaLio.Views.HR.Attendance;
using DaltaLio.Views.HR.Claim;
using DaltaLio.Views.HR.Leave;
using DaltaLio.Views.HR.Payroll;
using DaltaLio.Views.MyProfile;
using DaltaLio.Views.Sales;
using DaltaLio.Views.Sales.BusinesPartner.Listing;
using DaltaLio.Views.Sales.CreditNote;
using DaltaLio.Views.Sales.CustomerAging;
using DaltaLio.Views.Sales.DeliveryOrder;
using DaltaLio.Views.Sales.Invoice;
using DaltaLio.Views.Sales.KPI;
using DaltaLio.Views.Sales.ProfomaInvoice;
using DaltaLio.Views.Sales.PurchaseRequisition;
using DaltaLio.Views.Sales.Quotation;
using DaltaLio.Views.Sales.SalesOrder;
using DaltaLio.Views.Sales.StockAlert;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.Main
{
    public partial class MainPage : FlyoutPage
    {
        /// <summary>
        /// Guards the logout branch so overlapping logout requests run it only once; nothing here
        /// sets it back, because logout replaces this page as the app's root.
        /// </summary>
        private bool _canNavigate = true;
        /// <summary>
        /// Set on the first expiry message so later ones show no second alert; nothing in this
        /// class resets it.
        /// </summary>
        private bool expiredPopupShown;
        private readonly AuthRepository authRepository;
        /// <summary>
        /// Passed by reference to the pages that take it; a later "UpdateModules" message swaps in
        /// a new collection, so pages already created keep the old one.
        /// </summary>
        private ObservableCollection<ModuleEnum> modules = new ObservableCollection<ModuleEnum>();

        public MainPage()
        {
            authRepository = new AuthRepository();

            InitializeComponent();
            // The start page depends on the compile-time customer constant; the "Home" case
            // repeats this choice so both paths open the same dashboard.
            if (Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.SELSAVIK)
            {
                Detail = new NavigationPage(new WCDashboardPage());
            }
            else
            {
                Detail = new NavigationPage(new DashboardPage());
            }

            flyoutPage.OnClickItem += flyoutItemTitle =>
            {
                // Closes the flyout before the detail page is replaced.
                IsPresented = false;
                NavigateToDetail(flyoutItemTitle);
            };

            if (Device.RuntimePlatform == Device.UWP)
            {
                FlyoutLayoutBehavior = FlyoutLayoutBehavior.Popover;
            }

			// Tab bar selections reuse the same title-to-page mapping as the flyout menu.
			MessagingCenter.Subscribe<TabItem, string>(this, "TabBarChanged", (sender, selectedTab) =>
			{
                NavigateToDetail(selectedTab);
			});

            // Keep modules updated from FlyoutMenuViewModel
            MessagingCenter.Subscribe<FlyoutMenuViewModel, ObservableCollection<ModuleEnum>>(this, "UpdateModules", (sender, apiModules) => 
            {
                modules = apiModules;
            });

            // RestClient, AuthRepository and InactivitySessionHelper each send their own
            // "SessionExpired" message; all three take the same path, and the message argument is
            // ignored.
            MessagingCenter.Subscribe<RestClient, string>(this, "SessionExpired", (sender, arg) => 
            {
                CheckIfExpired();
            });

            MessagingCenter.Subscribe<AuthRepository, string>(this, "SessionExpired", (sender, arg) =>
            {
                CheckIfExpired();
            });

            MessagingCenter.Subscribe<InactivitySessionHelper, string>(this, "SessionExpired", (sender, arg) =>
            {
                CheckIfExpired();
            });

            MessagingCenter.Subscribe<App, string>(this, "NotifTapped", async (sender, uriArg) =>
            {
                // The tapped notification's argument is handed to the platform file opener only
                // when storage read permission is granted; otherwise the tap is dropped without a
                // message.
                var status = await Permissions.RequestAsync<Permissions.StorageRead>();

                if (status == PermissionStatus.Granted)
                {
                    DependencyService.Get<IOpenFile>().OpenFile(uriArg);
                }
            });

            SessionManager.UpdateManager();
        }

        protected override void OnDisappearing()
		{
			base.OnDisappearing();
        }

        private async void CheckIfExpired()
        {
            if (!expiredPopupShown)
            {
                expiredPopupShown = true;
                // The alert is awaited, so logout starts only after the user dismisses it.
                await DisplayAlert("Session Expired", "Your session has expired, navigating to login page", "OK");
                NavigateToDetail("Logout");
            }
        }

        /// <summary>
        /// Each case wraps a newly built page in a new NavigationPage, so the previous detail's
        /// navigation stack is discarded rather than reused. Pages that take modules receive the
        /// collection current at that moment. "Absence" and "Leave" both lead to LeaveOptionPage,
        /// and any title without a case, for example a misspelled one, falls to SliderSample.
        /// </summary>
        private async void NavigateToDetail(string Title)
        {
            switch (Title)
            {
                case "Absence":
                    Detail = new NavigationPage(new LeaveOptionPage(modules));
                    break;
                case "Attendance":
                    Detail = new NavigationPage(new AttendanceOptionPage(modules));
                    break;
                case "Business Partner":
                    Detail = new NavigationPage(new BusinessPartnerPage());
                    break;
                case "Calendar":
                    Detail = new NavigationPage(new CalendarPage(modules));
                    break;
                case "Change Password":
                    Detail = new NavigationPage(new ChangePasswordPage(modules));
                    break;
                case "Claim":
                    Detail = new NavigationPage(new ClaimOptionPage(modules));
                    break;
                case "Credit Note":
                    Detail = new NavigationPage(new CreditNoteOptionPage());
                    break;
                case "Customer Aging":
                    Detail = new NavigationPage(new CustomerAgingPage());
                    break;
                case "Delivery Order":
                    Detail = new NavigationPage(new DeliveryOrderOptionPage());
                    break;
                case "Events":
                    Detail = new NavigationPage(new EventsPage());
                    break;
                case "Feedback":
                    Detail = new NavigationPage(new FeedbackPage(modules));
                    break;
                case "Home":
                    if (Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.SELSAVIK)
                    {
                        Detail = new NavigationPage(new WCDashboardPage());
                    }
                    else
                    {
                        Detail = new NavigationPage(new DashboardPage());
                    }
                    break;
                case "HR":
                    Detail = new NavigationPage(new HRHomePage());
                    break;
                case "KPI":
                    Detail = new NavigationPage(new KpiPage());
                    break;
                case "Leave":
                    Detail = new NavigationPage(new LeaveOptionPage(modules));
                    break;
                case "Media":
                    Detail = new NavigationPage(new MediaPage());
                    break;
                case "Messages":
                    Detail = new NavigationPage(new MessagesPage(modules));
                    break;
                case "News":
                    Detail = new NavigationPage(new NewsPage());
                    break;
                case "Payroll":
                    Detail = new NavigationPage(new PayrollPage(modules));
                    break;
                case "Profile":
                    Detail = new NavigationPage(new MyProfilePage(modules));
                    break;
                case "Proforma Invoice":
                    Detail = new NavigationPage(new ProfomaInvoiceOptionPage());
                    break;
                case "Purchase Requisition":
                    Detail = new NavigationPage(new PurchaseRequisitionOptionPage());
                    break;
                case "Quotation":
                    Detail = new NavigationPage(new QuotationOptionPage());
                    break;
                case "Resources":
                    // ResourcesPage is built with a null argument instead of the module list.
                    Detail = new NavigationPage(new ResourcesPage(null));
                    break;
                case "Sales":
                    Detail = new NavigationPage(new SalesHomePage());
                    break;
                case "Sales Invoice":
                    Detail = new NavigationPage(new InvoiceOptionPage());
                    break;
                case "Sales Order":
                    Detail = new NavigationPage(new SalesOrderOptionPage());
                    break;
                case "Stock Alert":
                    Detail = new NavigationPage(new StockAlertPage());
                    break;
                case "Workforce":
                    Detail = new NavigationPage(new EmployeeListPage(modules));
                    break;
                case "Logout":
                    // A second "Logout" arriving while the first is still awaiting, such as a menu
                    // tap during expiry handling, returns here without doing anything.
                    if (!_canNavigate) return;
                    _canNavigate = false;
                    // A loading page is pushed modally without animation to cover the screen while
                    // the server logout and cleanup run.
                    await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
                    await authRepository.LoggedOutEmployee();
                    // Inactivity tracking stops so that no further expiry messages arrive after
                    // logout.
                    InactivitySessionHelper.Instance.EndTrackSession();
                    // The exact runtime type is compared, so only the two dashboard types match,
                    // and a Detail that is not a NavigationPage yields null and matches neither.
                    // The matching dashboard's carousel source is cleared before the page is
                    // dropped.
                    if ((Detail as NavigationPage)?.CurrentPage.GetType() == typeof(WCDashboardPage))
                    {
                        var carousel = (Detail as NavigationPage)?.CurrentPage as WCDashboardPage;
                        if (carousel != null) carousel.carousel.ItemsSource = null;
                    }
                    else if ((Detail as NavigationPage)?.CurrentPage.GetType() == typeof(DashboardPage))
                    {
                        var carousel = (Detail as NavigationPage)?.CurrentPage as DashboardPage;
                        if (carousel != null) carousel.carousel.ItemsSource = null;
                    }

                    // The modal is popped before the root is replaced, so it never sits above the
                    // login page.
                    await Navigation.PopModalAsync(false);
                    // Replacing the application's root page discards this flyout page and its
                    // detail pane.
                    Application.Current.MainPage = new NavigationPage(new LoginPage());
                    // Only the RestClient "SessionExpired" subscription is removed here; the
                    // others stay registered on this instance.
                    MessagingCenter.Unsubscribe<RestClient, string>(this, "SessionExpired");
                    break;
                default:
                    // Fallback for any title without a case above.
                    Detail = new NavigationPage(new SliderSample());
                    break;
            }
        }
    }
}
