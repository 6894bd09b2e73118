/*
 * Lists credit note applications awaiting approval, with paging and a start-date filter. Each page
 * is loaded through GetItems from the repository, using the current query model's query string.
 * Approve and reject send the decision and remarks to the repository, then drop the entry from the
 * local list. The message each action returns is passed through SubmitRunner.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.CreditNote;
using DaltaLio.Repository.Sales;

namespace DaltaLio.ViewModels.Sales.CreditNote.Approval
{
    public class CreditNoteApprovalViewModel : SalesListViewModel<CreditNoteApprovalModel>
    {
        private readonly CreditNoteRepository _creditNoteRepository;

        public CreditNoteApprovalViewModel(DateTime? startFilterDate)
        {
            _creditNoteRepository = new CreditNoteRepository();
            SetStartDateTime(startFilterDate);
        }

        /// <summary>
        /// Returns false when the base list asks whether to refresh on load.
        /// </summary>
        public override bool IsRefreshOnLoad()
        {
            return false;
        }

        public override Task<PaginatedListResponse<CreditNoteApprovalModel>> GetItems()
        {
            return _creditNoteRepository.GetOrderApprovals(GetQueryModel().GetQueryString(true));
        }

        public void DeleteItem(string approvalId)
        {
            // FirstOrDefault yields null when no entry has that Id, and the null is passed on to
            // OnEditItem unchanged.
            var toBeDeletedItem = Items.FirstOrDefault(i => i.Id == approvalId);
            // Action 1 of OnEditItem takes the processed entry out of the list.
            OnEditItem(null, toBeDeletedItem, 1);
        }

        public async void OnRejectApplicationCommand(string approvalId, string remarks)
        {
            // Ignores the command while another request is running.
            if (IsBusy) return;
            await SubmitRunner(ProcessRequest(DetailActionEnum.REJECT, approvalId, remarks));
        }

        public async void OnApproveApplicationCommand(string approvalId, string remarks)
        {
            if (IsBusy) return;
            await SubmitRunner(ProcessRequest(DetailActionEnum.APPROVE, approvalId, remarks));
        }

        /// <summary>
        /// The entry is removed locally only after the repository call returns, so a call that
        /// throws leaves the list as it was. An empty or missing server message becomes
        /// "Application processed successfully."; any action other than the two handled here also
        /// returns that default.
        /// </summary>
        protected async Task<string> ProcessRequest(DetailActionEnum action, string approvalId, string remarks)
        {
            string message = "";
            switch (action)
            {
                case DetailActionEnum.REJECT:
                    var rejectResponse = await _creditNoteRepository.RejectApplication(approvalId, remarks);
                    DeleteItem(approvalId);
                    message = rejectResponse.Message;
                    break;
                case DetailActionEnum.APPROVE:
                    var approveResponse = await _creditNoteRepository.ApproveApplication(approvalId, remarks);
                    DeleteItem(approvalId);
                    message = approveResponse.Message;
                    break;
            }
            return message == "" ? "Application processed successfully." : message;
        }
    }
}
