/*
 * Drives the dashboard screen. It loads the signed-in employee, the menu modules and the
 * attendance indicators, builds the menu tiles and carousel cards from them, and posts clock-ins.
 * The constructor creates the repositories and collections, starts LoadItems and seeds the sales
 * card; LoadItems fetches employee details, then menu options, then indicators, in that order.
 * Each setter of a value shown on a card calls UpdateCarouselModel, so the cards are rebuilt
 * whenever one of those values changes. The page-appearing command refreshes the greeting, unread
 * counts, toolbar badge and tiles. OnSubmit reports clock-in progress through SubmitActions and
 * then reloads indicators, and the customer constant picks the card order and the tile set.
 */
using Newtonsoft.Json;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dashboard;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.Models.Main;
using DaltaLio.Repository;
using DaltaLio.Repository.General;
using DaltaLio.Repository.HR;
using DaltaLio.RestApiClient;
using DaltaLio.Services;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

using SelsaVikDashboardModel = DaltaLio.Models.Dashboard.SelsaVikDashboardModel;


namespace DaltaLio.ViewModels.Dashboard
{
    public class DashboardOptionViewModel : BaseViewModel
    {
        readonly AuthRepository authRepository;
        readonly ProfileRepository profileRepository;
        readonly AttendanceRepository attendanceRepository;
        readonly MenuOptionsRepository menuRepository;

        /// <summary>
        /// Each read of these properties creates a new Command, so a binding gets a fresh instance
        /// every time it reads one.
        /// </summary>
        public ICommand LoadItemsCommand { get { return new Command(LoadItems); } }
        public ICommand SubmitCommand { get { return new Command(OnSubmit); } }
        public ICommand PageAppearingCommand { get { return new Command(UpdateOptionBadgeCounts); } }

        /// <summary>
        /// Set by the page. It receives the unread message count as text, or an empty string when
        /// the count is zero, and is only called once it has been set.
        /// </summary>
        public Action<string> UpdateToolbarBadge;
        /// <summary>
        /// Set by the page. OnSubmit sends it Loading, then Success or Error with the server or
        /// exception message, and calls it without a null check, so it has to be set before a
        /// clock-in is submitted.
        /// </summary>
        public Action<ResourceClient<object>> SubmitActions;

        public ObservableCollection<ButtonOptionModel> MenuOptions { get; set; }
        public ObservableCollection<ClockIndicatorModel> Indicators { get; set; }
        /// <summary>
        /// Every indicator from the last load, enabled or not, while Indicators holds only the
        /// enabled ones.
        /// </summary>
        public ObservableCollection<ClockIndicatorModel> AllIndicators { get; set; }
        /// <summary>
        /// Replaced by GetMenuOptionsBasedOnUserSettings with the server's module list;
        /// SetUpX70MenuOption adds a tile only for modules found here.
        /// </summary>
        public ObservableCollection<ModuleEnum> Modules { get; set; }

        /// <summary>
        /// Set while OnSubmit awaits the location check, a stretch in which IsBusy is still false,
        /// so a second tap in that window returns at once.
        /// </summary>
        bool _isAwaitingClockIn;

        /// <summary>
        /// Starts true so the clock-in card shows its loading state until the first indicator load
        /// ends.
        /// </summary>
        bool _isFetchingIndicators = true;
        public bool IsFetchingIndicators
        {
            set
            {
                SetProperty(ref _isFetchingIndicators, value);
                UpdateCarouselModel();
            }
            get { return _isFetchingIndicators; }
        }

        /// <summary>
        /// Height of the clock-in options row: 0 until indicators load, then 40 per enabled
        /// indicator plus 10.
        /// </summary>
        Constraint _clockInOptionHeight;
        public Constraint ClockInOptionHeight
        {
            set => SetProperty(ref _clockInOptionHeight, value);
            get => _clockInOptionHeight;
        }

        bool _isClockedInEnabled = true;
        public bool IsClockedInEnabled
        {
            set
            {
                SetProperty(ref _isClockedInEnabled, value);
                UpdateCarouselModel();
            }
            get { return _isClockedInEnabled; }
        }

        ClockIndicatorModel _indicatorModel;
        public ClockIndicatorModel IndicatorModel
        {
            set
            {
                SetProperty(ref _indicatorModel, value);
                UpdateCarouselModel();
            }
            get { return _indicatorModel; }
        }

        UserDashboardModel _userDashboardModel;
        public UserDashboardModel UserDashboardDetails
        {
            set
            {
                SetProperty(ref _userDashboardModel, value);
                UpdateCarouselModel();
            }
            get { return _userDashboardModel; }
        }
        EmployeeDetailsModel _loggedInEmployeeModel;
        public EmployeeDetailsModel LoggedInEmployeeModel
        {
            set
            {
                SetProperty(ref _loggedInEmployeeModel, value);
                UpdateCarouselModel();
            }
            get { return _loggedInEmployeeModel; }
        }

        string _greeting;
        public string Greeting
        {
            set { SetProperty(ref _greeting, value); }
            get { return _greeting; }
        }

        bool _isCarouselSwipeable;
        public bool IsCarouselSwipeable
        {
            set { SetProperty(ref _isCarouselSwipeable, value); }
            get { return _isCarouselSwipeable; }
        }

        SalesDashboardModel _salesDashboardModel;
        public SalesDashboardModel SalesDashboardModel
        {
            set
            {
                SetProperty(ref _salesDashboardModel, value);
                UpdateCarouselModel();
            }
            get { return _salesDashboardModel; }
        }

        /// <summary>
        /// Carousel cards filled by UpdateCarouselModel; assigning this property does not rebuild
        /// them.
        /// </summary>
        ObservableCollection<SelsaVikDashboardModel> _selsaVikCarouselItems;
        public ObservableCollection<SelsaVikDashboardModel> SelsaVikCarouselItems
        {
            set
            {
                SetProperty(ref _selsaVikCarouselItems, value);
            }
            get { return _selsaVikCarouselItems; }
        }

        public DashboardOptionViewModel()
        {
            attendanceRepository = new AttendanceRepository();
            authRepository = new AuthRepository();
            profileRepository = new ProfileRepository();
            menuRepository = new MenuOptionsRepository();
            Modules = new ObservableCollection<ModuleEnum>();
            Indicators = new ObservableCollection<ClockIndicatorModel>();
            AllIndicators = new ObservableCollection<ClockIndicatorModel>();
            SelsaVikCarouselItems = new ObservableCollection<SelsaVikDashboardModel>();
            // Only the SELSAVIK build lets the user swipe, since only it shows two cards.
            IsCarouselSwipeable = Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.SELSAVIK;
            ClockInOptionHeight = Constraint.Constant(0);

            // LoadItems is async void and is not awaited, so the constructor carries on while its
            // requests are pending.
            LoadItems();

            // UpdateCarouselModel reads this model's monthly fields, so every setter that calls it
            // relies on SalesDashboardModel being set. The sales card starts from these fixed
            // figures with the monthly tab highlighted.
            SalesDashboardModel = new SalesDashboardModel()
            {
                MonthlySales = 287758,
                MonthlyTarget = 350000.92M,
                MonthlySalesProgress = 0.82M,
                MonthlySalesProgressPercent = 82,
                YearlySales = 575569,
                YearlyTarget = 922327.87M,
                YearlySalesProgressPercent = 62,
                YearlySalesProgress = 0.62M,
                LastUpdate = DateTime.Now,

                MonthlyColor = Color.White,
                MonthlyTextColor = Color.FromHex("#555"),

                YearlyColor = Color.Transparent,
                YearlyTextColor = Color.White,
            };
            UpdateCarouselModel();
        }

        public void SetupGreeting()
        {
            // For example, hour 9 gives Good Morning, hours 12 through 17 give Good Afternoon, and
            // 18 onward gives Good Evening.
            var hour = DateTime.Now.Hour;
            Greeting = hour < 12 ? "Good Morning" : hour < 18 ? "Good Afternoon" : "Good Evening";
        }

        /// <summary>
        /// Rebuilds both carousel cards from current state. Page marks card order: SELSAVIK puts
        /// sales at 0 and clock-in at 1; other customers show only the clock-in card at 0.
        /// </summary>
        void UpdateCarouselModel()
        {
            // Clock-in card, copying the employee, dashboard counts, selected indicator and
            // clock-in flags as they are at this moment.
            var x70Model = new SelsaVikDashboardModel()
            {
                LoggedInEmployeeModel = LoggedInEmployeeModel,
                UserDashboardDetails = UserDashboardDetails,
                IndicatorModel = IndicatorModel,
                IsClockedInEnabled = IsClockedInEnabled,
                IsFetchingIndicators = IsFetchingIndicators,
                Page = Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.SELSAVIK ? 1 : 0,
            };
            // Sales card, always built on the monthly figures, so a rebuild drops any yearly
            // selection made by UpdateSalesValues.
            var selsavikModel = new SelsaVikDashboardModel()
            {
                SalesDashboardModel = SalesDashboardModel,
                CurrentInfoTitle = SalesDashboardModel.MonthlyTitle,
                CurrentProgress = SalesDashboardModel.MonthlySalesProgress,
                CurrentProgressPercent = SalesDashboardModel.MonthlySalesProgressPercent,
                CurrentSales = SalesDashboardModel.MonthlySales,
                CurrentTarget = SalesDashboardModel.MonthlyTarget,
                Page = Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.SELSAVIK ? 0 : 1,
            };
            // The first call adds the cards and later calls replace them by index; for SELSAVIK
            // that needs both slots filled by the first call. For other customers the sales card
            // is built but never added.
            if (SelsaVikCarouselItems.Count == 0)
            {
                if (Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.SELSAVIK)
                {
                    SelsaVikCarouselItems.Add(selsavikModel);
                    SelsaVikCarouselItems.Add(x70Model);
                }
                else
                {
                    SelsaVikCarouselItems.Add(x70Model);
                }
            }
            else
            {
                if (Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.SELSAVIK)
                {
                    SelsaVikCarouselItems[0] = selsavikModel;
                    SelsaVikCarouselItems[1] = x70Model;
                }
                else
                {
                    SelsaVikCarouselItems[0] = x70Model;
                }
            }

            // Raised so that bindings on this property re-read the collection after its items are
            // replaced.
            OnPropertyChanged(nameof(SelsaVikCarouselItems));
        }

        void UpdateMessagesBadge()
        {
            // Does nothing until the dashboard counts have loaded and the page has set
            // UpdateToolbarBadge.
            if (UserDashboardDetails != null && UpdateToolbarBadge != null)
            {
                // For example, 3 unread gives "3", while 0 gives an empty string rather than "0".
                var badgeText = UserDashboardDetails.MessagesUnreadCount != 0 ? UserDashboardDetails.MessagesUnreadCount.ToString() : "";
                UpdateToolbarBadge(badgeText);
            }
        }

        async void LoadItems()
        {
            // Returns only when a fetch and a refresh are both under way; with just one of them
            // set, the load still runs.
            if (IsFetching && IsRefreshing)
            {
                return;
            }
            IsFetching = true;
            try
            {
                // Employee details come first; a null Data keeps the previous
                // LoggedInEmployeeModel.
                var details = await profileRepository.GetEmployeeDetails();
                if (details.Data != null)
                {
                    LoggedInEmployeeModel = details.Data;
                }
                await GetMenuOptionsBasedOnUserSettings();
                await OnLoadIndicators();
            }
            catch (Exception ex)
            {
                // Any failure skips the remaining steps, but the flags below are still cleared.
                Console.WriteLine(ex);
            }
            // Cleared after success or failure, which also ends the IsFetching set inside
            // GetMenuOptionsBasedOnUserSettings.
            IsFetching = false;
            IsRefreshing = false;
        }

        async Task GetMenuOptionsBasedOnUserSettings()
        {
            // Emptied first, so after a failed or null response any later tile build sees no
            // modules.
            Modules = new ObservableCollection<ModuleEnum>();
            // SELSAVIK uses a fixed menu and never asks the server for modules.
            if (Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.SELSAVIK)
            {
                SetupMenuOptions();
                return;
            }
            IsFetching = true;

            try
            {
                var menuResponse = await menuRepository.GetAvailableOptionsForUser();
                if (menuResponse.Data != null)
                {
                    // Tiles are built from the new modules, and the same list is broadcast as
                    // "UpdateMenu" with this view model as sender.
                    Modules = new ObservableCollection<ModuleEnum>(menuResponse.Data.Modules);
                    SetupMenuOptions();
                    MessagingCenter.Send(this, "UpdateMenu", menuResponse.Data.Modules);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        public async Task OnLoadIndicators()
        {
            // This setter rebuilds the carousel so the clock-in card shows loading; the false
            // assignment below rebuilds it again after success or failure.
            IsFetchingIndicators = true;
            try
            {
                var indicatorResponse = await attendanceRepository.GetAttendanceIndicator();
                // An exception here is swallowed, leaving the indicators and IndicatorModel as
                // they were.
                UpdateClockInOptions(indicatorResponse.Data);
            }
            catch (Exception)
            {
            }
            IsFetchingIndicators = false;

        }
        /// <summary>
        /// Splits the indicators into all and enabled ones, picks the one the clock-in button will
        /// post, and sizes the options row. For example, 3 indicators with 2 enabled give an
        /// Indicators list of 2, IndicatorModel set to the first enabled one, clock-in enabled and
        /// a height of 2 × 40 + 10 = 90.
        /// </summary>
        public void UpdateClockInOptions(List<ClockIndicatorModel> clockIndicators)
        {
            AllIndicators.Clear();
            AllIndicators.AddRange(clockIndicators);
            Indicators.Clear();
            Indicators.AddRange(clockIndicators.FindAll(x => x.IsEnabled == true));
            // With none enabled, the last indicator is still shown but clock-in is disabled and
            // the height is 10. An empty list also leaves IndicatorModel unchanged.
            if (Indicators.Count == 0)
            {
                if (AllIndicators.Count > 0)
                {
                    IndicatorModel = AllIndicators[AllIndicators.Count - 1];
                }
                // Set back to true when a later load returns enabled indicators.
                IsClockedInEnabled = false;
            }
            else
            {
                IndicatorModel = Indicators[0];
                IsClockedInEnabled = true;
            }
            ClockInOptionHeight = Constraint.Constant((Indicators.Count * 40) + 10);
        }

        /// <summary>
        /// Module-driven tiles: one tile per module found in Modules, in this fixed order, followed
        /// by News and Messages, which are always added with their unread counts.
        /// </summary>
        void SetUpX70MenuOption()
        {
            // A new collection on each call, so the change reaches the view through the
            // OnPropertyChanged at the end rather than through collection events.
            MenuOptions = new ObservableCollection<ButtonOptionModel>();

            if (Modules.Contains(ModuleEnum.Absence))
            {
                MenuOptions.Add(new ButtonOptionModel
                {
                    OptionClassId = nameof(ModuleEnum.Absence),
                    OptionTitle = nameof(ModuleEnum.Absence),
                    OptionImage = "ic_main_leave.png"
                });
            }


            if (Modules.Contains(ModuleEnum.Attendance))
            {
                MenuOptions.Add(new ButtonOptionModel
                {
                    OptionClassId = nameof(ModuleEnum.Attendance),
                    OptionTitle = nameof(ModuleEnum.Attendance),
                    OptionImage = "ic_main_attendance.png"
                });
            }
            // The Reimbursement module is shown as a tile named and identified after
            // ReimbursementType.Claim.
            if (Modules.Contains(ModuleEnum.Reimbursement))
            {
                MenuOptions.Add(new ButtonOptionModel
                {
                    OptionClassId = nameof(ReimbursementType.Claim),
                    OptionTitle = nameof(ReimbursementType.Claim),
                    OptionImage = "ic_main_claim.png"
                });
            }


            if (Modules.Contains(ModuleEnum.Payroll))
            {
                MenuOptions.Add(new ButtonOptionModel
                {
                    OptionClassId = nameof(ModuleEnum.Payroll),
                    OptionTitle = nameof(ModuleEnum.Payroll),
                    OptionImage = "ic_main_payroll.png"

                });
            }

            if (Modules.Contains(ModuleEnum.Calendar))
            {
                MenuOptions.Add(new ButtonOptionModel
                {

                    OptionClassId = nameof(ModuleEnum.Calendar),
                    OptionTitle = nameof(ModuleEnum.Calendar),
                    OptionImage = "ic_main_calendar.png"
                });
            }

            if (Modules.Contains(ModuleEnum.Workforce))
            {
                MenuOptions.Add(new ButtonOptionModel
                {
                    OptionClassId = nameof(ModuleEnum.Workforce),
                    OptionTitle = nameof(ModuleEnum.Workforce),
                    OptionImage = "ic_main_teams.png"
                });
            }

            // Unread counts stay 0 and the badge stays hidden until UserDashboardDetails has
            // loaded.
            MenuOptions.Add(new ButtonOptionModel
            {
                OptionClassId = nameof(ModuleEnum.News),
                OptionTitle = nameof(ModuleEnum.News),
                OptionImage = "ic_main_news.png",
                NotifCount = UserDashboardDetails == null ? 0 : UserDashboardDetails.CompanyNewsUnreadCount,
                ShowNotif = UserDashboardDetails != null && UserDashboardDetails.CompanyNewsUnreadCount > 0
            });

            MenuOptions.Add(new ButtonOptionModel
            {
                OptionClassId = nameof(ModuleEnum.Messages),
                OptionTitle = nameof(ModuleEnum.Messages),
                OptionImage = "ic_main_message.png",
                NotifCount = UserDashboardDetails == null ? 0 : UserDashboardDetails.MessagesUnreadCount,
                ShowNotif = UserDashboardDetails != null && UserDashboardDetails.MessagesUnreadCount > 0

            });

            OnPropertyChanged(nameof(MenuOptions));
        }

        /// <summary>
        /// Fixed tile set for SELSAVIK, not filtered by modules.
        /// </summary>
        void SetUpSelsaVikMenuOption()
        {
            // Only News and Events take unread counts from UserDashboardDetails; the other tiles
            // carry none.
            MenuOptions = new ObservableCollection<ButtonOptionModel>
            {
                new ButtonOptionModel
                {
                    OptionClassId = nameof(ModuleEnum.HR),
                    OptionTitle = nameof(ModuleEnum.HR),
                    OptionImage = "ic_main_attendance.png"
                },
                new ButtonOptionModel
                {
                    OptionClassId = nameof(ModuleEnum.Sales),
                    OptionTitle = nameof(ModuleEnum.Sales),
                    OptionImage = "ic_main_sales.png"
                },
                new ButtonOptionModel
                {
                    OptionClassId = nameof(ModuleEnum.Calendar),
                    OptionTitle = nameof(ModuleEnum.Calendar),
                    OptionImage = "ic_main_calendar.png"
                },
                new ButtonOptionModel
                {
                    OptionClassId = nameof(ModuleEnum.Workforce),
                    OptionTitle = nameof(ModuleEnum.Workforce),
                    OptionImage = "ic_main_teams.png"
                },
                new ButtonOptionModel
                {
                    OptionClassId = nameof(ModuleEnum.Resources),
                    OptionTitle = nameof(ModuleEnum.Resources),
                    OptionImage = "ic_main_resources.png"
                },
                new ButtonOptionModel
                {
                    OptionClassId = nameof(ModuleEnum.News),
                    OptionTitle = nameof(ModuleEnum.News),
                    OptionImage = "ic_main_news.png",
                    NotifCount = UserDashboardDetails == null ? 0 : UserDashboardDetails.CompanyNewsUnreadCount,
                    ShowNotif = UserDashboardDetails != null && UserDashboardDetails.CompanyNewsUnreadCount > 0
                },
                new ButtonOptionModel
                {
                    OptionClassId = nameof(ModuleEnum.Events),
                    OptionTitle = nameof(ModuleEnum.Events),
                    OptionImage = "ic_main_events.png",
                    NotifCount = UserDashboardDetails == null ? 0 : UserDashboardDetails.EventsUnreadCount,
                    ShowNotif = UserDashboardDetails != null && UserDashboardDetails.EventsUnreadCount > 0
                },
                new ButtonOptionModel
                {
                    OptionClassId = nameof(ModuleEnum.Media),
                    OptionTitle = nameof(ModuleEnum.Media),
                    OptionImage = "ic_main_media.png",
                }
            };

            OnPropertyChanged(nameof(MenuOptions));
        }

        /// <summary>
        /// Toggles the sales card between monthly and yearly values and swaps tab colors. Assumes
        /// item 0 is the sales card, which holds only in the SELSAVIK order.
        /// </summary>
        public void UpdateSalesValues(bool monthly)
        {
            // Writes into the existing card rather than rebuilding it. With monthly false, the
            // yearly values are shown and the yearly tab turns white with dark text, while the
            // monthly tab goes transparent with white text.
            if (SelsaVikCarouselItems != null && SelsaVikCarouselItems.Count > 0)
            {
                SelsaVikCarouselItems[0].CurrentInfoTitle = monthly ? SalesDashboardModel.MonthlyTitle : SalesDashboardModel.YearlyTitle;
                SelsaVikCarouselItems[0].CurrentProgress = monthly ? SalesDashboardModel.MonthlySalesProgress : SalesDashboardModel.YearlySalesProgress;
                SelsaVikCarouselItems[0].CurrentProgressPercent = monthly ? SalesDashboardModel.MonthlySalesProgressPercent : SalesDashboardModel.YearlySalesProgressPercent;
                SelsaVikCarouselItems[0].CurrentSales = monthly ? SalesDashboardModel.MonthlySales : SalesDashboardModel.YearlySales;
                SelsaVikCarouselItems[0].CurrentTarget = monthly ? SalesDashboardModel.MonthlyTarget : SalesDashboardModel.YearlyTarget;
                //colors
                SelsaVikCarouselItems[0].SalesDashboardModel.MonthlyColor = monthly ? Color.White : Color.Transparent;
                SelsaVikCarouselItems[0].SalesDashboardModel.MonthlyTextColor = monthly ? Color.FromHex("#555") : Color.White;

                SelsaVikCarouselItems[0].SalesDashboardModel.YearlyColor = monthly ? Color.Transparent : Color.White;
                SelsaVikCarouselItems[0].SalesDashboardModel.YearlyTextColor = monthly ? Color.White : Color.FromHex("#555");

            }
        }
        public void UpdateUserApplicationValues()
        {
            if (SelsaVikCarouselItems != null && SelsaVikCarouselItems.Count > 0)
            {
                // Index of the clock-in card: 1 when SELSAVIK puts the sales card first, 0
                // otherwise.
                int page = Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.SELSAVIK ? 1 : 0;
                SelsaVikCarouselItems[page].UserDashboardDetails = UserDashboardDetails;
            }
        }
        /// <summary>
        /// Runs each time the page appears. The greeting is set before the request, so it changes
        /// even if the request fails, and every failure is swallowed.
        /// </summary>
        public async void UpdateOptionBadgeCounts()
        {
            try
            {
                SetupGreeting();
                var response = await profileRepository.GetDashboardDetails();
                // The setter rebuilds the carousel with the new counts.
                UserDashboardDetails = new UserDashboardModel(response.Data);

                UpdateMessagesBadge();
                UpdateUserApplicationValues();
                // The tiles carry the unread counts as they were when built, so built ones are rebuilt.
                if (MenuOptions != null)
                {
                    SetupMenuOptions();
                }
            }
            catch (Exception)
            {
            }
        }

        void SetupMenuOptions()
        {
            // Only the DaltaLio customer gets the module-driven menu; every other customer gets
            // the SELSAVIK tiles.
            if (Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.DaltaLio)
            {
                SetUpX70MenuOption();
            }
            else
            {
                SetUpSelsaVikMenuOption();
            }
        }
        /// <summary>
        /// Guards against re-entry: IsBusy covers the posting stage and _isAwaitingClockIn covers
        /// the location check before it.
        /// </summary>
        public async void OnSubmit()
        {
            if (IsBusy || _isAwaitingClockIn) { return; }
            _isAwaitingClockIn = true;
            var isLocationOn = await LocationHelper.Instance.CheckIfLocationEnabled();
            // Cleared before the checks below, so an early return does not block later taps.
            _isAwaitingClockIn = false;
            // Without location or a selected indicator nothing is posted and SubmitActions is
            // never called.
            if (!isLocationOn || IndicatorModel == null) { return; }
            IsBusy = true;
            SubmitActions(ResourceClient<object>.Loading());

            try
            {
                var location = await LocationHelper.Instance.GetLastKnowLocation();
                // Posts the last known position together with the code of the selected indicator.
                var clockInResponse = await attendanceRepository.PostAttendance(new ClockInRequestDto
                {
                    Latitude = location.Latitude,
                    Longitude = location.Longitude,
                    Indicator = IndicatorModel.Code
                });
                if (clockInResponse.Success)
                {
                    SubmitActions(ResourceClient<object>.Success(null, ""));
                }
                else
                {
                    SubmitActions(ResourceClient<object>.Error(clockInResponse.Message));
                }
            }
            catch (Exception ex)
            {
                SubmitActions(ResourceClient<object>.Error(ex.Message));
            }
            finally
            {
                IsBusy = false;
                // Reloads indicators after success or failure. It is not awaited, so OnSubmit ends
                // before the reload does.
                OnLoadIndicators();
            }
        }

        public async Task InitializeUserDetailsAsync()
        {
            // The setter rebuilds the carousel with this employee.
            LoggedInEmployeeModel = await authRepository.GetLoginEmployee();
        }
    }
}
