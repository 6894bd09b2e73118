/*
 * Xamarin.Forms page for GPS clock-in: it shows the current date and time, refreshed every minute
 * while the page is visible, and binds to an attendance view model. The view model's SubmitActions
 * callback drives a modal loading page: it is pushed for a status other than success or error, and
 * popped once a later status is not Loading, with an alert on error. Taps toggle and pick clock
 * options or open the timesheet and QR pages.
 */
using System;
using DaltaLio.Helpers;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.HR.Attendance.ClockIn;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Attendance.Clockin
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GpsClockInPage : ContentPage
	{
		public string clockType;
		readonly AttendanceClockInViewModel vm;
		/// <summary>
		/// Set when the loading modal is pushed and cleared when it is popped, so SubmitResult only
		/// pops a modal this page pushed.
		/// </summary>
		bool isForDismissLoading = false;
		private System.Timers.Timer timer;

		public GpsClockInPage ()
		{
			InitializeComponent ();
            BindingContext = vm = new AttendanceClockInViewModel(true);
            vm.SubmitActions += (result) => SubmitResult(result);
        }

        void SetTime()
        {
            clockDate.Text = $"{DateTime.Now:dd MMMM, yyyy}";
            clockTime.Text = $"{DateTime.Now:h:mm tt}";
		}

		protected override void OnAppearing()
		{
			SetTime();
			// Fires every 60000 ms (one minute), while SetTime above fills the labels immediately
			// so they are not blank for the first minute.
			timer = new System.Timers.Timer(60000);
			timer.Elapsed += TimerElapsed;
			timer.Start();
			base.OnAppearing();
		}

		protected override void OnDisappearing()
		{
			// A new timer is built on each OnAppearing, so the old one is disposed here.
			timer.Dispose();
			timer = null;
			base.OnDisappearing();
		}

		private void TimerElapsed(object source, System.Timers.ElapsedEventArgs e)
		{
			// The timer raises Elapsed off the UI thread, so label updates are marshalled to the
			// main thread.
			Device.BeginInvokeOnMainThread(() =>
			{
				SetTime();
			});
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
				await Navigation.PopModalAsync(false);
			}
			catch (Exception e)
			{
			}
		}

		private void Clock_In_Popup_Tapped(object sender, EventArgs e)
		{
			clockInOptions.IsVisible = !clockInOptions.IsVisible;
		}

		public void Handle_ItemTapped(object sender, EventArgs e)
		{
			var context = (e as TappedEventArgs).Parameter;

			vm.IndicatorModel = context as Models.HR.Attendance.ClockIndicatorModel;

			clockInOptions.IsVisible = false;
		}

		async void timesheet_Tapped(object sender, EventArgs e)
		{
			var view = sender as Frame;

			// Shrinks the frame to 0.8 over 50 ms, then resets it as tap feedback before
			// navigating.
			await view.ScaleTo(0.8, 50);
			view.Scale = 1;

			await Navigation.PushAsync(new Timesheet.TimesheetSummaryListPage());
		}

		async void Qr_Clicked(System.Object sender, System.EventArgs e)
		{
			await Navigation.PushAsync(new QrCodeClockOptions());
		}

		async void SubmitResult(ResourceClient<object> result)
		{
			// A Success or Error result that arrives after loading was shown closes the loading
			// modal before the switch handles the result.
			if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
			{
				OnDismissLoadingAsync();
			}

			switch (result.RequestStatus)
			{
				case RequestStatus.Success:
					break;
				case RequestStatus.Error:
					await DisplayAlert("Leave Approval", result.Message, "OK");
					break;
				// Any status other than Success or Error, such as Loading, shows the loading
				// modal.
				default:
					OnShowLoadingAsync();
					break;
			}
		}
	}
}
