/*
 * Edits an OT change-shift request. The constructor builds a view model from the shift types,
 * loads the given item into it and subscribes to its SubmitActions. Each submit result then drives
 * navigation. A loading status pushes a modal indicator. Success finalizes the model, hands
 * ItemModelDto to ActionSaveRequest and pops the page. An error shows an alert and then pops the
 * page. The isForDismissLoading flag records that the indicator was pushed, so a later non-loading
 * result removes it.
 */
using DaltaLio.Controls.Create.HR;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.Models.General;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.HR.Attendance.Create;
using System;
using System.Collections.ObjectModel;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DaltaLio.Views.HR.Attendance.Create
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyOTChangeShiftRequest : ContentPage
    {
        public Action<OTChangeShiftItemModel> ActionSaveRequest;

        private readonly ApplyOTChangeShiftRequestViewModel vm;

        private bool isForDismissLoading;

        public ApplyOTChangeShiftRequest( ObservableCollection<AttendanceShiftTypeModel> shiftTypes, OTChangeShiftItemModel data)
        {
            InitializeComponent();
            // An empty default handler lets SubmitResult call Invoke even when the caller never
            // assigns one.
            ActionSaveRequest = (b) => { };
            BindingContext = vm = new ApplyOTChangeShiftRequestViewModel(shiftTypes);

            vm.OnLoadItem(data);

            vm.SubmitActions += SubmitResult;

            ShiftNamePicker.BindingContext = vm;
            ShiftDayTypePicker.BindingContext = vm;
        }

        //Start Util Function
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
                await this.Navigation.PopModalAsync(false);
            }
            catch (Exception e)
            {

            }
        }
        //End Util Function

        private async void SubmitResult(ResourceClient<object> result)
        {
            // Popping only while the flag is set means a result that arrives without a prior
            // Loading status does not pop a modal this page never pushed.
            if (isForDismissLoading && result.RequestStatus != RequestStatus.Loading)
            {
                OnDismissLoadingAsync();
            }

            if (result.RequestStatus == RequestStatus.Success)
            {
                // FinalizeModel runs before the callback so the handler receives the completed
                // ItemModelDto.
                vm.FinalizeModel();

                //Important
                ActionSaveRequest.Invoke(vm.ItemModelDto);

                await this.Navigation.PopAsync();
            }
            else if (result.RequestStatus == RequestStatus.Error)
            {
                await DisplayAlert("New OT Change Shift", result.Message, "OK");

                await this.Navigation.PopAsync();
            }
            else
            {
                // Any other status, such as Loading, sets the flag and shows the indicator.
                OnShowLoadingAsync();
            }
        }




        private void OnSelectShiftName(object sender, EventArgs e)
        {
            // Tapping the row gives focus to the picker, which opens its selection list.
            ShiftNamePicker.Focus();
        }
        private void OnSelectShiftDayType(object sender, EventArgs e)
        {
            ShiftDayTypePicker.Focus();
        }

    }
}
