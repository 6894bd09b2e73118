/*
 * Code-behind for a calendar screen that routes callbacks from the calendar control, floating
 * menu, create button and view model into page actions. Tapping a day shows that day's events and
 * remembers its date, which is then used when opening the create-activity page. The view model
 * reports request states through GetDataActions, and a modal loading page is pushed on Loading and
 * popped on the next non-loading result. A messaging subscription refreshes items while the page
 * lives and is removed when the back button is pressed.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using DaltaLio.Helpers;
using DaltaLio.Models.Filter;
using DaltaLio.RestApiClient;
using MvvmHelpers.Commands;
using Xamarin.Forms;
using DaltaLio.ViewModels.General.Calendar;
using DaltaLio.Helpers.Constants;
using DaltaLio.Views.Filter;
using DaltaLio.Helpers.Enums;
using DaltaLio.Controls;
using DaltaLio.Models.General.Calendar;
using DaltaLio.Views.General.Calendar.Create;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.Views.General.Calendar
{
    public partial class CalendarPage : ContentPage
    {
		readonly CalendarViewModel vm;
        /// <summary>
        /// True only while this page has pushed a loading modal, so GetDataResult pops a modal only
        /// when this page pushed one.
        /// </summary>
        bool isForDismissLoading;
        /// <summary>
        /// Date handed to the create-activity page: now at construction, the tapped day's date
        /// after a selection, and back to now on a month change.
        /// </summary>
        DateTime _selectedDate;
        public CalendarPage(ObservableCollection<ModuleEnum> modules)
        {
            InitializeComponent();
            BindingContext = vm = new CalendarViewModel();

            _selectedDate = DateTime.Now;
            Calendar.SelectDateAction += (model) =>
            {
                ShowEventsList(model);
            };
            Calendar.ChangeMonthAction += (date) =>
            {
                ChangeMonth(date);
            };
            vm.GetDataActions += (result) => 
            {
                GetDataResult(result);
            };
            FABMenu.OpenFabMenu += (showBlur) =>
            {
                ShowBlurInPage(showBlur);
            };
            FABMenu.UpdateMenu(modules);
            CTABtnsView.BtnWithImgClicked += (sender, args) =>
            {
                CreateActivityClicked(sender, args);
            };

            // The tab bar row is shown and filled only for the DaltaLio customer build.
            TabBarItems.IsVisible = Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.DaltaLio;

            if (Constants.APP_CUSTOMER == CustomerEnum.CustomerEnumType.DaltaLio)
            {
                TabItem calendar = new TabItem("", modules);
                TabBarItems.Children.Add(calendar);
            }

            // The subscription is tied to this page instance and is removed only in
            // OnBackButtonPressed.
            MessagingCenter.Subscribe<BaseViewModel, CalendarActivityDetailsModel>(this, "UpdateCalendarDetailChanges", (sender, arg) =>
            {
                vm.RefreshItems();
            });

            // Loading starts after the GetDataActions handler is attached, so the first Loading
            // result already shows the modal.
            vm.OnLoadItems();
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The toolbar badge shows the current filter count; OnDisappearing sets it back to
            // "0".
            Device.BeginInvokeOnMainThread(() => {
                ToolbarBadgeHelper.AddBadgeInToolbar(this, vm.FilterNotif);
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            ToolbarBadgeHelper.AddBadgeInToolbar(this, "0");
        }

        public void ShowBlurInPage(bool showBlur)
        {
            BGBlur.IsVisible = showBlur;
        }

        public void ShowEventsList(CalendarEventModel model)
        {
            // Events are reloaded with the active filters, so the list matches the filtered
            // calendar.
            EventPageList.ReloadEvents(model, vm.SelectedFilters);
            EventPageList.IsVisible = true;

            _selectedDate = model.ApplicationDate;
        }

        public async void ChangeMonth(DateTime datetime)
        {
            EventPageList.IsVisible = false;
            // After a month change, creating an activity uses today's date until a day in the new
            // month is tapped.
            _selectedDate = DateTime.Now;
            vm.ChangeMonth(datetime);
        }
		protected override bool OnBackButtonPressed()
		{
			MessagingCenter.Unsubscribe<BaseViewModel, CalendarActivityDetailsModel>(this, "UpdateCalendarDetailChanges");
			return base.OnBackButtonPressed();
		}

        public async void CreateActivityClicked(object sender, EventArgs args)
        {
            var date = _selectedDate;
            await Navigation.PushAsync(new CreateCalendarActivityPage(date));
        }

        public async void OnFilterBtnTapped(object sender, EventArgs e)
        {
            if (sender == null)
            {
                throw new ArgumentNullException(nameof(sender));
            }

            EventPageList.IsVisible = false;
            // The events list is hidden and the current filters are passed in; the toolbar badge
            // is refreshed once the filter page returns its selection.
            var reusableFilterPage = new ReusableFilterPage(vm.SelectedFilters, "", true, false, false);
            reusableFilterPage.UpdateSelectedFilters += (selectedFilters) => 
            {
                vm.OnFilter(selectedFilters);
                ToolbarBadgeHelper.AddBadgeInToolbar(this, vm.FilterNotif);
            };
            await Navigation.PushModalAsync(reusableFilterPage, false);
        }

        public async void OnShowLoadingAsync()
        {
            isForDismissLoading = true;
            await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
        }

        public async void OnDismissLoadingAsync()
        {
            try
            {
                isForDismissLoading = false;
                // Popping with no modal on the stack can throw; the catch below ignores it.
                await Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {
                await Task.CompletedTask;
            }
        }

        async void GetDataResult(ResourceClient<object> result)
        {
            // For example, Loading pushes the modal and sets the flag, then the following Success
            // or Error result pops it before being handled.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            if (result.RequestStatus == RequestStatus.Error)
            {
                // On error the message is shown, then the calendar page itself is popped.
                await DisplayAlert("Calendar", result.Message, "OK");
                await Navigation.PopAsync();
            }
            else if (result.RequestStatus == RequestStatus.Loading)
            {
                OnShowLoadingAsync();
            }
        }
    }
}
