/*
 * Wraps the server's delivery order endpoints, following the same request-then-check pattern as
 * CreditNoteClient. Each method builds a path from a constant template or from interpolation,
 * calls a RestClient helper, and throws TypeLoadException when the response is null or not
 * successful. Most write calls take a SalesOrderApplicationModel body, while approval decisions
 * send only a remarks map. No instance state is kept, so the calls are independent of one another.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.CreditNote;
using DaltaLio.Models.Sales.CreditNote.Create;
using DaltaLio.Models.Sales.DeliveryOrder;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DaltaLio.RestApiClient.Sales
{
    public class DeliveryOrderClient : RestClient
    {
        private const string BaseDeliveryOrderURL = "/deliveries";
        private const string DeliveryMonthlySubmissionURL = "/deliveries/monthly";
        /// <summary>
        /// month and year are formatted without padding, so month 7 becomes "month=7".
        /// </summary>
        private const string DeliverySubmissionURL = "/deliveries?month={0}&year={1}";
        private const string DeliveryDetailsById = "/deliveries/{0}";
        private const string DeliveryApprovalURL = "/ess/approval/deliveries/self";
        private const string DeleteDeliveryOrderURL = "/deliveries/{0}";

        private const string DeliveryApprovalApplicationURL = "/ess/approval/{0}/approve";

        private const string DeliveryRejectApplicationURL = "/ess/approval/{0}/reject";

        /// <summary>
        /// Returns monthly delivery summaries in the same SalesOrderMonthModel shape that the sales
        /// order and credit note summaries use; the query text follows "?" verbatim.
        /// </summary>
        public async Task<BaseResponse<List<SalesOrderMonthModel>>> GetDeliveryOrderMonthSubmissions(string queryParams)
        {
            var url = $"{DeliveryMonthlySubmissionURL}?{queryParams}";
            var response = await GetGenericAsync<BaseResponse<List<SalesOrderMonthModel>>>(url);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Returns one page of deliveries for a month. Month 7 with queryParams "size=20" gives
        /// "/deliveries?month=7&amp;year=Y&amp;size=20", where Y is the year argument.
        /// </summary>
        public async Task<BaseResponse<PaginatedListResponse<DeliveryOrderModel>>> GetDeliveryOrders(int month, int year, string queryParams)
        {
            var url = string.Format(DeliverySubmissionURL, month, year);
            // The "&" separator is always added, so an empty queryParams leaves a trailing "&" on
            // the URL.
            url += "&" + queryParams;
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<DeliveryOrderModel>>>(url);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Reads the current user's delivery approval entries from the approval service path, not
        /// from "/deliveries".
        /// </summary>
        public async Task<BaseResponse<PaginatedListResponse<DeliveryOrderApprovalModel>>> GetDeliveryOrderApprovals(string queryParams)
        {
            var url = $"{DeliveryApprovalURL}?{queryParams}";
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<DeliveryOrderApprovalModel>>>(url);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// id is inserted as the last path segment without any encoding.
        /// </summary>
        public async Task<BaseResponse<DeliveryOrderModel>> GetDeliveryOrderById(string id)
        {
            var url = string.Format(DeliveryDetailsById, id);
            var response = await GetGenericAsync<BaseResponse<DeliveryOrderModel>>(url);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// The target path comes from requestDto.Id, so that Id must already be set. A null
        /// requestDto throws NullReferenceException before any request is sent.
        /// </summary>
        public async Task<BaseResponse<DeliveryOrderModel>> SubmitDraftRequest(DeliveryOrderModel requestDto)
        {
            var url = string.Format(DeliveryDetailsById, requestDto.Id);
            var response = await PutGenericAsync<BaseResponse<DeliveryOrderModel>>(url, requestDto);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<DeliveryOrderApprovalModel>> ApproveApplication(string approvalId, string remarks)
        {
            // The body carries only the "remarks" entry; nothing else about the delivery is sent
            // with the decision.
            var requestDto = new Dictionary<string, string>
            {
                { "remarks", remarks }
            };
            // This path is identical to the credit note approve path, so the approvalId alone
            // determines which record is approved.
            var url = String.Format(DeliveryApprovalApplicationURL, approvalId);
            var response = await PutGenericAsync<BaseResponse<DeliveryOrderApprovalModel>>(url, requestDto);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Same as ApproveApplication except for the reject path; the same remarks-only body is
        /// sent.
        /// </summary>
        public async Task<BaseResponse<DeliveryOrderApprovalModel>> RejectApplication(string approvalId, string remarks)
        {
            var requestDto = new Dictionary<string, string>
            {
                { "remarks", remarks }
            };
            var url = String.Format(DeliveryRejectApplicationURL, approvalId);
            var response = await PutGenericAsync<BaseResponse<DeliveryOrderApprovalModel>>(url, requestDto);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Issues DELETE on "/deliveries/{id}" and returns the server's string payload on success.
        /// </summary>
        public async Task<BaseResponse<string>> DeleteApplication(string applicationId)
        {
            var url = string.Format(DeliveryDetailsById, applicationId);
            var response = await DeleteGenericAsync<BaseResponse<string>>(url);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Creates a delivery order by POSTing a SalesOrderApplicationModel to "/deliveries"; the
        /// response carries the resulting DeliveryOrderModel.
        /// </summary>
        public async Task<BaseResponse<DeliveryOrderModel>> ApplyDeliveryOrder(SalesOrderApplicationModel requestDto)
        {
            var url = $"{BaseDeliveryOrderURL}";
            var response = await PostGenericAsync<BaseResponse<DeliveryOrderModel>>(url, requestDto);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<DeliveryOrderModel>> SubmitDraftDeliveryOrder(string applicationId, SalesOrderApplicationModel requestDto)
        {
            // Interpolation here yields the same "/deliveries/{id}" path that
            // EditDraftDeliveryOrder builds with string.Format.
            var url = $"{BaseDeliveryOrderURL}/{applicationId}";

            var response = await PutGenericAsync<BaseResponse<DeliveryOrderModel>>(url, requestDto);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Sends the same PUT request to the same path as SubmitDraftDeliveryOrder, so the two
        /// calls produce identical requests.
        /// </summary>
        public async Task<BaseResponse<DeliveryOrderModel>> EditDraftDeliveryOrder(string applicationId, SalesOrderApplicationModel requestDto)
        {
            var url = string.Format(DeliveryDetailsById, applicationId);
            var response = await PutGenericAsync<BaseResponse<DeliveryOrderModel>>(url, requestDto);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// POSTs to the item path of the source delivery. Using POST instead of PUT is the only
        /// thing that distinguishes this request from the edit call.
        /// </summary>
        public async Task<BaseResponse<DeliveryOrderModel>> DuplicateDeliveryOrder(string applicationId, SalesOrderApplicationModel requestDto)
        {
            var url = string.Format(DeliveryDetailsById, applicationId);
            var response = await PostGenericAsync<BaseResponse<DeliveryOrderModel>>(url, requestDto);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }
    }
}
