/*
 * Gathers the state a dashboard screen binds to: the logged-in employee, the user's leave and
 * request counters, clock-in indicator data, the sales model, and a set of current target, sales,
 * progress and title values. Every public property stores its value and raises PropertyChanged
 * with its own name, so a bound view refreshes on each assignment, including one that repeats the
 * same value. The JsonIgnore marks sit on the private backing fields, so Json.NET serializes the
 * public properties and fills them through their setters, which also raises the notifications.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Common;
using DaltaLio.Models.HR.Attendance;
using Newtonsoft.Json;

namespace DaltaLio.Models.Dashboard
{
    public class SelsaVikDashboardModel : HasNotifyPropertyChanged
    {
        [JsonIgnore]
        private int _page;

        [JsonIgnore]
        private EmployeeDetailsModel _loggedInEmployeeModel;

        [JsonIgnore]
        private UserDashboardModel _userDashboardDetails;

        [JsonIgnore]
        private bool _isClockedInEnabled;

        [JsonIgnore]
        private bool _isFetchingIndicators;

        [JsonIgnore]
        private ClockIndicatorModel _indicatorModel;

        [JsonIgnore]
        private SalesDashboardModel _salesDashboardModel;

        [JsonIgnore]
        private decimal _currentTarget;

        [JsonIgnore]
        private decimal _currentSales;

        [JsonIgnore]
        private decimal _currentProgressPercent;

        [JsonIgnore]
        private decimal _currentProgress;

        [JsonIgnore]
        private string _currentInfoTitle;

        /// <summary>
        /// This is a plain int with no range check here, so any value is stored and announced.
        /// </summary>
        public int Page
        {
            get { return _page; }
            set
            {
                _page = value;
                OnPropertyChanged("Page");
            }
        }

        public EmployeeDetailsModel LoggedInEmployeeModel
        {
            get { return _loggedInEmployeeModel; }
            set
            {
                _loggedInEmployeeModel = value;
                OnPropertyChanged("LoggedInEmployeeModel");
            }
        }

        /// <summary>
        /// The counters in this model clamp negative values to zero when read, so a view bound
        /// through this property never shows a negative count.
        /// </summary>
        public UserDashboardModel UserDashboardDetails
        {
            get { return _userDashboardDetails; }
            set
            {
                _userDashboardDetails = value;
                OnPropertyChanged("UserDashboardDetails");
            }
        }

        public bool IsClockedInEnabled
        {
            get { return _isClockedInEnabled; }
            set
            {
                _isClockedInEnabled = value;
                OnPropertyChanged("IsClockedInEnabled");
            }
        }

        public bool IsFetchingIndicators
        {
            get { return _isFetchingIndicators; }
            set
            {
                _isFetchingIndicators = value;
                OnPropertyChanged("IsFetchingIndicators");
            }
        }

        public ClockIndicatorModel IndicatorModel
        {
            get { return _indicatorModel; }
            set
            {
                _indicatorModel = value;
                OnPropertyChanged("IndicatorModel");
            }
        }

        /// <summary>
        /// Bindings that reach into the nested model refresh when this reference is replaced.
        /// Assigning its numeric properties in place leaves those bindings stale, because those
        /// setters raise no event.
        /// </summary>
        public SalesDashboardModel SalesDashboardModel
        {
            get { return _salesDashboardModel; }
            set
            {
                _salesDashboardModel = value;
                OnPropertyChanged("SalesDashboardModel");
            }
        }

        /// <summary>
        /// The Current values are independent of each other. Nothing here derives
        /// CurrentProgressPercent or CurrentProgress from CurrentSales and CurrentTarget, so the
        /// caller must set them together to keep them consistent.
        /// </summary>
        public decimal CurrentTarget
        {
            get { return _currentTarget; }
            set
            {
                _currentTarget = value;
                OnPropertyChanged("CurrentTarget");
            }
        }

        public decimal CurrentSales
        {
            get { return _currentSales; }
            set
            {
                _currentSales = value;
                OnPropertyChanged("CurrentSales");
            }
        }

        public decimal CurrentProgressPercent
        {
            get { return _currentProgressPercent; }
            set
            {
                _currentProgressPercent = value;
                OnPropertyChanged("CurrentProgressPercent");
            }
        }

        public decimal CurrentProgress
        {
            get { return _currentProgress; }
            set
            {
                _currentProgress = value;
                OnPropertyChanged("CurrentProgress");
            }
        }

        public string CurrentInfoTitle
        {
            get { return _currentInfoTitle; }
            set
            {
                _currentInfoTitle = value;
                OnPropertyChanged("CurrentInfoTitle");
            }
        }
    }
}
