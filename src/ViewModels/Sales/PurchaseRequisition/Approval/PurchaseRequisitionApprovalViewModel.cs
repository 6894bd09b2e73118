/*
 * Lists purchase requisition approvals, starting from an optional filter date, and approves or
 * rejects entries straight from the list. Both commands return at once while IsBusy is set;
 * otherwise they pass ProcessRequest to SubmitRunner. ProcessRequest calls the repository, drops
 * the handled approval from Items through a delete edit, and returns the message to show.
 * IsRefreshOnLoad returns false.
 */
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.PurchaseRequisition;
using DaltaLio.Repository.Sales;
using DaltaLio.ViewModels.Common;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DaltaLio.ViewModels.Sales.PurchaseRequisition.Approval
{
    public class PurchaseRequisitionApprovalViewModel : ListViewModel<PurchaseRequisitionApprovalModel>
    {
        private readonly PurchaseRequisitionRepository _purchaseRequisitionRepository;

        public PurchaseRequisitionApprovalViewModel(DateTime? startFilterDate)
        {
            _purchaseRequisitionRepository = new PurchaseRequisitionRepository();
            SetStartDateTime(startFilterDate);
        }

        /// <summary>
        /// Finds the item by approval Id and hands it to the base OnEditItem with DELETE. When
        /// nothing matches, the record passed is null.
        /// </summary>
        public void DeleteItem(string approvalId)
        {
            PurchaseRequisitionApprovalModel item = Items.FirstOrDefault(p => p.Id == approvalId);
            OnEditItem(null, item, (int)DetailActionEnum.DELETE);
        }

        public override bool IsRefreshOnLoad()
        {
            return false;
        }

        public override Task<PaginatedListResponse<PurchaseRequisitionApprovalModel>> GetItems()
        {
            return _purchaseRequisitionRepository.GetPurchaseApprovals(GetQueryModel().GetQueryString());
        }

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
        /// Only REJECT and APPROVE reach the repository; any other action returns the default text.
        /// An empty server message also yields the default text.
        /// </summary>
        protected async Task<string> ProcessRequest(DetailActionEnum action, string approvalId, string remarks)
        {
            string message = "";

            switch (action)
            {
                case DetailActionEnum.REJECT:
                    {
                        BaseResponse<PurchaseRequisitionApprovalModel> result = await _purchaseRequisitionRepository.RejectApplication(approvalId, remarks);
                        // The row is removed only after the repository call returns, so a call
                        // that throws leaves the item listed.
                        DeleteItem(approvalId);
                        message = result.Message;
                    }
                    break;
                case DetailActionEnum.APPROVE:
                    {
                        BaseResponse<PurchaseRequisitionApprovalModel> result = await _purchaseRequisitionRepository.ApproveApplication(approvalId, remarks);
                        DeleteItem(approvalId);
                        message = result.Message;
                    }
                    break;
                default:
                    break;
            }

            return message == "" ? "Application processed successfully." : message;
        }
    }
}
