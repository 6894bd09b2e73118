/*
 * Code-behind for a password-reset page that hands the view model's submit result to the inherited
 * SubmitResult helper, with an action that shows the result message and then returns to the
 * previous page.
 */
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Auth.ChangePassword;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using DaltaLio.Views.Auth;
using DaltaLio.Views.Common;

namespace DaltaLio.Views.Auth
{
	public partial class ForgotPasswordPage : BaseViewPage<ForgotPasswordViewModel>
	{
		public ForgotPasswordPage() : base(new ForgotPasswordViewModel())
		{
			InitializeComponent();
			ViewModel.SubmitActions += OnSubmitCompleted;
			footerLabel.Text = DaltaLio.Helpers.Constants.StringConstants.COPYRIGHT;
		}

		public void GoBackTapped(object sender, EventArgs args)
		{
			Navigation.PopAsync();
		}

		private void OnSubmitCompleted(ResourceClient<object> result)
		{
			SubmitResult(result,
				new Action<ResourceClient<object>>(
				async (ResourceClient<object> a) =>
				{
					// The alert is awaited before popping, so the page stays until the user
					// dismisses it.
					await DisplayAlert("Success", a.Message, "Ok");
					await Navigation.PopAsync();
				}));

		}
	}
}
