/*
 * Shows and edits the user's profile across personal, employment and emergency tabs, with a
 * floating menu, contact buttons and a profile photo picker. The constructor builds one view
 * model, subscribes to its result callbacks and hands it to each tab view. GetResult and
 * SubmitResult share isForDismissLoading: a Loading status pushes a modal indicator and sets the
 * flag, and the next final status pops the indicator before showing an alert. A camera or gallery
 * image goes through a storage permission check and a square oval cropper, and the cropped bytes
 * are stored on the view model.
 */
using DaltaLio.Models.Common;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.General.MyProfile;
using DaltaLio.Helpers;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DaltaLio.Services;
using Xamarin.Essentials;
using System.IO;
using DaltaLio.Helpers.Enums;
using Plugin.Messaging;

namespace DaltaLio.Views.MyProfile
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProfilePage : ContentPage
    {
        /// <summary>
        /// Serves as the page's binding context and is also passed to UpdateProfileStatusPage, so
        /// both pages work on the same instance.
        /// </summary>
        public MyProfilePageViewModel vm;
        private readonly AttachmentHelper attachmentHelper;
        public Action<AttachmentFile> NewAttachmentAdded;
        /// <summary>
        /// Set only while this page has pushed a LoadingIndicatorPage, so a final result pops a
        /// modal only when a loading page was shown.
        /// </summary>
        private bool isForDismissLoading;
        public bool isEditing = false;

        public MyProfilePage(ObservableCollection<ModuleEnum> modules)
        {
            InitializeComponent();

            vm = new MyProfilePageViewModel();
            // Each request reports its status through these callbacks, possibly more than once,
            // first Loading and then Success or Error.
            vm.GetDataActions += GetResult;
            vm.SubmitActions += SubmitResult;

            BindingContext = vm;
            // All three tab views bind to the same view model, so edits made in any tab end up on
            // one object.
            content_personal.SetBindingFromParent(vm);
            content_employment.SetBindingFromParent(vm);
            content_emergency.SetBindingFromParent(vm);

            attachmentHelper = new AttachmentHelper();

            // Opening the floating menu shows the blur overlay, and closing it hides the overlay.
            FABMenu.OpenFabMenu += (bool showBlur) => { ShowBlurInPage(showBlur); };
            FABMenu.UpdateMenu(modules);
        }

        public void ShowBlurInPage(bool showBlur)
        {
            BGBlur.IsVisible = showBlur;
        }

        private async void SubmitResult(ResourceClient<object> result)
        {
            // The pop is started but not awaited, so the alert below is requested while the
            // loading modal is still being removed.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            if (result.RequestStatus == RequestStatus.Success)
            {
                await DisplayAlert("Success", result.Message, "OK");
                // send message to get profile image
                MessagingCenter.Send(this, "ImageUpdated", "");

                // Runs only after the user closes the success alert, and then leaves the profile
                // page.
                await Navigation.PopAsync();
            }
            else if (result.RequestStatus == RequestStatus.Error)
            {
                await DisplayAlert("Profile", result.Message, "OK");
            }
            else
            {
                // Any status other than Success or Error, such as Loading, shows the modal loading
                // indicator.
                OnShowLoadingAsync();
            }
        }

        public async void OnDismissLoadingAsync()
        {
            try
            {
                // The flag is cleared before the pop, so it stays cleared even when the pop
                // throws, and that exception is discarded.
                isForDismissLoading = false;
                await Navigation.PopModalAsync(false);
            }
            catch (Exception)
            {
            }
        }

        public async void OnShowLoadingAsync()
        {
            isForDismissLoading = true;
            await Navigation.PushModalAsync(new LoadingIndicatorPage(), false);
        }

        private async void GetResult(ResourceClient<object> result)
        {
            // Works like SubmitResult, except that a success sends no ImageUpdated message.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            if (result.RequestStatus == RequestStatus.Success)
            {
                await DisplayAlert("Success", result.Message, "OK");
                await Navigation.PopAsync();

            }
            else if (result.RequestStatus == RequestStatus.Error)
            {
                await DisplayAlert("Profile", result.Message, "OK");
            }
            else
            {
                OnShowLoadingAsync();
            }
        }

        // Contact
        public async void Call_Tapped(object sender, EventArgs e)
        {
            // The sender is cast to StackLayout, so this handler only fits taps on a StackLayout.
            // It shrinks the view briefly and then resets its scale as tap feedback.
            var view = (StackLayout)sender;
            await view.ScaleTo(0.9, 50);
            view.Scale = 1;
            IPhoneCallTask phoneDialer = CrossMessaging.Current.PhoneDialer;
            // If the device reports that it can't place calls, the tap does nothing.
            if (phoneDialer.CanMakePhoneCall)
            {
                phoneDialer.MakePhoneCall("0100000000", null);
            }
        }
        public async void Whats_Tapped(object sender, EventArgs e)
        {
            var view = (StackLayout)sender;
            await view.ScaleTo(0.9, 50);
            view.Scale = 1;
        }
        public async void Email_Tapped(object sender, EventArgs e)
        {
            var view = (StackLayout)sender;
            await view.ScaleTo(0.9, 50);
            view.Scale = 1;
        }

        private async void OnTakePhoto(object sender, EventArgs args)
        {
            // SetImage ignores a null result, so no cropper or permission prompt appears when no
            // file comes back.
            var result = await attachmentHelper.OpenCamera();

            SetImage(result);
        }

        private async void OnOpenFiles(object sender, EventArgs args)
        {
            var result = await attachmentHelper.OpenImagePicker();

            SetImage(result);
        }

        private async void SetImage(FileResult file)
        {
            if (file != null)
            {
                // The permission request happens only after a file has been chosen.
                var isGranted = await PermissionManager.Instance.RequestPermission();

                if (isGranted)
                {
                    // A 1:1 aspect ratio with an oval crop shape produces a square image for the
                    // profile picture.
                    var imageCropper = new Stormlion.ImageCropper.ImageCropper()
                    {
                        PageTitle = "Profile Image",
                        AspectRatioX = 1,
                        AspectRatioY = 1,
                        CropShape = Stormlion.ImageCropper.ImageCropper.CropShapeType.Oval,
                        Success = (imageFile) =>
                        {

                            // Marshalled to the main thread because these assignments update
                            // properties bound to the UI.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                // The whole cropped file is read into memory. The same array is
                                // assigned to both the displayed image and the one kept for
                                // editing.
                                byte[] FileBytes = File.ReadAllBytes(imageFile);
                                vm.ProfileImage = FileBytes;
                                vm.EditingProfileImage = FileBytes;
                            });


                        }

                    };

                    // The cropper opens over this page with the path of the file that was picked,
                    // not a copy of it.
                    imageCropper.Show(this, file.FullPath);
                }
                else
                {
                    await DisplayAlert("Permission Denied", "App needs to have access to storage", "OK");
                }
            }
        }

        /// <summary>
        /// Stores the bytes the same way the cropper callback does. The img argument is not read.
        /// </summary>
        private void ApplyCroppedImage(ImageSource img, byte[] bytes)
        {
            vm.ProfileImage = bytes;
            vm.EditingProfileImage = bytes;
        }


        public void OnProfileTabTapped(object sender, EventArgs e)
        {
            // Set color for the 3 tabs
            string tab = (((StackLayout)sender).ClassId);

            // The tapped view's ClassId picks the tab. A ClassId other than the three known names
            // greys out every label and hides every underline and content view.
            label_employment.TextColor = tab == "employment" ? Color.Black : Color.Gray;
            label_emergency.TextColor = tab == "emergency" ? Color.Black : Color.Gray;
            label_personal.TextColor = tab == "personal" ? Color.Black : Color.Gray;

            boxview_employment.IsVisible = tab == "employment";
            boxview_emergency.IsVisible = tab == "emergency";
            boxview_personal.IsVisible = tab == "personal";

            // Set Content
            content_employment.IsVisible = tab == "employment";
            content_emergency.IsVisible = tab == "emergency";
            content_personal.IsVisible = tab == "personal";
        }

        private async void OnViewApprovalStatus(object sender, EventArgs args)
        {
            // Opens the approval status page as a modal without animation, and it gets this page's
            // view model.
            await Navigation.PushModalAsync(new UpdateProfileStatusPage(vm), false);
        }
    }
}
