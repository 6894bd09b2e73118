/*
 * Feedback page that creates and binds its own view model, then reacts to each submit result the
 * view model reports. A loading status pushes a modal loading page, and the next non-loading
 * result pops it again, but only if this page pushed one. Success asks whether to send more
 * feedback and either clears the fields or leaves the page, while errors show an alert. The FAB
 * menu toggles a blur overlay, and the hardware back button is consumed.
 */
using System;
using System.Collections.ObjectModel;
using DaltaLio.Helpers.Enums;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.General.Feedback;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.General.Feedback
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedbackPage : ContentPage
    {
        private readonly FeedbackViewModel vm;
        /// <summary>
        /// Set when the loading modal is pushed and cleared when it is popped, so a result never
        /// pops a modal this page did not show.
        /// </summary>
        private bool isForDismissLoading = false;

        public FeedbackPage(ObservableCollection<ModuleEnum> modules)
        {
            InitializeComponent();

            vm = new FeedbackViewModel();
            BindingContext = vm;

            // Routes every submit status, including Loading, to SubmitResult.
            vm.SubmitActions += (ResourceClient<object> result) => { SubmitResult(result); };

            FABMenu.OpenFabMenu += (showBlur) => { ShowBlurInPage(showBlur); };
            FABMenu.UpdateMenu(modules);
        }

        public void ShowBlurInPage(bool showBlur)
        {
            BGBlur.IsVisible = showBlur;
        }
        public async void OnShowLoadingAsync()
        {
            isForDismissLoading = true;
            await this.Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
        }
        public async void OnDismissLoadingAsync()
        {
            try
            {
                isForDismissLoading = false;
                await this.Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {

            }
        }

        private async void GetDataResult(ResourceClient<object> result)
        {
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            // On an error, this handler alerts and then leaves the page, unlike SubmitResult,
            // which stays.
            if (result.RequestStatus == RequestStatus.Error)
            {
                await DisplayAlert("Feedback", result.Message, "OK");
                await Navigation.PopAsync();
            }
            else if (result.RequestStatus == RequestStatus.Loading)
            {
                OnShowLoadingAsync();
            }

        }

        private async void SubmitResult(ResourceClient<object> result)
        {
            // Any non-loading result ends the loading state before its outcome is shown.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            if (result.RequestStatus == RequestStatus.Success)
            {
                bool sendMore = await DisplayAlert("Success", result.Message + " Send more feedback?", "Ok", "Cancel");

                // Ok keeps the page for another entry, and Cancel returns to the previous page.
                if (sendMore) vm.ClearFields();
                else await Navigation.PopAsync();
            }
            else if (result.RequestStatus == RequestStatus.Error)
            {
                await DisplayAlert("Feedback", result.Message, "OK");
            }
            else
            {
                // Any status other than Success or Error, such as Loading, shows the loading
                // modal.
                OnShowLoadingAsync();
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true consumes the hardware back press, so the page stays open.
            return true;
        }
    }
}
