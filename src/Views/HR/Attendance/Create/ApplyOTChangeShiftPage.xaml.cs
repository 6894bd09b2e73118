/*
 * Lists overtime and change-shift requests held by the view model, opens a request editor to add
 * or edit them, and submits them. The view model reports load and submit progress through two
 * callbacks. Each callback shows a modal loading page while the status is Loading and pops it on
 * the next non-loading status, using a shared flag to track whether it is shown. List cells ask
 * the page to delete or edit an item through MessagingCenter messages, which are unsubscribed when
 * back proceeds without a prompt.
 */
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.RestApiClient;
using DaltaLio.Views.HR.Attendance.Submission;
using System;
using DaltaLio.ViewModels.HR.Attendance.Create;
using DaltaLio.ListItems.HR.Attendance;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Attendance.Create
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ApplyOTChangeShiftPage : Xamarin.Forms.ContentPage
	{
		private readonly ApplyOTChangeShiftViewModel vm;
		/// <summary>
		/// Set while the loading modal is shown, so only a result that follows a shown loader pops
		/// a modal.
		/// </summary>
		private bool isForDismissLoading = false;

		public ApplyOTChangeShiftPage()
		{
            InitializeComponent();
			BindingContext = vm = new ApplyOTChangeShiftViewModel();
			// Subscribed before OnLoadItem so status updates from the load below reach this page.
			vm.SubmitActions += vm => SubmitResult(vm);
			vm.GetDataActions += vm => GetDataResult(vm);

			vm.OnLoadItem();

			EmptyView.CreateButtonClicked += Add_Request_Clicked;
			MessagingCenter.Subscribe<OTChangeShiftListCell, string>(this, "DeleteOTCSRequest", (sender, arg) => {
				vm.DeleteItem(arg);
			});
			MessagingCenter.Subscribe<OTChangeShiftListCell, OTChangeShiftItemModel>(this, "UpdateOTCSRequest", (sender, arg) => {
				NavigateToNewRequest(arg);
			});
        }

		protected override bool OnBackButtonPressed()
		{
			// With unsaved requests the back press is consumed by returning true, and the page
			// pops only after the user confirms.
			if (vm.Requests != null && vm.Requests.Count > 0)
			{
				Device.BeginInvokeOnMainThread(async () =>
				{
					if (await DisplayAlert(StringConstants.LEAVE_PAGE_POPUP_TITLE, StringConstants.LEAVE_PAGE_NOT_SAVED_CONFIRMATION, "Confirm", "Cancel"))
					{
						await Navigation.PopAsync();
					}
				});
				return true;
			}

			MessagingCenter.Unsubscribe<OTChangeShiftListCell, string>(this, "DeleteOTCSRequest");
			MessagingCenter.Unsubscribe<OTChangeShiftListCell, OTChangeShiftItemModel>(this, "UpdateOTCSRequest");
			return base.OnBackButtonPressed();
		}

		private void Add_Request_Clicked(object sender, EventArgs e)
		{
			NavigateToNewRequest(null);
		}

		public async void NavigateToNewRequest(OTChangeShiftItemModel data)
		{
			// The editor receives the shift types the view model already loaded; null data means a
			// new request, otherwise it is the item to update.
			var applyOTChangeRequestPage = new ApplyOTChangeShiftRequest(vm.ShiftNameTypes, data);
			applyOTChangeRequestPage.ActionSaveRequest += item =>
			{
				vm.AddItem(item);
			};
			await Navigation.PushAsync(applyOTChangeRequestPage);
		}

		public async void OnShowLoadingAsync()
		{
			isForDismissLoading = true;
			await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
		}

		public async void OnDismissLoadingAsync()
		{
			// Any exception from popping the modal is swallowed.
			try
			{
				isForDismissLoading = false;
				await Navigation.PopModalAsync(false);
			}
			catch (Exception)
			{ }
		}

		private async void GetDataResult(ResourceClient<object> result)
		{
			if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
			{
				OnDismissLoadingAsync();
			}

			if (result.RequestStatus == RequestStatus.Error)
			{
				// OK retries the load; Cancel leaves the page.
				if (await DisplayAlert("Apply OT & Change Shift", result.Message + " Try Again?", "OK", "Cancel"))
				{
					vm.OnLoadItem();
				}
				else
				{
					await Navigation.PopAsync();
				}
			}
			else if (result.RequestStatus == RequestStatus.Loading)
			{
				OnShowLoadingAsync();
			}
		}

		private async void SubmitResult(ResourceClient<object> result)
		{
			if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
			{
				OnDismissLoadingAsync();
			}

			if (result.RequestStatus == RequestStatus.Success)
			{
				if (await DisplayAlert("Success", result.Message + " View shift request?", "View Shifts", "Cancel"))
				{
					// Removes the current top page before pushing the submission page, so going
					// back from there skips this form.
					Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
					await Navigation.PushAsync(new AttendanceSubmissionPage());
				}
				else
				{
					await Navigation.PopAsync();
				}
			}
			else if (result.RequestStatus == RequestStatus.Error)
			{
				await DisplayAlert("Apply OT Change Shift", result.Message, "OK");
			}
			else
			{
				// Any status other than Success or Error shows the loader.
				OnShowLoadingAsync();
			}
		}
	}
}
