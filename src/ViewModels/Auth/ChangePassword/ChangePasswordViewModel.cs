/*
 * Collects the old, new and confirmation passwords for a password change, validates them locally
 * and sends the request through AuthRepository. Every outcome is reported by calling SubmitActions
 * with a ResourceClient<object>: a validation message, the loading state, the server response or
 * an exception message. That delegate must be assigned before the command runs, or the first call
 * throws. IsBusy blocks a second request while one is awaiting.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Auth.ChangePassword;
using DaltaLio.Repository;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using MvvmHelpers.Commands;
using System;
using System.Linq;
using System.Windows.Input;

namespace DaltaLio.ViewModels.Auth.ChangePassword
{
    public class ChangePasswordViewModel : BaseViewModel

    {
        private readonly AuthRepository authRepository;

        public Action<ResourceClient<object>> SubmitActions;
        public Action<ResourceClient<object>> GetDataActions;

        public string ValidationMessage { get; set; }

        private string oldPassword = "";
        public string OldPassword
        {
            get => oldPassword;
            set => SetProperty(ref oldPassword, value);
        }
        private string confirmPassword = "";
        public string ConfirmPassword
        {
            get => confirmPassword;
            set => SetProperty(ref confirmPassword, value);
        }
        private string newPassword;
        public string NewPassword
        {
            get => newPassword;
            set => SetProperty(ref newPassword, value);
        }

        /// <summary>
        /// The expression body builds a new Command on each read of the property.
        /// </summary>
        public ICommand SubmitPasswordCommand => new Command(ChangePassword);

        public ChangePasswordViewModel()
        {
            ClearFields();
            authRepository = new AuthRepository();
        }
        public void ClearFields()
        {
            OldPassword = "";
            NewPassword = "";
            ConfirmPassword = "";
        }
        private ChangePasswordDtos GetRequestDto()
        {
            // Both passwords go through EncryptionHelper.Encrypt before they are put in the
            // request; the confirmation field is not sent.
            return new ChangePasswordDtos
            {
                OldPassword = EncryptionHelper.Encrypt(OldPassword),
                NewPassword = EncryptionHelper.Encrypt(NewPassword)
            };
        }
        private async void ChangePassword()
        {
            // Checks run in this order: matching confirmation, then both fields non-empty, then
            // the strength rules in Check; the first failure sends one error and stops.
            if (NewPassword == ConfirmPassword)
            {
                if (NewPassword != "" & OldPassword != "")
                {
                    if (Check(NewPassword))
                    {
                        var dto = GetRequestDto();

                        // The busy guard sits after validation, so a repeated tap still re-runs
                        // the checks and builds the dto before returning.
                        if (IsBusy) { return; }
                        IsBusy = true;
                        SubmitActions(ResourceClient<object>.Loading());
                        try
                        {
                            var response = await authRepository.ChangePassword(dto);
                            SubmitActions(ResourceClient<object>.Success(response, response.Message));
                        }
                        catch (Exception e)
                        {
                            SubmitActions(ResourceClient<object>.Error(e.Message));
                        }
                        // IsBusy is cleared after both the success and the error branch, since the
                        // catch swallows the exception.
                        IsBusy = false;
                    }
                }
                else
                {
                    SubmitActions(ResourceClient<object>.Error("Password field is empty"));
                    return;
                }
            }
            else
            {
                SubmitActions(ResourceClient<object>.Error("New Passwords don't match"));
            }
        }

        /// <summary>
        /// Returns true only when every rule passes; otherwise it stores the first failing rule's
        /// text in ValidationMessage and sends it as an error. Rules are checked in this order, so
        /// "abcdefgh1!" fails on the upper-case rule and "Ab1!" fails on length. Either a symbol or
        /// a punctuation character satisfies the last rule.
        /// </summary>
        public bool Check(string value)
        {
            if (value == null)
            {
                ValidationMessage = "Enter a password.";
            }
            else if (!value.Any(char.IsUpper))
            {
                ValidationMessage = "Your password must contain an upper letter.";
            }
            else if (value.Length < 8)
            {
                ValidationMessage = "Password length must be at least 8 characters.";

            }
            else if (!value.Any(char.IsDigit))
            {
                ValidationMessage = "Your password must contain numbers.";
            }
            else if (!(value.Any(char.IsSymbol) || value.Any(char.IsPunctuation)))
            {
                ValidationMessage = "Your password must contain symbols.";
            }
            else { return true; }

            SubmitActions(ResourceClient<object>.Error(ValidationMessage));
            return false;
        }
    }
}
