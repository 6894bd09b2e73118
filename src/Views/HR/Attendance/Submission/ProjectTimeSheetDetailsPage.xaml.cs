/*
 * Shows the details of a project timesheet through a view model built from the route model, and
 * reacts to that view model's submit results. A Loading result pushes a modal loading page. Any
 * later result pops that page, then shows an alert. The approval container and the draft button
 * each push a further page.
 */
using System;

using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.HR.Attendance.Submission;
using DaltaLio.Views.HR.Attendance.EmpProjectTimesheet;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Attendance.Submission
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ProjectTimeSheetDetailsPage : ContentPage
	{
		AttendanceTimeSheetDetailsViewModel vm;
		/// <summary>
		/// True while the modal loading page from OnShowLoadingAsync should be showing, so that
		/// SubmitResult pops it just once.
		/// </summary>
		bool isForDismissLoading;

		public ProjectTimeSheetDetailsPage(DetailApprovalRouteModel routeModel)
		{
			InitializeComponent();
			vm = new AttendanceTimeSheetDetailsViewModel(routeModel);
			BindingContext = vm;

			vm.SubmitActions += SubmitResult;
			ApprovalContainer.ShowApprovalDetails += NavigateToApprovalDetails;

			DraftButtons.SecondaryBtn.Clicked += async (sender, args) =>
			{
				await Navigation.PushAsync(new ApplyProjectTimesheetPage(routeModel.DetailId, true));
			};
		}

		async void NavigateToApprovalDetails(bool isForCancellation)
		{
			// The flag picks the cancellation or the approval list, and each entry is cast so the
			// progress page gets one element type.
			var approvalStatusList = isForCancellation ?
				vm.AttendanceModel.CancellationStatusList.ConvertAll(x => (ApprovalStatusModel)x) :
				vm.AttendanceModel.ApprovalStatusList.ConvertAll(x => (ApprovalStatusModel)x);
			await Navigation.PushAsync(new Common.ApprovalProgressDetailPage(approvalStatusList, isForCancellation));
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
				// The empty catch discards any exception thrown while popping the modal.
				await Navigation.PopModalAsync(false);
			}
			catch (Exception) { }
		}

		async void SubmitResult(ResourceClient<object> result)
		{
			// Any status except Loading ends the wait, so the indicator is dismissed before an
			// alert appears.
			if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
			{
				OnDismissLoadingAsync();
			}

			if (result.RequestStatus == RequestStatus.Success)
			{
				await DisplayAlert("Success", result.Message, "OK");

				// Only string data closes this page after the alert; other success payloads leave
				// it open.
				if (result.Data is string)
				{
					await Navigation.PopAsync();
				}
			}
			else if (result.RequestStatus == RequestStatus.Error)
			{
				await DisplayAlert("Overtime Details", result.Message, "OK");
			}
			else
			{
				// Reached for any status other than Success or Error, such as Loading.
				OnShowLoadingAsync();
			}
		}
	}
}
