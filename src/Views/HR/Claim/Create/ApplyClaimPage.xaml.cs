using System;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.HR.Claim;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.HR.Claim.Create;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Claim.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyClaimPage : ContentPage
    {
        ApplyClaimViewModel vm;
        /// <summary>
        /// True from when OnShowLoadingAsync pushes the loading modal until OnDismissLoadingAsync
        /// runs; it blocks a second push and tells SubmitResult that a modal is waiting to be
        /// popped.
        /// </summary>
        bool isForDismissLoading = false;
        bool _canNavigate = true;
        bool _isFromDetails;

        string _claimId = "";
        string _claimType = "";

        /// <summary>
        /// Post-incremented for each accordion view added, so the first view gets viewId 0, the
        /// next 1, and so on.
        /// </summary>
        int currentViewCount;

        bool _isMultipleClaim;

        int _batchId;
        public ApplyClaimPage(
            bool isMultipleClaim,
            bool IsFromDetails = false,
            string claimApplicationId = null,
            string claimType = "",
            int batchId = 0)
        {
            InitializeComponent();

            // The loading modal goes up before the view model starts loading; SubmitResult takes
            // it down once a result with any status other than Loading arrives.
            OnShowLoadingAsync();
            SubscribeToApplyAccordion();

            _isFromDetails = IsFromDetails;
            _claimId = claimApplicationId;
            _claimType = claimType;
            _isMultipleClaim = isMultipleClaim;
            _batchId = batchId;
            vm = new ApplyClaimViewModel(claimApplicationId, claimType, batchId);
            // Subscribed before OnLoadItems, so any result that OnLoadItems raises reaches
            // SubmitResult.
            vm.SubmitActions += (result) => SubmitResult(result);
            vm.OnLoadItems();
            BindingContext = vm;
            AddClaimBtn.IsVisible = isMultipleClaim;
        }

        protected override bool OnBackButtonPressed()
        {
            // With unsaved changes, returning true cancels the default back navigation, and the
            // page is popped only if the user confirms the alert.
            if(vm.CheckIfHasChanges())
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    var answer = await DisplayAlert(StringConstants.LEAVE_PAGE_POPUP_TITLE, StringConstants.LEAVE_PAGE_NOT_SAVED_CONFIRMATION, "Confirm", "Cancel");

                    if (answer)
                    {
                        await Navigation.PopAsync();
                    }
                });
                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }

        void SubscribeToApplyAccordion()
        {
            // Accordion views send "DeleteClaim" with themselves as the argument; after
            // confirmation the view is removed from both the layout and vm.accordionViews, keeping
            // the two collections in step.
            MessagingCenter.Subscribe<ApplyClaimAccordionView, ApplyClaimAccordionView>(this, "DeleteClaim", async (sender, arg) =>
            {
                var answer = await DisplayAlert("Delete Claim", "You are about to delete a claim", "Confirm", "Cancel");
                if (answer)
                {
                    ClaimFieldsView.Children.Remove(arg);
                    vm.accordionViews.Remove(arg);
                }
            });
        }

        async void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            await DisplayAlert("Item Tapped", "An item was tapped.", "OK");

            //Deselect Item
            ((ListView)sender).SelectedItem = null;
        }

        void OnAddClaimTapped(object sender, EventArgs e)
        {
            AddNewClaimView();
        }

        void AddNewClaimView()
        {
            var accordionView = new ApplyClaimAccordionView(new ClaimAccordionRouteModel
            {
                viewId = currentViewCount++,
                isMultipleClaim = _isMultipleClaim,
                Categories = vm.ClaimCategoryItems,
                Clinics = vm.ClinicItems,
                Illnesses = vm.IllnessItems,
                Reasons = vm.ReasonItems,
                Projects = vm.Projects,
                claimApplicationId = _claimId,
                claimType = _claimType,
                batchId = _batchId
            });
            // The view is added to the layout and to the view model's list together, mirroring the
            // paired removal in the delete handler.
            ClaimFieldsView.Children.Add(accordionView);
            vm.accordionViews.Add(accordionView);
        }

        async void SubmitResult(ResourceClient<object> result)
        {
            // If the loading modal is up, any result that is no longer Loading takes it down
            // first.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }
            if (result.RequestStatus == RequestStatus.Success)
            {
                // A success result with this message triggers a dismiss call and adds a new
                // accordion view instead of leaving the page.
                if(result.Message.Equals("SendApplyAccordion"))
                {
                    OnDismissLoadingAsync();
                    AddNewClaimView();
                }
                else
                {
                    // When opened from details, or when the result data is a string, subscribers
                    // to "UpdateClaimDetailChanges" receive the data before the success alert.
                    if (_isFromDetails || result.Data is string)
                    {
                        MessagingCenter.Send(this, "UpdateClaimDetailChanges", result.Data);
                        await DisplayAlert("Success", result.Message, "OK");

                        // Removes the two topmost pages from the navigation stack, so a stack of
                        // four pages is left with two.
                        if (_isFromDetails && result.Data is string)
                        {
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
                }
            }
            else if (result.RequestStatus == RequestStatus.Error)
            {
                await DisplayAlert("Apply Claim", result.Message, "OK");
            }
            else
            {
                // Any other status shows the loading modal; the isForDismissLoading check stops it
                // from being pushed twice.
                OnShowLoadingAsync();
            }
        }

        public async void OnDismissLoadingAsync()
        {
            // Any exception from PopModalAsync is caught here, so this async void method never
            // throws to its caller.
            try
            {
                isForDismissLoading = false;
                await Navigation.PopModalAsync(false);
            }
            catch (Exception ex)
            {

            }
        }

        public async void OnShowLoadingAsync()
        {
            if (!isForDismissLoading)
            {
                // The flag is set before the await, so a second call made while the push is in
                // progress does not push another modal.
                isForDismissLoading = true;
                await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
            }
        }
    }
}
