/*
 * Drives one claim entry form inside a Frame; in multiple-claim mode it can collapse like an
 * accordion section. The constructor builds an ApplyClaimAccordionViewModel from the route model,
 * subscribes to its result callbacks, binds every picker to it and then starts loading items.
 * Results whose status is Loading push a modal loading page and set a flag, and the next
 * non-loading result pops it again. Choosing a claim type shows, hides and marks fields as
 * required from that type's flags. Deleting the claim is announced through MessagingCenter with
 * this view as the argument.
 */
using System;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Common;
using DaltaLio.Models.HR.Claim;
using DaltaLio.ViewModels.HR.Claim.Create;
using DaltaLio.Views.Common;
using ProgressRingControl.Forms.Plugin;
using LoadingIndicatorPage = DaltaLio.Views.LoadingIndicatorPage;
using DaltaLio.RestApiClient;
using Xamarin;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Claim.Create
{
    public partial class ApplyClaimAccordionView : Frame
    {
        /// <summary>
        /// Set true when this view pushes its loading page and false when it pops it, so a finished
        /// request pops a modal only while this view's loading page is up.
        /// </summary>
        private bool isForDismissLoading;
        /// <summary>
        /// Copied from the route model's viewId; public, and because the DeleteClaim message
        /// carries this view, whoever receives that message can read it.
        /// </summary>
        public int ViewId;
        /// <summary>
        /// Decides the header icon and whether tapping the header collapses the form.
        /// </summary>
        private bool _isMultiple;
        public ApplyClaimAccordionViewModel vm;

        /// <summary>
        /// Order matters: the view model exists before its events are hooked, and OnLoadItems runs
        /// last so its first Loading result already reaches GetDataResult.
        /// </summary>
        public ApplyClaimAccordionView(ClaimAccordionRouteModel routeModel)
        {
            InitializeComponent();
            _isMultiple = routeModel.isMultipleClaim;
            ViewId = routeModel.viewId;
            vm = new ApplyClaimAccordionViewModel(routeModel);
            vm.SubmitActions += (ResourceClient<object> result) => SubmitDataResult(result);
            vm.GetDataActions += (ResourceClient<object> result) => GetDataResult(result);
            vm.OnItemSourceChange += (ResourceClient<object> result) => OnChange(result);
            // Each picker gets the view model as its binding context directly, in addition to the
            // page-level BindingContext set below.
            ClaimCategoryPicker.BindingContext = vm;
            ClaimTypePicker.BindingContext = vm;
            DisbursePicker.BindingContext = vm;
            ClinicPicker.BindingContext = vm;
            Illness1Picker.BindingContext = vm;
            ReasonPicker.BindingContext = vm;
            ProjectPicker.BindingContext = vm;
            BenefitPicker.BindingContext = vm;
            ToLocationPicker.BindingContext = vm;
            FromLocationPicker.BindingContext = vm;

            
            // New attachments go straight to the view model, while removal first goes through the
            // confirmation dialog in DeleteFile.
            AddAttachmentView.NewAttachmentAdded += (AttachmentFile attachment) => vm.UpdateAttachments(attachment);
            
            AttachmentsView.RemoveAttachment += (AttachmentFile attachment) => DeleteFile(attachment);
            AttachmentsView.ShowAttachment += (AttachmentFile attachment) => ShowAttachment(attachment);
            AttachmentCount.NavigateToAttachmentList += () => NavigateToAttachmentList();

            // Multiple mode starts expanded with the minus icon; single mode shows a fixed icon
            // because OnCollapseSection does nothing there.
            ClaimTypeImage.Source = _isMultiple ? "ic_minus.png" : "ic_submission_2.png";
            // Both location pickers share the same Countries collection.
            ToLocationPicker.ItemsSource = vm.Countries;
            FromLocationPicker.ItemsSource = vm.Countries;
            BindingContext = vm;

            // Runs after every handler and binding is in place, so loading results and loaded
            // items are not missed.
            vm.OnLoadItems();

        }

        private async void DeleteFile(AttachmentFile attachment)
        {

            // DisplayAlert returns true only for the accept button ("Confirm"), so Cancel leaves
            // the attachment list unchanged.
            if (await App.Current.MainPage.DisplayAlert(StringConstants.DELETE_ATTACHMENT_POPUP_TITLE,
                    StringConstants.DELETE_ATTACHMENT_CONFIRMATION,
                    "Confirm",
                    "Cancel"))
            {
                vm.OnRemoveAttachment(attachment);
            }
        }
        
        private async void ShowAttachment(AttachmentFile attachment)
        {
            await Navigation.PushModalAsync(new AttachmentViewerPage(new AttachmentWrapperModel(attachment)));
        }

        /// <summary>
        /// Toggles the content frame and keeps the icon in step: visible shows minus, hidden shows
        /// plus.
        /// </summary>
        private void OnCollapseSection(object sender, EventArgs e)
        {
            if (!_isMultiple) return;
            ContentFrame.IsVisible = !ContentFrame.IsVisible;
            ClaimTypeImage.Source = ContentFrame.IsVisible ? "ic_minus.png" : "ic_plus.png";
        }
        
        private void PickerDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Writes the chosen date straight onto the claim model instead of going through a
            // binding.
            vm.ClaimModelObj.ClaimDate = e.NewDate;
        }

        public async void OnShowLoadingAsync()
        {
            // The flag is raised before the push starts, so a result arriving during the push
            // animation still triggers the dismiss.
            isForDismissLoading = true;
            await Navigation.PushModalAsync(new LoadingIndicatorPage(), animated: false);
        }
        
        private void OnDeleteClaimTapped(object sender, EventArgs e)
        {
            // This view is both sender and argument, so a listener knows exactly which form to
            // remove.
            MessagingCenter.Send(sender:this, message: "DeleteClaim", args: this);
        }

        public async void NavigateToAttachmentList()
        {
            // Passes the view model's current file list; IsApplyPage is false for this list page.
            await Navigation.PushAsync(new AttachmentListPage(vm.FileItems, IsApplyPage: false));
        }

        public async void OnDismissLoadingAsync()
        {
            try
            {
                // The flag is cleared before popping, and any exception from the pop is swallowed
                // so this handler never throws.
                isForDismissLoading = false;
                await Navigation.PopModalAsync(animated:false);
            }
            catch(Exception)
            {
            }
        }
        
        private void OnClaimTypePickerSelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;
              
            // SelectedIndex is -1 when nothing is selected; in that case every field keeps its
            // previous visibility and required state.
            if (selectedIndex != -1)
            {
                // The cast assumes the picker's items are ClaimSummaryTypeModel objects; any other
                // item type throws here.
                ClaimSummaryTypeModel claimType = (ClaimSummaryTypeModel)picker.ItemsSource[selectedIndex];
                OvertimeDateField.IsVisible = claimType.ESSOvertimeDate;
                OvertimeUnitField.IsVisible = claimType.ESSOvertimeUnit;
                DepartureTimeField.IsVisible = claimType.ESSDepartureTime;
                FromDateField.IsVisible = claimType.ESSFromDate;
                ToDateField.IsVisible = claimType.ESSToDate;
                TravelingDateField.IsVisible = claimType.ESSTravellingDate;
                FromLocationField.IsVisible = claimType.ESSFromLocation;
                ToLocationField.IsVisible = claimType.ESSToLocation;
                ReceiptDateField.IsVisible = claimType.ESSReceiptDate;
                ReceiptNumberField.IsVisible = claimType.ESSReceiptNumber;
                ReceiptDateField.IsVisible = claimType.ESSReceiptDate;
                // A mandatory reason makes the field visible even when ESSReason is false.
                ClaimReasonField.IsVisible = claimType.ESSReason || claimType.ReasonIsMandatory;
                MileageField.IsVisible = claimType.IsUseUOMRate;
                ClinicField.IsVisible = claimType.ESSClinicType;
                IllnessField.IsVisible = claimType.ESSIllness;
                RequisitionIdField.IsVisible = claimType.ESSRequisitionID;
                ProjectListPicker.IsVisible = claimType.ESSProjectCode;
                BenefitItemPicker.IsVisible = claimType.ESSPredefinedBenefits;
                BenefitUnitField.IsVisible = claimType.ESSPredefinedBenefits;

                // Required flags are set separately from visibility, each taken from its own
                // property on the claim type.
                ClaimReasonField.IsRequired = claimType.ReasonIsMandatory;
                ReasonCommentField.IsRequired = claimType.AdditionalCommentsIsMandatory;
                BenefitItemPicker.IsRequired = claimType.isPredifinedBenefitRequired;
                ProjectListPicker.IsRequired = claimType.isProjectCodeRequired;
                OvertimeUnitField.IsRequired = claimType.isUOMRateRequired;
                FromLocationField.IsRequired = claimType.isLocationFromRequired;
                ToLocationField.IsRequired = claimType.isLocationToRequired;
                FromDateField.IsRequired = claimType.isFromToDateRequired;
                ToDateField.IsRequired = claimType.isFromToDateRequired;
                DepartureTimeField.IsRequired = claimType.isDepartureTimeRequired;
                ReceiptNumberField.IsRequired = claimType.IsReceiptNumberRequired;

                // The attachment field appears only when the type makes attachments mandatory.
                AttachmentField.IsVisible = claimType.AttachIsMandatory;

                // For example, IsUseUOMRate true with UomType "km" gives "Mileage (km)"; when it
                // is false the title is just "Mileage".
                MileageField.ItemTitle = "Mileage" + (claimType.IsUseUOMRate ? " (" + claimType.UomType + ")" : "");

                AmountWarningLabel.IsVisible = claimType.UseMaximumAmountPerSubmission;
                // The text is updated even when the label stays hidden; a maximum of 500 gives
                // "Maximum Amount: 500".
                AmountWarningLabel.Text = "Maximum Amount: " + claimType.MaximumAmountPerSubmission;

                //reset
                vm.SelectedReason = null;
            }
        }

        private void OnChange(ResourceClient<object> result)
        {
        }

        /// <summary>
        /// Submit results only close the loading page; this view never opens one for a submit.
        /// </summary>
        private async void SubmitDataResult(ResourceClient<object> result)
        {
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }
        }

        private async void GetDataResult(ResourceClient<object> result)
        {
            // The dismiss check runs before the show check. Tracing a Loading result then a
            // success: the first call skips this block and pushes the page with the flag set, and
            // the second pops it and clears the flag.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            if (result.RequestStatus == RequestStatus.Loading)
            {
                OnShowLoadingAsync();
            }
        }

        private void OnSelectClaimCategory(object sender, EventArgs e)
        {
            ClaimCategoryPicker.Focus();
        }

        private async void OnSelectClaimType(object sender, EventArgs e)
        {
            // A null category or one with an empty name counts as no category, so the claim type
            // picker is not opened.
            if (vm.SelectedClaimCategory == null || vm.SelectedClaimCategory.CategoryName == "")
            {
                await Application.Current.MainPage.DisplayAlert("Claim Type", "Please select a claim category first.","OK");
                return;
            }

            ClaimTypePicker.Focus();
        }

        private void OnSelectDisbuseType(object sender, EventArgs e)
        {
            DisbursePicker.Focus();
        }

        private async void OnSelectBenefitItem(object sender, EventArgs e)
        {
            // The benefit picker has the same category requirement as the claim type picker.
            if (vm.SelectedClaimCategory == null || vm.SelectedClaimCategory.CategoryName == "")
            {
                await Application.Current.MainPage.DisplayAlert("Claim Type", "Please select a claim category first.","OK");
                return;
            }

            BenefitPicker.Focus();
        }

        private void OnSelectProject(object sender, EventArgs e)
        {
            ProjectPicker.Focus();
        }

        private void OnSelectClinic(object sender, EventArgs e)
        {
            ClinicPicker.Focus();
        }

        private void OnSelectIllness(object sender, EventArgs e)
        {
            Illness1Picker.Focus();
        }


        private void OnSelectFromLocation(object sender, EventArgs e)
        {
            FromLocationPicker.Focus();
        }

        private void OnSelectToLocation(object sender, EventArgs e)
        {
            ToLocationPicker.Focus();
        }

        private void OnSelectReason(object sender, EventArgs e)
        {
            ReasonPicker.Focus();
        }

        private void OnSelectApprovers(object sender, EventArgs e)
        {
            // The tap gesture's CommandParameter names the view to focus; a parameter that is not
            // a View focuses nothing.
            var tappedEvent = e as TappedEventArgs;
            var view = tappedEvent.Parameter as View;
            view?.Focus();
        }

        private void ClearCategory_Tapped(object sender, EventArgs e)
        {
            // Index -1 clears the category selection in the picker.
            ClaimCategoryPicker.SelectedIndex = -1;
        }
    }
}
