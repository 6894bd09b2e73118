/*
 * Lists leave applications awaiting approval through the generic ListViewModel, building each page
 * request from the base query model after setting an optional start date. Approve and reject call
 * the repository, pass the handled entry to the base OnEditItem, and return the server message, or
 * a default text when it is empty, to SubmitRunner.
 */
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Leave;
using DaltaLio.Repository.HR;
using DaltaLio.ViewModels.Common;
using System;
using System.Linq;
using System.Threading.Tasks;
using DaltaLio.Helpers.Enums;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.HR.Leave.Approval
{
    public class LeaveApprovalViewModel : ListViewModel<LeaveApprovalStatusModel>
    {
        private readonly LeaveRepository _leaveRepository;

        public LeaveApprovalViewModel(DateTime? startFilterDate)
        {
            _leaveRepository = new LeaveRepository();
            SetStartDateTime(startFilterDate);
        }

        public override Task<PaginatedListResponse<LeaveApprovalStatusModel>> GetItems()
        {
            return _leaveRepository.GetLeaveApprovals(GetQueryModel().GetQueryString(true));
        }

        public void DeleteItem(string approvalId)
        {
            // FirstOrDefault gives null when no item has this id, and that null is passed on.
            var itemToDelete = Items.FirstOrDefault(x => x.Id == approvalId);
            OnEditItem(null, itemToDelete, 1);
        }

        public async void OnRejectApplicationCommand(string approvalId, string remarks)
        { 
            // IsBusy prevents a second approve or reject while one runs; ProcessRequest starts as
            // soon as it is called as the argument, before SubmitRunner awaits it.
            if (IsBusy) return;
            await SubmitRunner(ProcessRequest(DetailActionEnum.REJECT, approvalId, remarks), true);
        }

        public async void OnApproveApplicationCommand(string approvalId, string remarks)
        {
            if (IsBusy) return;
            await SubmitRunner(ProcessRequest(DetailActionEnum.APPROVE, approvalId, remarks), true);
        }

        protected async Task<string> ProcessRequest(DetailActionEnum action, string approvalId, string remarks)
        {
            var message = "";
            switch (action)
            {
                case DetailActionEnum.REJECT:
                    BaseResponse<LeaveLiueModel> rejectedModel = await _leaveRepository.RejectApplication(approvalId, remarks);
                    // DeleteItem runs only after the repository call returns, so an exception from
                    // the call leaves the item in the list.
                    DeleteItem(approvalId);
                    message = rejectedModel.Message;
                    break;
                case DetailActionEnum.APPROVE:
                    BaseResponse<LeaveLiueModel> approvedModel = await _leaveRepository.ApproveApplication(approvalId, remarks);
                    DeleteItem(approvalId);
                    message = approvedModel.Message;
                    break;
            }
            // An empty message gets the default text, as does any action other than REJECT or
            // APPROVE, which makes no call at all.
            return message == "" ? "Application processed successfully." : message;
        }
    }

}
