/*
 * Backs a paged list of proforma invoice approvals, filtered by a date window, and lets the user
 * approve or reject one entry. GetItems builds its query from the current page and the start and
 * end dates. The start date comes from the constructor argument. Approve and reject both go
 * through ProcessRequest. It calls the repository, passes the matching list entry to DeleteItem
 * and returns the server's message for SubmitRunner.
 */
using System;
using System.Threading.Tasks;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.Repository.Sales;
using DaltaLio.RestApiClient;
using System.Linq;

namespace DaltaLio.ViewModels.Sales.ProfomaInvoice.Approval
{
    public class ProfomaInvoiceApprovalViewModel : SalesListViewModel<ProformaInvoiceApprovalModel>
    {
        private readonly ProfomaInvoiceRepository _profomaInvoiceRepository;

        /// <summary>
        /// Initializes Approval View Model
        /// </summary>
        public ProfomaInvoiceApprovalViewModel(DateTime? startFilterDate)
        {
            _profomaInvoiceRepository = new ProfomaInvoiceRepository();
            SetStartDateTime(startFilterDate);
        }

        /// <summary>
        /// Looks up the loaded entry by Id and passes it to the base OnEditItem. If no entry
        /// matches, model is null and that null is passed on.
        /// </summary>
        public void DeleteItem(string approvalId)
        {
            var model = this.Items.FirstOrDefault(x => x.Id == approvalId);
            OnEditItem(null, model, 1);
        }

        // Override to not implement refresh on load.
        public override bool IsRefreshOnLoad() => false;

        public override Task<PaginatedListResponse<ProformaInvoiceApprovalModel>> GetItems()
        {
            return _profomaInvoiceRepository.GetOrderApprovals(GetQueryParams());
        }

        private string GetQueryParams()
        {
            return new QueryModel
            {
                PageSize = RestClient.PAGE_SIZE,
                PageNumber = page,
                StartDate = _startDate,
                EndDate = _endDate
            }.GetQueryString();
        }

        /// <summary>
        /// Returns silently while busy. ProcessRequest starts running when it is called here, so
        /// SubmitRunner receives a task that is already under way.
        /// </summary>
        public async void OnRejectApplicationCommand(string approvalId, string remarks)
        {
            if (IsBusy) return;
            await SubmitRunner(ProcessRequest(DetailActionEnum.REJECT, approvalId, remarks));
        }

        public async void OnApproveApplicationCommand(string approvalId, string remarks)
        {
            if (IsBusy) return;
            await SubmitRunner(ProcessRequest(DetailActionEnum.APPROVE, approvalId, remarks));
        }

        /// <summary>
        /// DeleteItem runs only after the repository call returns, so a thrown error leaves the
        /// entry in the list and reaches SubmitRunner. Any other action makes no call and yields
        /// the default text.
        /// </summary>
        protected async Task<string> ProcessRequest(DetailActionEnum action, string approvalId, string remarks)
        {
            var message = "";
            switch (action)
            {
                case DetailActionEnum.REJECT:
                    var rejectResponse = await _profomaInvoiceRepository.RejectApplication(approvalId, remarks);
                    DeleteItem(approvalId);
                    message = rejectResponse.Message;
                    break;
                case DetailActionEnum.APPROVE:
                    var approveResponse = await _profomaInvoiceRepository.ApproveApplication(approvalId, remarks);
                    DeleteItem(approvalId);
                    message = approveResponse.Message;
                    break;
            }

            // An empty server message is replaced by the fixed success text. A null message is not
            // equal to "" and is returned as null.
            return (message == "") ? "Application processed successfully." : message;
        }
    }
}
