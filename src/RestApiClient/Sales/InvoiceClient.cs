/*
 * Wraps the invoice endpoints of a REST API as typed async calls. Each call sends one request
 * through a GET, POST, PUT or DELETE helper inherited from RestClient. Paths come from the
 * constant templates, filled by string.Format or extended with a caller-supplied query string.
 * Request bodies are either a SalesOrderApplicationModel or a one-entry remarks dictionary. After
 * each await, every method runs the same check: a null reply, or one whose Success flag is false,
 * becomes a thrown TypeLoadException, so callers only ever receive successful BaseResponse
 * wrappers. The class holds no state beyond these constants.
 */
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DaltaLio.RestApiClient.Sales
{
    public class InvoiceClient : RestClient
    {
        const string BaseInvoiceURL = "/invoices";
        const string InvoiceMonthlySubmissionURL = "/invoices/monthly";
        /// <summary>
        /// This template already contains '?', so GetInvoices joins further parameters with '&amp;'
        /// rather than '?'.
        /// </summary>
        const string InvoiceSubmissionURL = "/invoices?month={0}&year={1}";
        /// <summary>
        /// The details, delete, submit, edit and duplicate templates all expand to the same
        /// '/invoices/{id}' path, so only the HTTP verb chosen by each method tells those requests
        /// apart.
        /// </summary>
        const string InvoiceDetailsById = "/invoices/{0}";
        const string InvoiceApprovalURL = "/ess/approval/invoices/self";
        const string DeleteInvoiceOrderURL = "/invoices/{0}";
        const string ApplyInvoiceURL = "/invoices";
        const string SubmitDraftInvoiceURL = "/invoices/{0}";
        const string EditInvoiceURL = "/invoices/{0}";
        const string DuplicateInvoiceURL = "/invoices/{0}";
        /// <summary>
        /// The approval and reject routes take an approval id and have the same shape as the
        /// proforma client's, with nothing invoice-specific in the path.
        /// </summary>
        const string InvoiceApprovalApplicationURL = "/ess/approval/{0}/approve";
        const string InvoiceRejectApplicationURL = "/ess/approval/{0}/reject";
        public async Task<BaseResponse<List<SalesOrderMonthModel>>> GetInvoiceMonthSubmissions(string queryParams)
        {
            // queryParams is appended verbatim after '?', so it must not start with '?' and must
            // already be URL-encoded. For example, "page=1&size=10" gives
            // "/invoices/monthly?page=1&size=10", and an empty string leaves a trailing '?'.
            var response = await GetGenericAsync<BaseResponse<List<SalesOrderMonthModel>>>($"{InvoiceMonthlySubmissionURL}?{queryParams}");
            if (response == null || !response.Success)
            {
                // A null reply gets the fixed fallback text, while a reply with Success false
                // passes the server's Message through as the exception message.
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<PaginatedListResponse<InvoiceModel>>> GetInvoices(int month, int year, string queryParams)
        {
            // For month 3 and queryParams "page=2", the path becomes "/invoices?month=3&year=",
            // then the year, then "&page=2". An empty queryParams leaves a dangling '&'.
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<InvoiceModel>>>($"{string.Format(InvoiceSubmissionURL, month, year)}&{queryParams}");
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<PaginatedListResponse<InvoiceApprovalModel>>> GetInvoiceApprovals(string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<InvoiceApprovalModel>>>($"{InvoiceApprovalURL}?{queryParams}");
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<InvoiceModel>> GetInvoiceById(string id)
        {
            // The id is inserted without encoding, and a null id formats as an empty string,
            // giving "/invoices/".
            var response = await GetGenericAsync<BaseResponse<InvoiceModel>>(string.Format(InvoiceDetailsById, id));
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<InvoiceApprovalModel>> ApproveApplication(string approvalId, string remarks)
        {
            // The body holds a single "remarks" entry, and a null remarks value is passed through
            // unchanged.
            var body = new Dictionary<string, string>
            { { "remarks", remarks } };
            var response = await PutGenericAsync<BaseResponse<InvoiceApprovalModel>>(string.Format(InvoiceApprovalApplicationURL, approvalId), body);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<InvoiceApprovalModel>> RejectApplication(string approvalId, string remarks)
        {
            var body = new Dictionary<string, string>
            { { "remarks", remarks } };
            // This matches ApproveApplication except that it targets the reject route.
            var response = await PutGenericAsync<BaseResponse<InvoiceApprovalModel>>(string.Format(InvoiceRejectApplicationURL, approvalId), body);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<string>> DeleteApplication(string applicationId)
        {
            // This builds the same DELETE to '/invoices/{id}' as DeleteInvoice, because both use
            // DeleteInvoiceOrderURL.
            var response = await DeleteGenericAsync<BaseResponse<string>>(string.Format(DeleteInvoiceOrderURL, applicationId));
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }


        public async Task<BaseResponse<InvoiceModel>> ApplyInvoice(SalesOrderApplicationModel requestDto)
        {
            // Creates a new invoice by POSTing the whole application model to the collection path
            // rather than to an item path.
            var response = await PostGenericAsync<BaseResponse<InvoiceModel>>(ApplyInvoiceURL, requestDto);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<InvoiceModel>> SubmitDraftInvoice(string applicationId, SalesOrderApplicationModel requestDto)
        {
            // This sends the same verb, path and body type as EditDraftInvoice, so anything that
            // separates submitting a draft from editing it has to travel inside requestDto.
            var response = await PutGenericAsync<BaseResponse<InvoiceModel>>(string.Format(SubmitDraftInvoiceURL, applicationId), requestDto);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<InvoiceModel>> EditDraftInvoice(string applicationId, SalesOrderApplicationModel requestDto)
        {
            var response = await PutGenericAsync<BaseResponse<InvoiceModel>>(string.Format(EditInvoiceURL, applicationId), requestDto);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<InvoiceModel>> DuplicateInvoice(string applicationId, SalesOrderApplicationModel requestDto)
        {
            // Unlike ApplyInvoice, this POSTs to an existing invoice's item path, with the
            // application model as the body.
            var response = await PostGenericAsync<BaseResponse<InvoiceModel>>(string.Format(DuplicateInvoiceURL, applicationId), requestDto);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<string>> DeleteInvoice(string applicationId)
        {
            // This is the same DELETE request that DeleteApplication builds.
            var response = await DeleteGenericAsync<BaseResponse<string>>(string.Format(DeleteInvoiceOrderURL, applicationId));
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

    }
}
