/*
 * Runs a dashboard page that binds to a DashboardOptionViewModel, sends tapped menu options to
 * feature pages, and shows or hides a modal loading page based on the request statuses the view
 * model raises. The view model reports results through SubmitActions and badge counts through
 * UpdateToolbarBadge. MessagingCenter messages from dashboard subviews toggle the clock-in option
 * list, start a clock-in submit, refresh sales values and replace the clock-in options. The
 * isForDismissLoading flag links SubmitResult, OnShowLoadingAsync and OnDismissLoadingAsync, so a
 * modal pushed for a non-success, non-error status is popped when a later non-loading result
 * arrives.
 */
using System;
using System.Collections.Generic;
using DaltaLio.Helpers;
using DaltaLio.Models.Common;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Dashboard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.General.Dashboard.melranix
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : ContentPage
    {
        DashboardOptionViewModel vm { get; set; }
        public CarouselView carousel;

        /// <summary>
        /// Cleared while a menu push is awaited, so taps that arrive during the push are ignored.
        /// It is set back to true after the switch, even when OptionClassId matches no case.
        /// </summary>
        bool _canNavigate = true;

        /// <summary>
        /// True after the loading modal is pushed; it tells SubmitResult that the next result whose
        /// status is not Loading must pop that modal.
        /// </summary>
        bool isForDismissLoading = false;

        public DashboardPage()
        {
            InitializeComponent();

            // The same instance is stored in vm and in BindingContext; Handle_ItemTapped reaches
            // it again through BindingContext.
            BindingContext = vm = new DashboardOptionViewModel();

            carousel = DashboardCarouselView;

            vm.SubmitActions += SubmitResult;
            vm.UpdateToolbarBadge += count => ToolbarBadgeHelper.AddBadgeInToolbar(this, count);

            OptionCollection.OnClickOption += (option) => OnMenuTapped(option);

            InitializeSubscribers();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Resets the toolbar badge to "0" whenever the page leaves the screen.
            ToolbarBadgeHelper.AddBadgeInToolbar(this, "0");
        }

        #region Initialization

        private void InitializeSubscribers()
        {

            MessagingCenter.Subscribe<UserInfoDashboardView>(this, "ToggleClockInOptions", (sender) =>
            {
                clockInOptions.IsVisible = !clockInOptions.IsVisible;
            });

            MessagingCenter.Subscribe<UserInfoDashboardView>(this, "UserClockInClicked", (sender) =>
            {
                vm.OnSubmit();
            });

            MessagingCenter.Subscribe<SalesInfoDashboardView, bool>(this, "UpdateSalesInfo", (sender, arg) =>
            {
                vm.UpdateSalesValues(arg);
            });

            // The sender type argument must match the type the message was sent with, so only
            // messages sent as BaseViewModel reach this handler.
            MessagingCenter.Subscribe<BaseViewModel, List<Models.HR.Attendance.ClockIndicatorModel>>(this, "UpdateClockinOptions", (sender, arg) =>
            {
                vm.UpdateClockInOptions(arg);
            });
        }

        #endregion

        #region Gestures 

        public void Handle_ItemTapped(object sender, EventArgs e)
        {
            // The tap gesture's parameter carries the chosen clock indicator; if it is another
            // type, the as cast gives null and IndicatorModel is set to null.
            var arg = ((TappedEventArgs)e).Parameter;

            ((DashboardOptionViewModel)BindingContext).IndicatorModel = (arg as Models.HR.Attendance.ClockIndicatorModel);
            this.clockInOptions.IsVisible = false;
        }

        /// <summary>
        /// Any change of carousel item closes the clock-in option list.
        /// </summary>
        private void OnCurrentItemChanged(object sender, CurrentItemChangedEventArgs e)
        {
            this.clockInOptions.IsVisible = false;
        }

        private async void OnMenuTapped(ButtonOptionModel optionModel)
        {
            if (_canNavigate)
            {
                _canNavigate = false;

                // Pages that need module information get vm.Modules. An id that matches no case
                // pushes nothing.
                switch (optionModel.OptionClassId)
                {
                    case "Absence":
                        await Navigation.PushAsync(new Views.HR.Leave.LeaveOptionPage(vm.Modules));
                        break;
                    case "Attendance":
                        await Navigation.PushAsync(new Views.HR.Attendance.AttendanceOptionPage(vm.Modules));
                        break;
                    case "Calendar":
                        await Navigation.PushAsync(new Views.General.Calendar.CalendarPage(vm.Modules));
                        break;
                    case "Claim":
                        await Navigation.PushAsync(new Views.HR.Claim.ClaimOptionPage(vm.Modules));
                        break;
                    case "Events":
                        await Navigation.PushAsync(new Views.General.Events.EventsPage());
                        break;
                    case "HR":
                        await Navigation.PushAsync(new Views.HR.HRHomePage());
                        break;
                    case "Media":
                        await Navigation.PushAsync(new Views.General.Media.MediaPage());
                        break;
                    case "Messages":
                        await Navigation.PushAsync(new Views.General.Messages.MessagesPage(vm.Modules));
                        break;
                    case "News":
                        await Navigation.PushAsync(new Views.General.News.NewsPage());
                        break;
                    case "Payroll":
                        await Navigation.PushAsync(new Views.HR.Payroll.PayrollPage(vm.Modules));
                        break;
                    case "Resources":
                        await Navigation.PushAsync(new Views.General.Resources.ResourcesPage(null));
                        break;
                    case "Sales":
                        await Navigation.PushAsync(new Views.Sales.SalesHomePage());
                        break;
                    case "Workforce":
                        await Navigation.PushAsync(new Views.General.Workforce.EmployeeListPage(vm.Modules));
                        break;
                }

                _canNavigate = true;
            }
        }

        #endregion
        
        private async void SubmitResult(ResourceClient<object> result)
        {
            // For example, a Loading result pushes the modal and sets the flag. A later Success
            // result then pops the modal and shows nothing. A later Error result pops the modal
            // and then shows the alert.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                // Not awaited, so the Error alert below may start while the pop is still running.
                OnDismissLoadingAsync();
            }

            // Success means nothing to show; Error shows the message, and any other status pushes the
            // loading page.
            if (result.RequestStatus != RequestStatus.Success)
            {
                if (result.RequestStatus == RequestStatus.Error)
                {
                    await DisplayAlert("Home", result.Message, "OK");
                }
                else
                {
                    // Reached for Loading and for any other status that is neither Success nor
                    // Error.
                    OnShowLoadingAsync();
                }
            }
        }

        public async void OnViewMessageClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new Views.General.Messages.MessagesPage(vm.Modules));
        }

        public async void OnShowLoadingAsync()
        {
            isForDismissLoading = true;

            // Passing false pushes the modal without animation.
            await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
        }

        public async void OnDismissLoadingAsync()
        {
            try
            {
                // The flag is cleared before the pop, so it is false even if the pop throws; the
                // exception is then swallowed.
                isForDismissLoading = false;

                await Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {
                // Empty Catch
            }
        }

        /// <summary>
        /// Lifecycle handlers that only write a console line when the element is a ToolbarItem.
        /// </summary>
        private void LifeCycleEffect_Loaded(object sender, EventArgs e)
        {
            if (sender is ToolbarItem)
                Console.WriteLine("ToolbarItem loaded");
        }

        private void LifeCycleEffect_Unloaded(object sender, EventArgs e)
        {
            if (sender is ToolbarItem)
                Console.WriteLine("ToolbarItem unloaded");
        }
    }
}
