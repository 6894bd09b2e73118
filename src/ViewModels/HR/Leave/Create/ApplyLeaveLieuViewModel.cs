/*
 * Backs a leave-in-lieu form that can create, edit or delete an application. The view assigns the
 * GetDataActions and SubmitActions callbacks, then calls OnLoadItem, which fetches the lieu
 * balance and, if an application id was given, that application's details into the bound
 * properties. The save, submit and delete commands read those properties, call LeaveRepository,
 * broadcast the result through MessagingCenter and report Loading, Success or Error through
 * SubmitActions. The shared IsBusy flag keeps a second request from starting while one is running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Leave;
using static DaltaLio.Models.HR.Leave.LeaveApplicationDtos;
using DaltaLio.Repository.HR;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.HR.Leave.Create
{
    public class ApplyLeaveLieuViewModel : FileViewModel
    {
        public bool hasChanges = false;
        /// <summary>
        /// Receives Loading, then Success or Error, for save, submit and delete; it is invoked
        /// without a null check, so it must be assigned before any command runs.
        /// </summary>
        public Action<ResourceClient<object>> SubmitActions;
        /// <summary>
        /// Receives the Loading and final state from OnLoadItem; it must be set before that call
        /// for the same reason.
        /// </summary>
        public Action<ResourceClient<object>> GetDataActions;
        public ObservableCollection<ApplyTextfield> FormFields { get; set; }

        private readonly LeaveRepository _leaveRepository;

        /// <summary>
        /// Null or empty means a new application; any other value makes submit edit, and delete
        /// remove, that application.
        /// </summary>
        string _leaveApplicationId;
        string _balance = "";
        public string Balance { get { return _balance; } set { SetProperty(ref _balance, value); } }

        DateTime _workingDate;
        public DateTime WorkingDate { get { return _workingDate; } set { SetProperty(ref _workingDate, value); } }


        string _replacementDay = "";
        public string ReplacementDay { get { return _replacementDay; } set { SetProperty(ref _replacementDay, value); } }

        string _reason = "";
        public string Reason { get { return _reason; } set { SetProperty(ref _reason, value); } }

        string _additionalComment = "";
        public string AdditionalComment { get { return _additionalComment; } set { SetProperty(ref _additionalComment, value); } }

        bool _isDraft;
        public bool IsDraft { get { return _isDraft; } set { SetProperty(ref _isDraft, value); } }

        /// <summary>
        /// Each read builds a new Command with no CanExecute, so repeated taps are filtered only by
        /// the IsBusy checks inside the handlers.
        /// </summary>
        public ICommand SaveDraftCommand => new Command(OnSaveDraft);
        public ICommand DeleteDraftCommand => new Command(OnDeleteDraftLeave);
        public ICommand SubmitLeaveCommand => new Command(OnSubmitLeave);

        public ApplyLeaveLieuViewModel(string leaveApplicationId)
        {
            _leaveApplicationId = leaveApplicationId;
            // A non-empty id marks the form as a draft being reopened, e.g. null or "" gives
            // false.
            IsDraft = leaveApplicationId != null && leaveApplicationId.Length > 0;
            // Default shown for a new application; GetLeaveDetails replaces it when the server
            // returns a date.
            WorkingDate = System.DateTime.Now;

            _leaveRepository = new LeaveRepository();

            FileItems = new ObservableCollection<AttachmentFile>();
        }


        private void OnSaveDraft()
        {
            ProcessApplyLeave(isDraft: true);
        }

        private void OnSubmitLeave()
        {
            ProcessApplyLeave(isDraft: false);
        }

        /// <summary>
        /// Copies the current bound values; the attachment is added later in ProcessApplyLeave
        /// because reading the file is asynchronous.
        /// </summary>
        private LeaveLieuApplicationRequestDto GetRequestDto(Boolean isDraft)
        {
            LeaveLieuApplicationRequestDto requestDto = new LeaveLieuApplicationRequestDto();

            requestDto.WorkingDate = WorkingDate;
            requestDto.ReplacementDay = ReplacementDay;
            requestDto.AdditionalComment = AdditionalComment;
            requestDto.Reason = Reason;
            requestDto.IsDraft = isDraft;
            return requestDto;
        }
        // When this viewModel first loads
        public async void OnLoadItem()
        {
            // Loading is reported before either request so the view can show progress for both.
            GetDataActions.Invoke(ResourceClient<object>.Loading());

            double balance = 0;
            String errorMessage = "";
            try
            {
                BaseResponse<LeaveLieuBalanceModel> response = await _leaveRepository.GetLieuBalance();
                balance = response.Data.LeaveInLieuBalance;
                // A negative balance is shown as zero, e.g. -1.5 becomes "0.00".
                if (balance < 0)
                {
                    balance = 0;
                }
            }
            catch (Exception)
            {
                // A failed balance request is not reported as an error; only a failure in
                // GetLeaveDetails reaches the error branch.
                balance = 0;
            }
            finally
            {
                // Placed in finally so the details still load when the balance request throws.
                errorMessage = await GetLeaveDetails();
            }
            // Runs after GetLeaveDetails, so this two-decimal figure, e.g. 2.5 as "2.50", replaces
            // the InLieuBalance it set.
            Balance = String.Format("{0:0.00}", balance);

            if (errorMessage == "")
            {
                GetDataActions.Invoke(ResourceClient<object>.Success(null));
            }
            else
            {
                GetDataActions.Invoke(ResourceClient<object>.Error("Unable to retieve Leave-in-lieu details."));
            }
        }
        /// <summary>
        /// Returns "" when there is no id or the fetch succeeds, and otherwise the exception
        /// message; OnLoadItem treats any non-empty result as failure.
        /// </summary>
        private async Task<String> GetLeaveDetails()
        {
            if (_leaveApplicationId == null || _leaveApplicationId == "")
            {
                return "";
            }
            try
            {
                BaseResponse<LeaveLiueModel> res = await _leaveRepository.GetLeaveLieuApplicationDetails(_leaveApplicationId);
                if (res.Data.WorkingDate != null)
                {
                    WorkingDate = res.Data.WorkingDate ?? System.DateTime.Now;
                }
                Reason = res.Data.Reason;
                AdditionalComment = res.Data.AdditionalComment;
                ReplacementDay = res.Data.ReplacementDay;
                Balance = res.Data.InLieuBalance;
            }
            catch (Exception e)
            {
                return e.Message;
            }

            return "";
        }
        private async void ProcessApplyLeave(bool isDraft)
        {
            LeaveLieuApplicationRequestDto requestDto = GetRequestDto(isDraft);
            // Only an exactly empty string is rejected; this check comes before the IsBusy check,
            // so the message appears even while a request is running.
            if (requestDto.ReplacementDay == "") //is empty
            {
                SubmitActions.Invoke(ResourceClient<object>.Error("Please fill out Replacement Day"));
                return;
            }
            if (IsBusy)
            {
                return;
            }

            // Set before the first await so a second tap during the upload is ignored.
            IsBusy = true;
            SubmitActions.Invoke(ResourceClient<object>.Loading());

            try
            {
                // The attachment is read when at least one file is listed, and then only the
                // first file is sent.
                if (FileItems.Count > 0)
                {
                    byte[] fileStream = await FileItems[0].GetStream();
                    requestDto.Attachment = fileStream;
                }
                // A known id updates the existing application, and both messages carry the
                // returned LeaveLiueModel.
                if (_leaveApplicationId != null && _leaveApplicationId != "")
                {
                    //onEdit

                    BaseResponse<LeaveLiueModel> response =  await _leaveRepository.SubmitLeaveLieuApplication(_leaveApplicationId, requestDto);

                    //Update Leave List
                    MessagingCenter.Send((BaseViewModel)this, "UpdateLeaveDetailChanges", response.Data);
                    //Update Leave Detail page
                    MessagingCenter.Send((BaseViewModel)this, "SubmitLeaveDetailChanges", response.Data);

                    SubmitActions.Invoke(ResourceClient<object>.Success(response.Data, response.Message));
                }
                else
                {
                    // A new application returns a LeaveModel; the list message gets a fresh
                    // LeaveModel built from it, while the detail message gets the response data
                    // itself.
                    BaseResponse<LeaveModel> response  = await _leaveRepository.ApplyLeaveLieu(requestDto);
                    MessagingCenter.Send((BaseViewModel)this, "UpdateLeaveDetailChanges", new LeaveModel(response.Data));
                    MessagingCenter.Send((BaseViewModel)this, "SubmitLeaveDetailChanges", response.Data);

                    SubmitActions.Invoke(ResourceClient<object>.Success(response.Data, response.Message));
                }
            }
            catch (Exception ex)
            {
                // Any repository or file error is passed to the view as its message, and IsBusy is
                // still cleared below.
                SubmitActions.Invoke(ResourceClient<object>.Error(ex.Message));

            }

            IsBusy = false;
        }
        public async void OnDeleteDraftLeave()
        {
            // There is nothing to delete for an application that was never saved.
            if (_leaveApplicationId == null || _leaveApplicationId == "")
            {
                return;
            }
            // Confirmation is asked before the busy check, so the dialog can open while another
            // request runs.
            bool answer = await Application.Current.MainPage.DisplayAlert(StringConstants.DELETE_DRAFT_POPUP_TITLE, StringConstants.DELETE_APPLICATION_CONFIRMATION, "OK", "Cancel");

            if (!answer)
                return;

            if (IsBusy)
            {
                return;
            }

            SubmitActions.Invoke(ResourceClient<object>.Loading());

            IsBusy = true;
            try
            {
                BaseResponse<String> response = await _leaveRepository.DeleteDraftLeaveInLeiu(_leaveApplicationId);

                // Only the Id is filled in, since subscribers need nothing more to find the
                // removed entry.
                LeaveModel updatedModel = new LeaveModel();
                updatedModel.Id = _leaveApplicationId;

                MessagingCenter.Send((BaseViewModel)this, "DeleteLeaveDetailChanges", updatedModel);
                // The "delete" payload lets the view tell this success apart from a save or
                // submit.
                SubmitActions.Invoke(ResourceClient<object>.Success("delete", response.Message));
            }
            catch (Exception ex)
            {

                SubmitActions.Invoke(ResourceClient<object>.Error(ex.Message));
            }
            IsBusy = false;
        }
        private void InitializeFields()
        {
        }
    }
}
