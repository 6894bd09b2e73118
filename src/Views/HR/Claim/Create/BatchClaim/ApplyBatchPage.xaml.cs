/*
 * Runs a batch claim application page. The constructor shows a modal loading page, builds the view
 * model for the given batch id, subscribes to its SubmitActions callback, then loads items and
 * binds. SubmitResult handles each result from the view model: it closes the loading modal, shows
 * alerts, broadcasts changes through MessagingCenter and leaves the page. The isForDismissLoading
 * flag is shared by the show and dismiss methods so a second loading modal is not pushed while the
 * flag is set.
 */
using DaltaLio.Helpers.Constants;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.HR.Claim.Create.BatchClaim;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Claim.Create.BatchClaim
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyBatchPage : ContentPage
    {
        ApplyBatchViewModel vm;
        bool isForDismissLoading;
        int currentViewCount;
        int _batchId;
        bool _canNavigate = true;

        public ApplyBatchPage(int batchApplicationId = -1)
        {
            InitializeComponent();

            // The loading modal is pushed before the view model starts loading, so it is already
            // up while items load.
            OnShowLoadingAsync();

            _batchId = batchApplicationId;

            vm = new ApplyBatchViewModel(batchApplicationId);
            // Subscribing before OnLoadItems means any result raised during loading reaches
            // SubmitResult.
            vm.SubmitActions += (result) =>
            {
                SubmitResult(result);
            };

            vm.OnLoadItems();
            BindingContext = vm;
        }

        protected override bool OnBackButtonPressed()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                var result = await this.DisplayAlert(StringConstants.LEAVE_PAGE_POPUP_TITLE, StringConstants.LEAVE_PAGE_NOT_SAVED_CONFIRMATION, "Confirm", "Cancel");
                if (result)
                {
                    await this.Navigation.PopAsync();
                }
            });

            // Returning true cancels the default back navigation, so the page is popped only after
            // the user confirms.
            return true;
        }

        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
            {
                return;
            }

            await DisplayAlert("Item Tapped", "An item was tapped.", "OK");

            //Deselect Item
            ((ListView)sender).SelectedItem = null;
        }

        private async void SubmitResult(ResourceClient<object> result)
        {
            // Any result other than Loading closes the loading modal, but only while the flag
            // shows one was pushed.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            switch (result.RequestStatus)
            {
                case RequestStatus.Success:
                    {
                        // This success message only dismisses loading and keeps the user on the
                        // page.
                        if (result.Message.Equals("SendApplyAccordion"))
                        {
                            OnDismissLoadingAsync();
                        }
                        else if (result.Data is string)
                        {
                            var value = result.Data;

                            // Listeners subscribed to "UpdateClaimDetailChanges" receive the
                            // string data before the success alert appears.
                            MessagingCenter.Send<ApplyBatchPage, object>(this, "UpdateClaimDetailChanges", value);

                            await DisplayAlert("Success", result.Message, "OK");

                            if (result.Data is string)
                            {
                                // Removing the top stack entry twice drops this page and the page
                                // beneath it, so the user returns two levels back.
                                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                                Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                            }
                            else
                            {
                                await Navigation.PopAsync();
                            }
                        }
                        else
                        {
                            await Navigation.PopAsync();
                        }

                        break;
                    }
                case RequestStatus.Error:
                    {
                        await DisplayAlert("Apply Claim", result.Message, "OK");

                        break;
                    }
                default:
                    {
                        // Loading and any other unlisted status show the modal, and the flag keeps
                        // it from being pushed twice.
                        OnShowLoadingAsync();

                        break;
                    }
            }
        }

        public async void OnDismissLoadingAsync()
        {
            try
            {
                // The flag is cleared before popping so a later show call can push the modal
                // again.
                isForDismissLoading = false;
                // Any exception from the pop, such as no modal being open, is swallowed.
                await Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {

            }
        }

        public async void OnShowLoadingAsync()
        {
            if (!isForDismissLoading)
            {
                isForDismissLoading = true;
                await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
            }
        }
    }
}
