/*
 * Lets the user fill in and submit a leave application, with ApplyLeaveViewModel doing the loading
 * and submitting and this page reacting to the status results it reports. The constructor wires
 * the pickers, attachment views and relief staff selection messages to the view model, then starts
 * loading. GetDataResult and SubmitResult share the isForDismissLoading flag with
 * OnShowLoadingAsync and OnDismissLoadingAsync, so a loading modal pushed on a Loading status is
 * popped when the next non-Loading status arrives. After a successful submit, SubmitResult chooses
 * how to unwind navigation from _isFromDetails and from whether the result data is a string.
 */
using System;

using DaltaLio.Models.Common;
using DaltaLio.ViewModels.HR.Leave.Create;
using DaltaLio.Views.Common;
using DaltaLio.Views.General.Workforce.Selection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Helpers.Constants;
using DaltaLio.RestApiClient;
using DaltaLio.Models.HR.Leave;
using DaltaLio.Views.HR.Leave.Submission;

namespace DaltaLio.Views.HR.Leave.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyLeavePage : ContentPage
    {
        private readonly ApplyLeaveViewModel vm;
        /// <summary>
        /// True while a loading modal pushed by this page is expected on the modal stack; the
        /// status handlers pop only when it is set, so a non-Loading result does not pop a modal
        /// this page did not push.
        /// </summary>
        private bool isForDismissLoading = false;
        /// <summary>
        /// Set when the page was opened from leave details; on a successful submit it changes which
        /// pages SubmitResult removes.
        /// </summary>
        private bool _isFromDetails = false;

        public ApplyLeavePage(string leaveApplicationId, bool IsFromDetails = false)
        {
            InitializeComponent();
            _isFromDetails = IsFromDetails;
            vm = new ApplyLeaveViewModel(leaveApplicationId);

            // Both handlers are attached before OnLoadItem runs, so the first load status already
            // reaches GetDataResult.
            vm.SubmitActions += SubmitResult;
            vm.GetDataActions += GetDataResult;

            LeaveTypePicker.BindingContext = vm;
            LeaveReasonPicker.BindingContext = vm;
            HalfDayLeaveTypePicker.BindingContext = vm;
            IllnessPicker.BindingContext = vm;
            ClinicPicker.BindingContext = vm;

            AddAttachmentView.NewAttachmentAdded += (attachment) =>
            {
                vm.UpdateAttachments(attachment);
            };

            AttachmentsView.RemoveAttachment += (attachment) =>
            {
                DeleteFile(attachment);
            };

            AttachmentsView.ShowAttachment += (attachment) =>
            {
                ShowAttachment(attachment);
            };

            AttachmentCount.NavigateToAttachmentList += () =>
            {
                this.NavigateToAttachmentList();
            };

            // Either selection page can publish the same message name, so subscribing for both
            // sender types lets either one set the relief staff.
            MessagingCenter.Subscribe<StaffListSelectionPage, EmployeeDetailsModel>(this, "EmployeeListSelectionChanged", (sender, arg) =>
            {
                vm.ReliefStaffModel = arg;
            });

            MessagingCenter.Subscribe<SearchStaffListPage, EmployeeDetailsModel>(this, "EmployeeListSelectionChanged", (sender, arg) =>
            {
                vm.ReliefStaffModel = arg;
            });

            BindingContext = vm;

            // Called last, after every handler and the binding context are in place.
            vm.OnLoadItem();
        }

        private async void DeleteFile(AttachmentFile attachment)
        {
            // The attachment is removed only when the user picks Confirm; Cancel leaves the list
            // unchanged.
            if (await DisplayAlert(StringConstants.DELETE_ATTACHMENT_POPUP_TITLE, StringConstants.DELETE_ATTACHMENT_CONFIRMATION, "Confirm", "Cancel"))
            {
                vm.OnRemoveAttachment(attachment);
            }
        }

        private async void ShowAttachment(AttachmentFile attachment)
        {
            await this.Navigation.PushModalAsync(new AttachmentViewerPage(new AttachmentWrapperModel(attachment)));
        }


        protected override bool OnBackButtonPressed()
        {
            // The override must return synchronously, so the awaited confirmation runs in a posted
            // action and the page is popped only if the user confirms.
            Device.BeginInvokeOnMainThread(async () =>
            {
                if (await DisplayAlert(StringConstants.LEAVE_PAGE_POPUP_TITLE, StringConstants.LEAVE_PAGE_NOT_SAVED_CONFIRMATION, "Confirm", "Cancel"))
                {
                    await this.Navigation.PopAsync();
                }

            });

            return true;
            // Always return true because this class manages pop-up dismissal.
            // e.g. If the user chooses Cancel, the popup closes without popping the navigation stack.
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        public async void NavigateToAttachmentList()
        {
            AttachmentListPage attachmentList = new AttachmentListPage(vm.FileItems, true);
            // The attachment list reports its edited items through this callback, which reloads
            // them into the view model.
            attachmentList.UpdateFileItemsArr = (attachments) =>
            {
                vm.ReloadFileItems(attachments);
            };
            await this.Navigation.PushAsync(attachmentList);
        }


        public async void OnShowLoadingAsync()
        {
            // The flag is set before the push, so a status that arrives while the modal is
            // animating in still finds it set and pops it.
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
            catch (Exception ex) { }
        }

        public void ReliefStaffTapped(object sender, EventArgs args)
        {
            Navigation.PushAsync(new StaffListSelectionPage());
        }

        public void ClearReliefStaffTapped(object sender, EventArgs args)
        {
            vm.ReliefStaffModel = null;
        }

        private void OnDateTapped(object sender, EventArgs args)
        {
            // Both date labels share this handler; any ClassId other than "toDateLabel" focuses
            // the from-date picker.
            if ((sender as Label).ClassId == "toDateLabel")
            {
                toDatePicker.Focus();
            }
            else
            {
                fromDatePicker.Focus();
            }
        }

        private void PickerDate_DateSelected(object sender, DateChangedEventArgs e)
        {

        }

        private async void GetDataResult(ResourceClient<object> result)
        {

            // A Loading status keeps the modal up; any other status ends it before the result is
            // shown.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                isForDismissLoading = false;
                Navigation.PopModalAsync(false);
            }

            if (result.RequestStatus == RequestStatus.Error)
            {
                await DisplayAlert("Apply Leave", result.Message, "OK");
            }
            else if (result.RequestStatus == RequestStatus.Loading)
            {
                // Loading pushes the modal that the next non-Loading status pops.
                OnShowLoadingAsync();
            }
        }

        private async void SubmitResult(ResourceClient<object> result)
        {
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            // Taken on success when the data is a string, or when the page came from details
            // whatever the data is.
            if (result.RequestStatus == RequestStatus.Success && (result.Data is string || _isFromDetails))
            {
                await DisplayAlert("Success", result.Message, "OK");

                // From details with string data, the last stack entry is removed twice. For a
                // stack of [List, Details, ApplyLeave], the first removal drops ApplyLeave and the
                // second drops Details, leaving List.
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
            else if (result.RequestStatus == RequestStatus.Success && !(result.Data is string))
            {
                bool option = await DisplayAlert("Success", result.Message + " View leave?", "View Details", "Cancel");

                if (option)
                {
                    // This page is removed first so that going back from the details page skips
                    // the submitted form.
                    Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 1]);
                    // The id comes from the data as a LeaveModel; if the data is not a LeaveModel,
                    // an empty id is used.
                    DetailApprovalRouteModel model = DetailApprovalRouteModel.Default((result.Data as LeaveModel)?.Id ?? "");
                    await Navigation.PushAsync(new LeaveDetailsPage(model));
                }
                else
                {
                    await Navigation.PopAsync();
                }
            }
            else if (result.RequestStatus == RequestStatus.Error)
            {
                DisplayAlert("Apply Leave", result.Message, "OK");
            }
            else
            {
                // Only a Loading status reaches here, since Success and Error are handled above.
                OnShowLoadingAsync();
            }
        }

        private void OnSelectLeaveType(object sender, EventArgs e)
        {
            this.LeaveTypePicker.Focus();
        }

        private void OnSelectLeaveReason(object sender, EventArgs e)
        {
            this.LeaveReasonPicker.Focus();
        }

        private void OnSelectClinic(object sender, EventArgs e)
        {
            this.ClinicPicker.Focus();
        }

        private void OnSelectIllness(object sender, EventArgs e)
        {
            this.IllnessPicker.Focus();
        }

        private void OnSelectHalfDayType(object sender, EventArgs e)
        {
            this.HalfDayLeaveTypePicker.Focus();
        }

        void LeaveTypePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            Picker picker = (Picker)sender;
            int selectedIndex = picker.SelectedIndex;

            if (selectedIndex != -1)
            {
                // The picker items are taken to be LeaveSummaryTypeModel. The selected type
                // decides whether the reason and comment fields are required and whether the
                // attachment field is shown.
                var leaveSummaryType = (LeaveSummaryTypeModel)picker.ItemsSource[selectedIndex];
                ReasonField.IsRequired = leaveSummaryType.ReasonIsMandatory;
                AdditionalCommentField.IsRequired = leaveSummaryType.AdditionalCommentsIsMandatory;
                AttachmentField.IsVisible = leaveSummaryType.AttachIsMandatory;
            }
        }        
    }
}
