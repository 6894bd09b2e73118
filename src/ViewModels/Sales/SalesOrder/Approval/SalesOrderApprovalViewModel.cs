/*
 * Lists sales orders waiting for approval within a date range and lets the user approve or reject
 * each one. Both actions call the repository and then remove the processed row from the local list
 * through DeleteItem. They return the server message, or a default text, for SubmitRunner to show.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Repository.Sales;
using DaltaLio.RestApiClient;

namespace DaltaLio.ViewModels.Sales.SalesOrder.Approval
{
    public class SalesOrderApprovalViewModel : SalesListViewModel<SalesOrderApprovalModel>
    {
        private readonly SalesOrderRepository _salesOrderRepository;

        /// <summary>
        /// startFilterDate, when given, starts the date range; the list loads at once.
        /// </summary>
        public SalesOrderApprovalViewModel(DateTime? startFilterDate)
        {
            _salesOrderRepository = new SalesOrderRepository();
            SetStartDateTime(startFilterDate);
        }

        /// <summary>
        /// Looks the row up by id. When no row matches, null is passed on to OnEditItem.
        /// </summary>
        public void DeleteItem(string approvalId)
        {
            var deletedItem = Items.FirstOrDefault(x => x.Id == approvalId);
            OnEditItem(null, deletedItem, 1);
        }

        public override bool IsRefreshOnLoad() => false;

        public override Task<PaginatedListResponse<SalesOrderApprovalModel>> GetItems()
            => _salesOrderRepository.GetSalesApprovals(GetQueryParams());

        /// <summary>
        /// Builds the page request from the shared page size, the current page, and the start and
        /// end dates held by the base class.
        /// </summary>
        private string GetQueryParams()
        {
            QueryModel query = new ()
            {
                PageSize = RestClient.PAGE_SIZE,
                PageNumber = page,
                StartDate = _startDate,
                EndDate = _endDate
            };

            return query.GetQueryString(true);
        }

        public async void OnRejectApplicationCommand(string approvalId, string remarks)
        {
            if (IsBusy) return;
            // The IsBusy check drops a second tap while a request is running.
            await SubmitRunner(ProcessRequest(DetailActionEnum.REJECT, approvalId, remarks), true);
        }      
        
        public async void OnApproveApplicationCommand(string approvalId, string remarks)
        {
            if (IsBusy) return;
            await SubmitRunner(ProcessRequest(DetailActionEnum.APPROVE, approvalId, remarks), true);
        }        
        
        protected async Task<string> ProcessRequest(DetailActionEnum action, string approvalId, string remarks)
        {
            string message = "";
            switch (action)
            {
                case DetailActionEnum.REJECT:
                    BaseResponse<SalesOrderModel> deleteData = await _salesOrderRepository.RejectApplication(approvalId, remarks);
                    // The row is removed only after the server call returns, so an exception from
                    // the call leaves it in the list.
                    DeleteItem(approvalId);
                    message = deleteData.Message; break;
                case DetailActionEnum.APPROVE:
                    BaseResponse<SalesOrderModel> data = await _salesOrderRepository.ApproveApplication(approvalId, remarks);
                    DeleteItem(approvalId);
                    message = data.Message; break;
            }

            // An empty server message, or an action other than approve or reject, yields the
            // default success text.
            return message == "" ? "Application processed successfully." : message;
        }
    }
}
