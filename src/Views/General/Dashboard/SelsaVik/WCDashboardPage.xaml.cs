/*
 * Code-behind for a dashboard page that binds a DashboardOptionViewModel, shows a carousel, a
 * clock-in options panel and a menu of module buttons, and hosts a draggable bottom sheet. The
 * view model reports request results through SubmitActions, and SubmitResult turns them into an
 * alert or a modal loading page, which a later non-loading result dismisses. MessagingCenter
 * messages from the dashboard child views toggle the clock-in panel, submit a clock-in, and
 * refresh the sales values or the clock-in options. Pan gestures move bottomSheet upward within
 * limits, then snap it to the nearest of three lock heights, capped at _maxLockPan, and
 * pull-to-refresh is re-enabled only when the sheet rests at zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaltaLio.Models.Common;
using DaltaLio.Controls.General.Dashboard;
using DaltaLio.Models.Dashboard;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Dashboard;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;
using DaltaLio.Views.General.Media;
using DaltaLio.Views.General.Resources;
using DaltaLio.Controls.List;
using DaltaLio.Helpers;
using Xamarin.CommunityToolkit;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.Views.HR.Attendance;
using System.Collections.ObjectModel;
using DaltaLio.Helpers.Enums;
using Newtonsoft.Json;

namespace DaltaLio.Views.General.Dashboard.SelsaVik
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WCDashboardPage : ContentPage
    {
        /// <summary>
        /// Upper limit on how far the sheet may be raised; both the live drag and the snapped lock
        /// position are held at or above a TranslationY of -300.
        /// </summary>
        int _maxLockPan = 300;
        DashboardOptionViewModel vm;
        /// <summary>
        /// Cleared while a menu navigation is awaited, so further taps are ignored until the push
        /// completes.
        /// </summary>
        bool _canNavigate = true;
        /// <summary>
        /// Set once the loading modal has been pushed, so SubmitResult knows there is a modal to
        /// pop.
        /// </summary>
        bool isForDismissLoading = false;

        public CarouselView carousel;

        /// <summary>
        /// y holds the sheet's TranslationY at the lock position chosen at the end of the last pan.
        /// </summary>
        double x;
        double y;

        public WCDashboardPage()
        {
            InitializeComponent();

            BindingContext = vm = new DashboardOptionViewModel();

            carousel = DashboardCarouselView;

            DashboardRefreshView.RefreshColor = Device.RuntimePlatform == "iOS" ? Color.White : Color.FromHex("#3999D1");

            // On Android the refresh and scroll views are made input-transparent, so neither they
            // nor their children receive touch input.
            if (Device.RuntimePlatform == "Android")
            {
                DashboardRefreshView.InputTransparent = true;
                DashboardScrollView.InputTransparent = true;
            }

            // Every result the view model raises goes through SubmitResult, which handles loading,
            // error and dismissal.
            vm.SubmitActions += (result) =>
            {
                SubmitResult(result);
            };

            vm.UpdateToolbarBadge += (count) =>
            {
                ToolbarBadgeHelper.AddBadgeInToolbar(this, count);
            };

            OptionCollection.OnClickOption += (option) =>
            {
                OnMenuTapped(option);
            };

            InitializeSubscribers();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Resets the toolbar badge to "0" whenever the page leaves the screen.
            ToolbarBadgeHelper.AddBadgeInToolbar(this, "0");
        }

        /// <summary>
        /// Each subscription is keyed on this page and on the sender type shown, so a message sent
        /// by any other sender type is not received.
        /// </summary>
        void InitializeSubscribers()
        {
            MessagingCenter.Subscribe<WCUserInfoDashboardView>(this, "ToggleClockInOptions", (sender) =>
            {
                clockInOptions.IsVisible = !clockInOptions.IsVisible;

                if (clockInOptions.IsVisible)
                {
                    // The panel height is 40 per indicator plus 10, so 3 indicators give 130. It
                    // is recomputed only when the panel opens, not when it closes.
                    vm.ClockInOptionHeight = Constraint.Constant(vm.Indicators.Count * 40 + 10);
                }
            });

            MessagingCenter.Subscribe<WCUserInfoDashboardView>(this, "UserClockInClicked", (sender) =>
            {
                vm.OnSubmit();
            });

            MessagingCenter.Subscribe<WCSalesInfoDashboardView, bool>(this, "UpdateSalesInfo", (sender, arg) =>
            {
                vm.UpdateSalesValues(arg);
            });

            MessagingCenter.Subscribe<BaseViewModel, List<ClockIndicatorModel>>(this, "UpdateClockinOptions", (sender, arg) =>
            {
                vm.UpdateClockInOptions(arg);
            });
        }

        /// <summary>
        /// A null item is ignored. Otherwise the tapped indicator is stored on the view model and
        /// the panel closes.
        /// </summary>
        void ListView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }

            (BindingContext as DashboardOptionViewModel).IndicatorModel = (ClockIndicatorModel)e.Item;

            clockInOptions.IsVisible = false;
        }

        public void Handle_ItemTapped(object sender, EventArgs e)
        {
            // The tap gesture's parameter becomes the selected indicator. The as cast yields null
            // if it is not a ClockIndicatorModel, and the panel closes either way.
            var parameter = ((TappedEventArgs)e).Parameter;
            (BindingContext as DashboardOptionViewModel).IndicatorModel = parameter as ClockIndicatorModel;

            clockInOptions.IsVisible = false;
        }

        void OnCurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            // Moving the carousel to another item closes any open clock-in panel.
            clockInOptions.IsVisible = false;
        }

        private async void OnMenuTapped(ButtonOptionModel optionModel)
        {
            // Every module page that takes an access-level argument gets this new, empty
            // collection.
            ObservableCollection<ModuleEnum> accessLevelCopy = new ObservableCollection<ModuleEnum>();

            if (_canNavigate)
            {
                _canNavigate = false;

                // An OptionClassId not listed here pushes nothing, and the flag is restored below
                // just the same.
                switch (optionModel.OptionClassId)
                {
                    case "Absence":
                        await Navigation.PushAsync(new HR.Leave.LeaveOptionPage(accessLevelCopy));
                        break;
                    case "Attendance":
                        await Navigation.PushAsync(new HR.Attendance.AttendanceOptionPage(accessLevelCopy));
                        break;
                    case "Calendar":
                        await Navigation.PushAsync(new General.Calendar.CalendarPage(accessLevelCopy));
                        break;
                    case "Claim":
                        await Navigation.PushAsync(new HR.Claim.ClaimOptionPage(accessLevelCopy));
                        break;
                    case "Events":
                        await Navigation.PushAsync(new General.Events.EventsPage());
                        break;
                    case "HR":
                        await Navigation.PushAsync(new HR.HRHomePage());
                        break;
                    case "Media":
                        await Navigation.PushAsync(new General.Media.MediaPage());
                        break;
                    case "Messages":
                        await Navigation.PushAsync(new General.Messages.MessagesPage(accessLevelCopy));
                        break;
                    case "News":
                        await Navigation.PushAsync(new General.News.NewsPage());
                        break;
                    case "Payroll":
                        await Navigation.PushAsync(new HR.Payroll.PayrollPage(accessLevelCopy));
                        break;
                    case "Resources":
                        await Navigation.PushAsync(new General.Resources.ResourcesPage(null));
                        break;
                    case "Sales":
                        await Navigation.PushAsync(new Sales.SalesHomePage());
                        break;
                    case "Workforce":
                        await Navigation.PushAsync(new General.Workforce.EmployeeListPage(accessLevelCopy));
                        break;
                }

                _canNavigate = true;
            }
        }

        private async void SubmitResult(ResourceClient<object> result)
        {
            // The dismissal runs first, so any finished request removes a modal that was pushed
            // for an earlier Loading result.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            // Success only dismisses. Error shows an alert, and any other status, such as Loading,
            // pushes the loading modal.
            if (result.RequestStatus != RequestStatus.Success)
            {
                if (result.RequestStatus == RequestStatus.Error)
                {
                    await DisplayAlert("Home", result.Message, "OK");
                }
                else
                {
                    OnShowLoadingAsync();
                }
            }
        }

        public async void OnViewMessageClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new General.Messages.MessagesPage(new ObservableCollection<ModuleEnum>()));
        }

        public async void OnShowLoadingAsync()
        {
            // The flag is set before the push is awaited, so a result that arrives during the push
            // already sees it.
            isForDismissLoading = true;

            await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
        }

        public async void OnDismissLoadingAsync()
        {
            try
            {
                // The flag is cleared before popping, and any exception from the pop is caught and
                // ignored.
                isForDismissLoading = false;

                await Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {
            }
        }

        void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            // Pull-to-refresh is disabled for the whole drag, and only the Completed branch can
            // turn it back on.
            DashboardRefreshView.IsEnabled = false;

            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    {
                        if (Device.RuntimePlatform == "iOS")
                        {
                            // this implementation of lock state is specific for iOS
                            var newCoordinateDoubleForiOS = Math.Max(Math.Min(0, y + e.TotalY), -Math.Abs((Height * 0.15) - Height));
                            // The target is the stored y plus the gesture's cumulative TotalY,
                            // kept between 0 and -0.85 × Height, then limited to -_maxLockPan.
                            // With Height 800, y 0 and TotalY -400, the -400 becomes -300.
                            bottomSheet.TranslateTo(bottomSheet.X, (newCoordinateDoubleForiOS < -_maxLockPan) ? -_maxLockPan : newCoordinateDoubleForiOS, 10);
                        }
                        else
                        {
                            // Non-iOS platforms add TotalY to the sheet's current TranslationY
                            // instead of the stored y, then apply the same two limits.
                            var newCoordinateDouble = Math.Max(Math.Min(0, bottomSheet.TranslationY + e.TotalY), -Math.Abs((Height * 0.15) - Height));
                            bottomSheet.TranslateTo(bottomSheet.X, (newCoordinateDouble < -_maxLockPan) ? -_maxLockPan : newCoordinateDouble, 10);
                        }

                        break;
                    }

                case GestureStatus.Completed:
                    {
                        y = bottomSheet.TranslationY;
                        // Math.Min(0, -1000) is -1000, so the target is the negated lock distance,
                        // but never below -1000. For example, with Height 800 and TotalY + y of
                        // -350, the ratio is 0.4375, the nearest state is 0.5, that gives 400, the
                        // cap makes it 300, and translationEnd is -300.
                        var translationEnd = Math.Max(Math.Min(0, -1000), -Math.Abs(getClosestLockState(e.TotalY + y)));

                        // The direction only chooses between SpringIn and SpringOut easing; the
                        // target position is the same in both cases.
                        if(isSwipeUp(e))
                        {
                            bottomSheet.TranslateTo(bottomSheet.X, translationEnd, 250, Easing.SpringIn);
                        }
                        else
                        {
                            bottomSheet.TranslateTo(bottomSheet.X, translationEnd, 250, Easing.SpringOut);
                        }

                       
                        // y takes the target at once rather than after the 250 ms animation, so
                        // the next iOS drag starts from the snapped position.
                        y = translationEnd;

                        // Refresh comes back only when the sheet has snapped fully down to 0.
                        if(y == 0)
                        {
                            DashboardRefreshView.IsEnabled = true;
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Returns true when TotalY is zero or positive, and false only when it is negative.
        /// </summary>
        public bool isSwipeUp(PanUpdatedEventArgs e)
        {
            if(e.TotalY < 0)
            {
                return false;
            }

            return true;
        }

        public double getClosestLockState(double TranslationY)
        {
            // Lock states are fractions of the page Height. The nearest one is found by absolute
            // difference, and on a tie the strict comparison keeps the earlier state.
            double[] lockStates = { 0, 0.50, 0.85 };

            // If Height is 0, the ratio is NaN or infinity, so no comparison passes, index stays
            // 0, and the result is 0.
            var currentState = Math.Abs(TranslationY) / Height;
            var nearest = 10000.0;
            var index = 0;

            for (int i = 0; i < lockStates.Length; i++)
            {
                var absoluteState = Math.Abs(lockStates[i] - currentState);

                if (absoluteState < nearest)
                {
                    nearest = absoluteState;
                    index = i;
                }
            }

            var proportion = lockStates[index];
            var coordinate = getProportionCoordinate(proportion);

            // Returns a positive distance, which the caller negates. The 0.85 state at Height 800
            // gives 680, which is capped to 300.
            return (coordinate > _maxLockPan) ? _maxLockPan : coordinate;
        }

        public double getProportionCoordinate(double proportion)
        {
            // Scales a fraction to the page height; for example, 0.5 at a Height of 800 gives 400.
            return proportion * Height;
        }
    }
}
