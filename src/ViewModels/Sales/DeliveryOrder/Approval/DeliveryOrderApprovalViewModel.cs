/*
 * Backs the delivery order approval list. GetItems fetches paginated approvals from the delivery
 * order repository using the query model's query string. Approve and reject run ProcessRequest
 * through SubmitRunner, which sends the decision with remarks to the repository and then passes
 * the handled row to DeleteItem.
 */
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.DeliveryOrder;
using DaltaLio.ViewModels.Common;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace DaltaLio.ViewModels.Sales.DeliveryOrder.Approval
{
    public class DeliveryOrderApprovalViewModel : ListViewModel<DeliveryOrderApprovalModel>
    {
        readonly Repository.Sales.DeliveryOrderRepository _deliveryOrderRepository;
        /// <summary>
        /// The start date may be null and is handed to the inherited SetStartDateTime before any
        /// load happens.
        /// </summary>
        public DeliveryOrderApprovalViewModel(DateTime? startFilterDate)
        {
            _deliveryOrderRepository = new Repository.Sales.DeliveryOrderRepository();
            SetStartDateTime(startFilterDate);
        }

        #region Functions Override
        /// <summary>
        /// Returning false tells the base list not to refresh when it loads.
        /// </summary>
        public override bool IsRefreshOnLoad()
        {
            return false;
        }

        public override Task<PaginatedListResponse<DeliveryOrderApprovalModel>> GetItems()
        {
            return _deliveryOrderRepository.GetOrderApprovals(GetQueryModel().GetQueryString(true));
        }

        #endregion

        #region Core Functions

        /// <summary>
        /// Finds the row whose Id equals the approval id and passes it to the inherited OnEditItem
        /// with a null model and action 1; if no row matches, item is null.
        /// </summary>
        public void DeleteItem(string approvalId)
        {
            var item = Items.FirstOrDefault(x => x.Id == approvalId);
            OnEditItem(null, item, 1);
        }

        public async void OnRejectApplicationCommand(string approvalId, string remarks)
        {
            // A call made while an earlier request is still running is ignored.
            if (IsBusy) return;
            await SubmitRunner(ProcessRequest(DetailActionEnum.REJECT, approvalId, remarks), true);
        }

        public async void OnApproveApplicationCommand(string approvalId, string remarks)
        {
            if (IsBusy) return;
            await SubmitRunner(ProcessRequest(DetailActionEnum.APPROVE, approvalId, remarks), true);
        }

        /// <summary>
        /// Both branches wait for the server reply before calling DeleteItem, so a failing
        /// repository call throws before the row is touched. An empty server message is replaced by
        /// a default success text, and any other action also returns that text.
        /// </summary>
        protected async Task<string> ProcessRequest(DetailActionEnum action, string approvalId, string remarks)
        {
            string message = "";
            switch (action)
            {
                case DetailActionEnum.REJECT:
                    var rResp = await _deliveryOrderRepository.RejectApplication(approvalId, remarks);
                    DeleteItem(approvalId);
                    message = rResp.Message;
                    break;
                case DetailActionEnum.APPROVE:
                    BaseResponse<DeliveryOrderApprovalModel> resp = await _deliveryOrderRepository.ApproveApplication(approvalId, remarks);
                    DeleteItem(approvalId);
                    message = resp.Message;
                    break;
            }
            return message == "" ? "Application processed successfully." : message;
        }
        #endregion
    }
}
