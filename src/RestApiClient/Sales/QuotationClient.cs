/*
 * Wraps the server's quotation endpoints: monthly summaries, per-month paged lists, single
 * details, approval lists and approve or reject actions, plus creating, editing, submitting,
 * duplicating and deleting a quotation. Create and update calls send a SalesOrderApplicationModel
 * as the body and receive a QuotationModel back. Every method calls one of the inherited
 * RestClient generic helpers with a path built from the constants, returns the response only when
 * it is non-null and Success is true, and otherwise throws System.TypeLoadException with the
 * server's Message or a fixed retry text. Several constants share the "/quotations/{0}" template,
 * so the HTTP verb each method uses is what tells the server apart from the action.
 */
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DaltaLio.RestApiClient.Sales
{
    public class QuotationClient : RestClient
    {
        private const string BaseQuotationURL = "/quotations";
        private const string QuotationMonthlySubmissionsURL = "/quotations/monthly";
        /// <summary>
        /// Already contains "?", so extra query parameters must be joined with "&amp;", as
        /// GetQuotationSubmissions does.
        /// </summary>
        private const string QuotationSubmissionsURL = "/quotations?month={0}&year={1}";
        private const string QuotationDetailsURL = "/quotations/{0}";
        private const string QuotationApprovalsURL = "/ess/approval/quotations/self";
        private const string QuotationApprovalApplicationURL = "/ess/approval/{0}/approve";
        private const string QuotationRejectApplicationURL = "/ess/approval/{0}/reject";

        /// <summary>
        /// Equals BaseQuotationURL; new quotations are POSTed to the collection path.
        /// </summary>
        private const string ApplySalesOrderURL = "/quotations";
        /// <summary>
        /// SubmitDraftSalesOrderURL, EditQuotationURL, DuplicateQuotationURL and
        /// DeleteSalesOrderApplicationURL all expand to "/quotations/{id}" and differ only in the
        /// verb used: PUT, PUT, POST and DELETE.
        /// </summary>
        private const string SubmitDraftSalesOrderURL = "/quotations/{0}";
        private const string EditQuotationURL = "/quotations/{0}";
        private const string DuplicateQuotationURL = "/quotations/{0}";
        private const string DeleteSalesOrderApplicationURL = "/quotations/{0}";

        /// <summary>
        /// Returns a plain list of SalesOrderMonthModel rather than a paged result; queryParams is
        /// appended after "?" unencoded.
        /// </summary>
        public async Task<BaseResponse<List<SalesOrderMonthModel>>> GetQuotationMonthlySubmissions(string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<List<SalesOrderMonthModel>>>(QuotationMonthlySubmissionsURL + "?" + queryParams);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        /// <summary>
        /// For month 3 and queryParams "page=2", the path is "/quotations?month=3&amp;year="
        /// followed by the year, then "&amp;page=2"; an empty queryParams leaves a trailing
        /// "&amp;".
        /// </summary>
        public async Task<BaseResponse<PaginatedListResponse<QuotationModel>>> GetQuotationSubmissions(int month, int year, string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<QuotationModel>>>(
                string.Format(QuotationSubmissionsURL, month, year) + "&" + queryParams);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        /// <summary>
        /// The salesOrderId argument is used as the quotation id in "/quotations/{0}".
        /// </summary>
        public async Task<BaseResponse<QuotationModel>> GetQuotationDetails(string salesOrderId)
        {
            var response = await GetGenericAsync<BaseResponse<QuotationModel>>(string.Format(QuotationDetailsURL, salesOrderId));
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        /// <summary>
        /// Lists approval entries for the current user; the result is paged and shaped like
        /// QuotationApprovalModel.
        /// </summary>
        public async Task<BaseResponse<PaginatedListResponse<QuotationApprovalModel>>> GetQuotationApprovals(string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<QuotationApprovalModel>>>(QuotationApprovalsURL + "?" + queryParams);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        /// <summary>
        /// approvalId is the approval entry's id; the body is a single "remarks" entry, which may
        /// carry a null value.
        /// </summary>
        public async Task<BaseResponse<QuotationApprovalModel>> ApproveApplication(string approvalId, string remarks)
        {
            Dictionary<string, string> requestDto = new Dictionary<string, string>()
            {
                {"remarks",remarks},
            };

            var response = await PutGenericAsync<BaseResponse<QuotationApprovalModel>>(string.Format(QuotationApprovalApplicationURL, approvalId), requestDto);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        /// <summary>
        /// Identical to ApproveApplication apart from the final "reject" path segment.
        /// </summary>
        public async Task<BaseResponse<QuotationApprovalModel>> RejectApplication(string approvalId, string remarks)
        {
            Dictionary<string, string> requestDto = new Dictionary<string, string>()
            {
                {"remarks",remarks},
            };

            var response = await PutGenericAsync<BaseResponse<QuotationApprovalModel>>(string.Format(QuotationRejectApplicationURL, approvalId), requestDto);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        /// <summary>
        /// POSTs to the collection path to create a quotation from a SalesOrderApplicationModel.
        /// </summary>
        public async Task<BaseResponse<QuotationModel>> ApplyQuotation(SalesOrderApplicationModel requestDto)
        {
            var response = await PostGenericAsync<BaseResponse<QuotationModel>>(ApplySalesOrderURL, requestDto);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        /// <summary>
        /// Submitting and editing send identical PUT requests to "/quotations/{applicationId}", so
        /// the server can tell them apart only by what requestDto contains.
        /// </summary>
        public async Task<BaseResponse<QuotationModel>> SubmitDraftQuotation(string applicationId, SalesOrderApplicationModel requestDto)
        {
            var response = await PutGenericAsync<BaseResponse<QuotationModel>>(string.Format(SubmitDraftSalesOrderURL, applicationId), requestDto);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<QuotationModel>> EditDraftQuotation(string applicationId, SalesOrderApplicationModel requestDto)
        {
            var response = await PutGenericAsync<BaseResponse<QuotationModel>>(string.Format(EditQuotationURL, applicationId), requestDto);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        /// <summary>
        /// POSTs the supplied body to the existing quotation's own path, unlike ApplyQuotation,
        /// which posts to the collection path; the new copy comes back as a QuotationModel.
        /// </summary>
        public async Task<BaseResponse<QuotationModel>> DuplicateQuotation(string applicationId, SalesOrderApplicationModel requestDto)
        {
            var response = await PostGenericAsync<BaseResponse<QuotationModel>>(string.Format(DuplicateQuotationURL, applicationId), requestDto);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        /// <summary>
        /// DELETEs "/quotations/{applicationId}" and returns a string payload; failure throws like
        /// every other call here.
        /// </summary>
        public async Task<BaseResponse<string>> DeleteQuotation(string applicationId)
        {
            var response = await DeleteGenericAsync<BaseResponse<string>>(string.Format(DeleteSalesOrderApplicationURL, applicationId));
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }
    }
}
