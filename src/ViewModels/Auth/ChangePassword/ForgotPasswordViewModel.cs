/*
 * Sends a forgot-password request for the entered email through AuthRepository. It reports empty
 * input, loading, the server response or the exception message by calling SubmitActions, which
 * must be set before the command runs. IsBusy prevents a second request while one is in flight.
 */
using DaltaLio.Repository;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using System;
using System.Windows.Input;
using MvvmHelpers.Commands;
using DaltaLio.Models.Auth.ChangePassword;

namespace DaltaLio.ViewModels.Auth.ChangePassword
{
    public class ForgotPasswordViewModel : BaseViewModel

    {
        private readonly AuthRepository authRepository;

        public Action<ResourceClient<object>> SubmitActions;
        private string email = "";
        public string Email
        {
            get => email;
            set => SetProperty(ref email, value);
        }

        public ICommand SubmitEmailCommand => new Command(SubmitEmail);

        public ForgotPasswordViewModel()
        {
            ClearFields();
            authRepository = new AuthRepository();
        }

        public void ClearFields()
        {
            Email = "";
        }

        private async void SubmitEmail()
        {
            var dto = GetRequestDto();
            // Only an exactly empty string is rejected here; any other text, including spaces, is
            // sent to the server.
            if (dto.Email == "")
            {
                SubmitActions(ResourceClient<object>.Error("Please enter an email"));
                return;
            }
            if (IsBusy) { return; }
            IsBusy = true;
            SubmitActions(ResourceClient<object>.Loading());

            try
            {
                var response = await authRepository.ForgotPassword(dto);
                SubmitActions(ResourceClient<object>.Success(response, response.Message));
            }
            catch (Exception e)
            {
                SubmitActions(ResourceClient<object>.Error(e.Message));
            }
            // Reached after both success and a caught exception, so a failed call does not leave
            // the view model busy.
            IsBusy = false;
        }

        private EmailDto GetRequestDto()
        {
            return new EmailDto
            {
                Email = Email
            };
        }
    }
}
