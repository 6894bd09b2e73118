/*
 * Lists invoice approvals waiting for a decision and lets the user approve or reject one with
 * remarks. GetItems fetches a page from the repository, using the query string built by the base
 * list view model. Both command handlers return at once while IsBusy is set. Otherwise they run
 * ProcessRequest inside SubmitRunner. Once the repository call returns, ProcessRequest drops the
 * handled entry from Items through DeleteItem.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Repository.Sales;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using DaltaLio.RestApiClient;
using System.Linq;

namespace DaltaLio.ViewModels.Sales.Invoice.Approval
{
    public class InvoiceApprovalViewModel : SalesListViewModel<InvoiceApprovalModel>
    {
        private readonly InvoiceRepository _invoiceRepository;

        public InvoiceApprovalViewModel(DateTime? startFilterDate)
        {
            _invoiceRepository = new InvoiceRepository();
            SetStartDateTime(startFilterDate);
        }

        /// <summary>
        /// Finds the entry whose Id matches and passes it to the base OnEditItem with action 1.
        /// When no entry matches, null is passed.
        /// </summary>
        public void DeleteItem(string approvalId)
        {
            var approveModel = Items.FirstOrDefault(x => x.Id == approvalId);

            OnEditItem(null, approveModel, 1);
        }

        /// <summary>
        /// Returning false declines the base list view model's refresh-on-load check for this list.
        /// </summary>
        public override bool IsRefreshOnLoad() => false;

        public override Task<Models.Dtos.PaginatedListResponse<InvoiceApprovalModel>> GetItems()
            => _invoiceRepository.GetOrderApprovals(GetQueryModel().GetQueryString(true));

        /// <summary>
        /// Returns without calling the server while another request is in progress, so a second tap
        /// does not send a duplicate rejection.
        /// </summary>
        public async void OnRejectApplicationCommand(string approvalId, string remarks)
        {
            if (IsBusy) return;
            await SubmitRunner(ProcessRequest(DetailActionEnum.REJECT, approvalId, remarks), true);
        }

        public async void OnApproveApplicationCommand(string approvalId, string remarks)
        {
            if (IsBusy) return;
            await SubmitRunner(ProcessRequest(DetailActionEnum.APPROVE, approvalId, remarks), true);
        }

        /// <summary>
        /// Calls the repository for the chosen action, removes the entry locally and keeps the
        /// server message. If the repository call throws, DeleteItem is never reached and the entry
        /// stays in the list.
        /// </summary>
        protected async Task<string> ProcessRequest(DetailActionEnum action, string approvalId, string remarks)
        {
            var message = "";

            switch (action)
            {
                case DetailActionEnum.REJECT:
                    var rejectResponse = await _invoiceRepository.RejectApplication(approvalId, remarks);
                    DeleteItem(approvalId);
                    message = rejectResponse.Message;
                    break;
                case DetailActionEnum.APPROVE:
                    var approveResponse = await _invoiceRepository.ApproveApplication(approvalId, remarks);
                    DeleteItem(approvalId);
                    message = approveResponse.Message;
                    break;
            }

            // An unhandled action value, or a null or empty server message, produces the fixed
            // success text instead.
            return string.IsNullOrEmpty(message) ? "Application processed successfully." : message;
        }
    }
}
