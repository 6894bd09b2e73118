/*
 * Wraps the server's credit note endpoints as async calls. Each call builds a relative path, sends
 * it through the GET, PUT, POST or DELETE helper inherited from RestClient, and returns the typed
 * BaseResponse. Every method applies the same check afterwards: a null response, or a Success flag
 * that is not true, becomes a TypeLoadException. The class holds no state beyond constant path
 * templates, so the calls may be made in any order.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.CreditNote;
using DaltaLio.Models.Sales.CreditNote.Create;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DaltaLio.RestApiClient.Sales
{
    public class CreditNoteClient : RestClient
    {
        private const string BaseCreditNoteOrderURL = "/creditnotes";
        private const string CreditNoteMonthlySubmissionURL = "/creditnotes/monthly";
        /// <summary>
        /// Only month and year are fixed in this template; the caller's extra query text is
        /// appended after it with "&amp;".
        /// </summary>
        private const string CreditNoteSubmissionURL = "/creditnotes?month={0}&year={1}";
        private const string CreditNoteDetailsID = "/creditnotes/{0}";
        private const string CreditNoteApprovalURL = "/ess/approval/creditnotes/self";
        private const string DeleteCreditNoteURL = "/creditnotes/{0}";

        private const string CreditNoteApprovalApplicationURL = "/ess/approval/{0}/approve";

        private const string CreditNoteRejectApplicationURL = "/ess/approval/{0}/reject";

        /// <summary>
        /// Lists per-month submission summaries. queryParams is appended verbatim after "?", so it
        /// must already be encoded, and an empty string leaves the URL ending in "?".
        /// </summary>
        public async Task<BaseResponse<List<SalesOrderMonthModel>>> GetOrderMonthSubmissions(string queryParams)
        {
            var url = $"{CreditNoteMonthlySubmissionURL}?{queryParams}";
            var response = await GetGenericAsync<BaseResponse<List<SalesOrderMonthModel>>>(url);
            // Comparing with "!= true" treats any Success value other than true as failure, so a
            // caller only ever receives successful responses.
            if (response == null || response.Success != true)
            {
                // When a response object exists, its Message becomes the exception text; the fixed
                // retry text is used only when nothing came back.
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Returns one page of credit notes for a month. For example, month 3 with queryParams
        /// "page=1" gives "/creditnotes?month=3&amp;year=Y&amp;page=1", where Y is the year
        /// argument.
        /// </summary>
        public async Task<BaseResponse<PaginatedListResponse<CreditNoteModel>>> GetOrderSubmissions(int month, int year, string queryParams)
        {
            var url = String.Format(CreditNoteSubmissionURL, month, year);
            // The "&" is added whether or not queryParams is empty, so an empty string leaves the
            // URL ending in "&".
            url += "&" + queryParams;
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<CreditNoteModel>>>(url);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Reads the current user's credit note approval entries; the query text goes after "?"
        /// unmodified.
        /// </summary>
        public async Task<BaseResponse<PaginatedListResponse<CreditNoteApprovalModel>>> GetCreditNoteApprovals(string queryParams)
        {
            var url = $"{CreditNoteApprovalURL}?{queryParams}";
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<CreditNoteApprovalModel>>>(url);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// applicationId is placed into the path as-is, so "42" gives "/creditnotes/42".
        /// </summary>
        public async Task<BaseResponse<CreditNoteModel>> GetCreditNoteById(string applicationId)
        {
            var url = String.Format(CreditNoteDetailsID, applicationId);
            var response = await GetGenericAsync<BaseResponse<CreditNoteModel>>(url);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Sends the whole model back with PUT to the path built from its own Id, so the model must
        /// carry an Id. A null requestDto throws NullReferenceException before any request is made.
        /// </summary>
        public async Task<BaseResponse<CreditNoteModel>> SubmitDraftRequest(CreditNoteModel requestDto)
        {
            var url = String.Format(CreditNoteDetailsID, requestDto.Id);
            var response = await PutGenericAsync<BaseResponse<CreditNoteModel>>(url, requestDto);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<CreditNoteApprovalModel>> ApproveApplication(string approvalId, string remarks)
        {
            // The request body holds only the remarks text, under the single key "remarks"; a null
            // remarks value still produces that key.
            var requestDto = new Dictionary<string, string>
            {
                { "remarks", remarks }
            };
            // The approve path has no credit note segment, so the approval id alone selects the
            // record; DeliveryOrderClient builds the identical path.
            var url = String.Format(CreditNoteApprovalApplicationURL, approvalId);
            var response = await PutGenericAsync<BaseResponse<CreditNoteApprovalModel>>(url, requestDto);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Mirrors ApproveApplication but uses the reject path, with the same remarks-only body.
        /// </summary>
        public async Task<BaseResponse<CreditNoteApprovalModel>> RejectApplication(string approvalId, string remarks)
        {
            var requestDto = new Dictionary<string, string>
            {
                { "remarks", remarks }
            };
            var url = String.Format(CreditNoteRejectApplicationURL, approvalId);
            var response = await PutGenericAsync<BaseResponse<CreditNoteApprovalModel>>(url, requestDto);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Issues DELETE on "/creditnotes/{id}", which is the same path DeleteCreditNote builds by
        /// interpolation.
        /// </summary>
        public async Task<BaseResponse<string>> DeleteApplication(string applicationId)
        {
            var url = String.Format(CreditNoteDetailsID, applicationId);
            var response = await DeleteGenericAsync<BaseResponse<string>>(url);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Creates a credit note by POSTing a SalesOrderApplicationModel to the collection path;
        /// the response carries the resulting CreditNoteModel.
        /// </summary>
        public async Task<BaseResponse<CreditNoteModel>> ApplyCreditNote(SalesOrderApplicationModel requestDto)
        {
            var url = $"{BaseCreditNoteOrderURL}";
            var response = await PostGenericAsync<BaseResponse<CreditNoteModel>>(url, requestDto);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Updates a draft with PUT to "/creditnotes/{applicationId}". EditDraftCreditNote sends
        /// the same verb to the same path, so the two requests are identical.
        /// </summary>
        public async Task<BaseResponse<CreditNoteModel>> SubmitDraftCreditNote(string applicationId, SalesOrderApplicationModel requestDto)
        {
            var url = $"{BaseCreditNoteOrderURL}/{applicationId}";
            var response = await PutGenericAsync<BaseResponse<CreditNoteModel>>(url, requestDto);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<CreditNoteModel>> EditDraftCreditNote(string applicationId, SalesOrderApplicationModel requestDto)
        {
            var url = $"/creditnotes/{applicationId}";
            var response = await PutGenericAsync<BaseResponse<CreditNoteModel>>(url, requestDto);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Uses POST rather than PUT on the item path, which is the only difference from the edit
        /// and submit calls against the same URL.
        /// </summary>
        public async Task<BaseResponse<CreditNoteModel>> DuplicateCreditNote(string applicationId, SalesOrderApplicationModel requestDto)
        {
            var url = $"/creditnotes/{applicationId}";
            var response = await PostGenericAsync<BaseResponse<CreditNoteModel>>(url, requestDto);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Builds the same DELETE request as DeleteApplication, with the path written inline
        /// instead of taken from CreditNoteDetailsID.
        /// </summary>
        public async Task<BaseResponse<string>> DeleteCreditNote(string applicationId)
        {
            var url = $"/creditnotes/{applicationId}";
            var response = await DeleteGenericAsync<BaseResponse<string>>(url);
            if (response == null || response.Success != true)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

    }
}
