/*
 * Builds the side menu in one of two layouts, chosen by the customer constant. For SELSAVIK the
 * menu is a fixed list with expandable HR and Sales groups whose child items are built once.
 * ToggleHeader flips a group's flag and rebuilds the whole list so the items pick up the new
 * state. For other customers the menu depends on the modules the repository reports for the user:
 * GetMenuOptionsBasedOnUserSettings loads them, falls back to a default set on error, builds the
 * flyout from them and broadcasts the module list. Both paths replace FlyoutPageItems with a new
 * collection instead of editing it, and the logged-in employee's details load separately from the
 * constructor.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Main;
using DaltaLio.Repository;
using DaltaLio.Repository.General;
using DaltaLio.ViewModels.Common;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Main
{
    public class FlyoutMenuViewModel : BaseViewModel
    {
        private readonly ProfileRepository profileRepository;
        private readonly MenuOptionsRepository menuRepository;
        private readonly AuthRepository authRepository;
        /// <summary>
        /// Modules starts empty and is replaced, not edited, when modules load; SetupX70Flyout
        /// reads it.
        /// </summary>
        public ObservableCollection<ModuleEnum> Modules { get; set; }
        private EmployeeDetailsModel _currentLoggedIn;

        public ObservableCollection<FlyoutPageItem> FlyoutPageItems { get => _flyoutPageItems; set => SetProperty(ref _flyoutPageItems, value); }

        /// <summary>
        /// SetupHRSubMenu and SetupSalesSubMenu replace these initial empty instances, and they run
        /// only on the SELSAVIK path.
        /// </summary>
        private ObservableCollection<FlyoutPageItem> _hrMenuItems = new ObservableCollection<FlyoutPageItem>();
        private ObservableCollection<FlyoutPageItem> _salesMenuItems = new ObservableCollection<FlyoutPageItem>();
        private ObservableCollection<FlyoutPageItem> _flyoutPageItems = new ObservableCollection<FlyoutPageItem>();
        public ICommand ShowHideDetails { get; }

        public EmployeeDetailsModel CurrentLoggedIn
        {
            get => _currentLoggedIn;
            set
            {
                SetProperty(ref _currentLoggedIn, value);
            }
        }

        private bool _isHRExpanded;
        public bool IsHRExpanded { get => _isHRExpanded; set => SetProperty(ref _isHRExpanded, value); }
        private bool _isSalesExpanded;
        public bool IsSalesExpanded { get => _isSalesExpanded; set => SetProperty(ref _isSalesExpanded, value); }

        public FlyoutMenuViewModel()
        {
            authRepository = new AuthRepository();
            profileRepository = new ProfileRepository();
            menuRepository = new MenuOptionsRepository();
            Modules = new ObservableCollection<ModuleEnum>();
            // The command takes the group title as a string; ToggleHeader lists the titles it acts
            // on.
            ShowHideDetails = new Command<string>((title) => ToggleHeader(title));

            // This call is not awaited. It runs up to its first await and sets IsFetching, so the
            // flag is already true when the menu loading below starts.
            InitializeLoginDetails();

            if (Helpers.Constants.Constants.APP_CUSTOMER == Helpers.Enums.CustomerEnum.CustomerEnumType.SELSAVIK)
            {
                // The submenus must exist before SetupSelsaVikFlyout runs, because it passes these
                // collections to the HR and Sales items as their ChildMenu.
                SetupHRSubMenu();
                SetupSalesSubMenu();
                SetupSelsaVikFlyout();
            }
            else
            {
                GetMenuOptionsBasedOnUserSettings();
            }
        }

        private async void GetMenuOptionsBasedOnUserSettings()
        {
            // This returns only when IsFetching and IsRefreshing are both true, so IsFetching
            // being set by InitializeLoginDetails does not stop it by itself.
            if (IsFetching && IsRefreshing)
                return;

            IsFetching = true;

            try
            {
                var res = await menuRepository.GetAvailableOptionsForUser();
                // A null Data leaves Modules as it was, which on first load is the empty
                // collection from the constructor, so the flyout then gets only the items not tied
                // to a module.
                if (res.Data != null)
                {
                    Modules = new ObservableCollection<ModuleEnum>(res.Data.Modules);
                }
                SetupX70Flyout();
            }
            catch (Exception e)
            {
                // On any exception a default set of six modules is used, and it enables every
                // module-dependent item in the X70 flyout.
                Modules = new ObservableCollection<ModuleEnum>()
                {
                    ModuleEnum.Absence,
                    ModuleEnum.Attendance,
                    ModuleEnum.Calendar,
                    ModuleEnum.Payroll,
                    ModuleEnum.Reimbursement,
                    ModuleEnum.Workforce,
                };
                SetupX70Flyout();
                Console.WriteLine(e);
            }
            finally
            {
                // The message is sent on both the success and the fallback path, so UpdateModules
                // subscribers receive the module list the flyout was built from.
                MessagingCenter.Send(this, "UpdateModules", Modules);
            }
            // These lines run after the finally block, so they are skipped if an exception escapes
            // both try and catch.
            IsFetching = false;
            IsRefreshing = false;
        }

        public  void ToggleHeader(string title)
        {
            // Titles other than Sales and HR change no flag but still trigger the rebuild below.
            switch (title)
            {
                case "Sales":
                    IsSalesExpanded = !IsSalesExpanded;
                    break;
                case "HR":
                    IsHRExpanded = !IsHRExpanded;
                    break;
            }            
          
            // Each item copies IsExpanded and ExpandedIcon when it is built, so the whole list
            // must be rebuilt for a changed flag to show.
            SetupSelsaVikFlyout();
        }

        public async Task InitializeLoginDetails()
        {
            // A second call made while the first is still fetching returns at once; the flag is
            // shared with GetMenuOptionsBasedOnUserSettings.
            if (IsFetching)
                return;

            IsFetching = true;

            try
            {
                var res = await profileRepository.GetEmployeeDetails();
                // CurrentLoggedIn keeps its previous value when Data is null or the call throws.
                if (res.Data is not null)
                    CurrentLoggedIn = res.Data;
            }
            catch (Exception)
            {
                // ignored
            }

            IsFetching = false;
        }
        void SetupX70Flyout()
        {
            // The item order comes from this code, not from Modules: Modules {Payroll, Calendar}
            // gives Home, Calendar, Payroll, then the six fixed items from News to Logout.
            var flyout = new ObservableCollection<FlyoutPageItem>();

            flyout.Add(new FlyoutPageItem { Title = "Home", IconSource = "ic_home_1.png" });
            if (Modules.Contains(ModuleEnum.Calendar))
                flyout.Add(new FlyoutPageItem { Title = "Calendar", IconSource = "ic_calendar_1.png" });
            if (Modules.Contains(ModuleEnum.Workforce))
                flyout.Add(new FlyoutPageItem { Title = "Workforce", IconSource = "ic_teams_1.png" });
            if (Modules.Contains(ModuleEnum.Absence))
                flyout.Add(new FlyoutPageItem { Title = "Absence", IconSource = "ic_calendar_2.png" });
            if (Modules.Contains(ModuleEnum.Reimbursement))
                flyout.Add(new FlyoutPageItem { Title = "Claim", IconSource = "ic_claim_1.png" });
            if (Modules.Contains(ModuleEnum.Attendance))
                flyout.Add(new FlyoutPageItem { Title = "Attendance", IconSource = "ic_attendance_2.png" });
            if (Modules.Contains(ModuleEnum.Payroll))
                flyout.Add(new FlyoutPageItem { Title = "Payroll", IconSource = "ic_payroll_1.png" });
            flyout.Add(new FlyoutPageItem { Title = "News", IconSource = "ic_news_1.png" });
            flyout.Add(new FlyoutPageItem { Title = "Messages", IconSource = "ic_message_1.png" });
            flyout.Add(new FlyoutPageItem { Title = "Feedback", IconSource = "ic_feedback_1.png" });
            flyout.Add(new FlyoutPageItem { Title = "Profile", IconSource = "ic_profile_1.png" });
            flyout.Add(new FlyoutPageItem { Title = "Change Password", IconSource = "ic_reset_password.png" });
            flyout.Add(new FlyoutPageItem { Title = "Logout", IconSource = "ic_logout_1.png" });

            FlyoutPageItems = flyout;
            OnPropertyChanged("FlyoutPageItems");
        }
        void SetupSelsaVikFlyout()
        {
            var flyout = new ObservableCollection<FlyoutPageItem>();
            flyout.Add(new FlyoutPageItem
            {
                Title = "Home",
                IconSource = "ic_home_1.png",
                
            });
            // The child collections are the same instances on every rebuild; only IsExpanded and
            // the arrow icon follow the flags.
            flyout.Add(new FlyoutPageItem
            {
                Title = "HR",
                IconSource = "ic_attendance_1.png",
                IsExpandable = true,
                IsExpanded = IsHRExpanded,
                ChildMenu = _hrMenuItems ,
                ExpandedIcon = IsHRExpanded ? "ic_arrow_collapse.png" : "ic_arrow_expand.png"
            });
            flyout.Add(new FlyoutPageItem
            { 
                Title = "Sales",
                IconSource = "ic_sales_2.png",
                IsExpandable = true,
                IsExpanded = IsSalesExpanded,
                ChildMenu = _salesMenuItems,
                ExpandedIcon = IsSalesExpanded ? "ic_arrow_collapse.png" : "ic_arrow_expand.png"
            });

            // Unlike the X70 layout, these items do not depend on any module list.
            flyout.Add(new FlyoutPageItem {Title = "Calendar" ,IconSource = "ic_calendar_1.png"});
            flyout.Add(new FlyoutPageItem { Title = "Workforce" ,IconSource = "ic_teams_1.png"});
            flyout.Add(new FlyoutPageItem { Title = "Resources" ,IconSource = "ic_resources_2.png" });
            flyout.Add(new FlyoutPageItem {Title="News", IconSource =  "ic_news_1.png" });
            flyout.Add(new FlyoutPageItem { Title = "Events", IconSource = "ic_events_2.png" });
            flyout.Add(new FlyoutPageItem { Title = "Media", IconSource = "ic_resources_2.png" });
            flyout.Add(new FlyoutPageItem {Title = "Messages", IconSource = "ic_message_1.png"});
            flyout.Add(new FlyoutPageItem {Title ="Feedback", IconSource = "ic_feedback_1.png"});
            flyout.Add(new FlyoutPageItem {Title="Profile", IconSource = "ic_profile_1.png"});
            flyout.Add(new FlyoutPageItem {Title="Change Password", IconSource ="ic_reset_password.png"});
            flyout.Add(new FlyoutPageItem {Title = "Logout", IconSource = "ic_logout_1.png"});

            FlyoutPageItems = flyout;
            OnPropertyChanged("FlyoutPageItems");
        }
        void SetupHRSubMenu()
        {
            var menu = new ObservableCollection<FlyoutPageItem>();
            menu.Add(new FlyoutPageItem { Title = "Absence" ,IconSource = "ic_calendar_2.png" });
            menu.Add(new FlyoutPageItem { Title = "Claim" ,IconSource = "ic_claim_1.png" });
            menu.Add(new FlyoutPageItem { Title = "Attendance", IconSource = "ic_attendance_2.png" });
            menu.Add(new FlyoutPageItem { Title = "Payroll" ,IconSource = "ic_payroll_1.png" });

            // These are four HR entries with the same titles and icons as the module-based
            // Absence, Claim, Attendance and Payroll items in SetupX70Flyout.
            _hrMenuItems = menu;
        }
        void SetupSalesSubMenu()
        {
            var menu = new ObservableCollection<FlyoutPageItem>();
            menu.Add(new FlyoutPageItem { Title = "Business Partner", IconSource = "ic_bp.png" });
            menu.Add(new FlyoutPageItem { Title = "Quotation" ,IconSource = "ic_quote_1.png" });
            menu.Add(new FlyoutPageItem { Title = "Sales Order" ,IconSource = "ic_sales_2.png" });
            menu.Add(new FlyoutPageItem { Title = "Delivery Order" ,IconSource = "ic_do_1.png" });
            menu.Add(new FlyoutPageItem { Title = "Sales Invoice" ,IconSource = "ic_invoice_1.png" });
            menu.Add(new FlyoutPageItem { Title = "Proforma Invoice", IconSource = "ic_proforma_inv_1.png" });
            menu.Add(new FlyoutPageItem {Title ="Credit Note", IconSource ="ic_cn_1.png" });
            menu.Add(new FlyoutPageItem { Title = "Purchase Requisition", IconSource = "ic_pr.png" });
            menu.Add(new FlyoutPageItem { Title = "Stock Alert", IconSource = "ic_stock_alert.png" });
            menu.Add(new FlyoutPageItem { Title = "Customer Aging", IconSource = "ic_aging.png" });
            menu.Add(new FlyoutPageItem { Title = "KPI", IconSource = "ic_kpi.png" });
            
            // These eleven Sales entries go into the field that SetupSelsaVikFlyout reads.
            _salesMenuItems = menu;
        }
    }
}
