/*
 * Wraps the proforma invoice endpoints as typed async calls over the GET, POST, PUT and DELETE
 * helpers inherited from RestClient, along with business-partner lookups and approval actions.
 * Each method builds one path from a constant template, either by string.Format with an id or code
 * or by appending a caller's query string, then awaits a single request. If the reply is null or
 * has Success false, the method throws TypeLoadException; otherwise it returns the whole
 * BaseResponse. Request bodies are a SalesOrderApplicationModel taken from the sales-order models,
 * a one-entry remarks dictionary, or null. The class holds no state beyond the constants.
 */
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.Create;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DaltaLio.RestApiClient.Sales
{
    public class ProfomaInvoiceClient : RestClient
    {
        const string BaseProformaURl = "/proformainvoices";
        const string ProformaMonthlySubmissionsURL = "/proformainvoices/monthly";
        /// <summary>
        /// This template already contains '?', which is why the month/year overload joins
        /// queryParams with '&amp;'.
        /// </summary>
        const string ProformaSubmissionsURL = "/proformainvoices?month={0}&year={1}";
        /// <summary>
        /// The details, submit, edit, duplicate and delete templates all expand to
        /// '/proformainvoices/{id}', so the verb used by each method is what separates them.
        /// </summary>
        const string ProformaDetailsByIdURL = "/proformainvoices/{0}";
        const string ProformaApprovalsURL = "/ess/approval/proformainvoices/self";
        const string CheckDocStatusURL = "/proformainvoices/{0}/status";
        /// <summary>
        /// The partner lookups sit under the proforma path and take the partner code in place of
        /// {0}.
        /// </summary>
        const string GetBPAddressesURL = "/proformainvoices/partners/{0}/addresses";
        const string GetBPContactsURL = "/proformainvoices/partners/{0}/contacts";
        const string GetBPEmployeesURL = "/proformainvoices/partners/salesEmp";
        const string GetTaxCodeURL = "/proformainvoices/partners/taxcode";
        /// <summary>
        /// These approval routes match the invoice client's exactly, and the id they take is an
        /// approval id, even though the methods here name the parameter salesOrderId.
        /// </summary>
        const string ProformaApprovalApplicationURL = "/ess/approval/{0}/approve";
        const string ProformaRejectApplicationURL = "/ess/approval/{0}/reject";
        const string ApplyProformaURL = "/proformainvoices";
        const string SubmitDraftProformaURL = "/proformainvoices/{0}";
        const string EditProformaURL = "/proformainvoices/{0}";
        const string DuplicateProformaURL = "/proformainvoices/{0}";
        const string DeleteProformaApplicationURL = "/proformainvoices/{0}";

        public async Task<BaseResponse<List<SalesOrderMonthModel>>> GetProformaInvoiceMonthSubmissions(string queryParams)
        {
            // queryParams is appended after '?' without encoding, so "page=1" gives
            // "/proformainvoices/monthly?page=1".
            var response = await GetGenericAsync<BaseResponse<List<SalesOrderMonthModel>>>($"{ProformaMonthlySubmissionsURL}?{queryParams}");
            if (response == null || !response.Success)
            {
                // A null reply gets the fixed fallback text, while Success false makes the
                // server's Message the exception message.
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<PaginatedListResponse<ProformaInvoiceModel>>> GetProformaInvoiceSubmissions(int month, int year, string queryParams)
        {
            // For month 7 and queryParams "page=1", the path is "/proformainvoices?month=7&year=",
            // then the year, then "&page=1". An empty queryParams leaves a trailing '&'.
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<ProformaInvoiceModel>>>($"{string.Format(ProformaSubmissionsURL, month, year)}&{queryParams}");
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        /// <summary>
        /// This overload has no month or year and queries the collection path directly, so any
        /// filtering must be carried in queryParams.
        /// </summary>
        public async Task<BaseResponse<PaginatedListResponse<ProformaInvoiceModel>>> GetProformaInvoiceSubmissions(string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<ProformaInvoiceModel>>>($"{BaseProformaURl}?{queryParams}");
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<ProformaInvoiceModel>> GetProformaDetailsById(string salesOrderId)
        {
            // The id is inserted unencoded, and a null id formats as empty, giving
            // "/proformainvoices/".
            var response = await GetGenericAsync<BaseResponse<ProformaInvoiceModel>>(string.Format(ProformaDetailsByIdURL, salesOrderId));
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<PaginatedListResponse<ProformaInvoiceApprovalModel>>> GetProformaApprovals(string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<ProformaInvoiceApprovalModel>>>($"{ProformaApprovalsURL}?{queryParams}");
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<SalesOrderModel>> CheckProformaDocStatus(string salesOrderId)
        {
            // This sends a PUT with a null body to the status route, and the reply is deserialized
            // as a SalesOrderModel rather than a ProformaInvoiceModel.
            var response = await PutGenericAsync<BaseResponse<SalesOrderModel>>(string.Format(CheckDocStatusURL, salesOrderId), null);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<List<SalesOrderBPAddressModel>>> GetBPAddressess(string bpCode)
        {
            // bpCode goes into the path as given, so callers must pass a code that can stand in a
            // URL path segment.
            var response = await GetGenericAsync<BaseResponse<List<SalesOrderBPAddressModel>>>(string.Format(GetBPAddressesURL, bpCode));
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<List<SalesOrderBPContactModel>>> GetBPContacts(string bpCode)
        {
            var response = await GetGenericAsync<BaseResponse<List<SalesOrderBPContactModel>>>(string.Format(GetBPContactsURL, bpCode));
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<List<SalesOrderBPEmployeeModel>>> GetBPEmployees()
        {
            // This takes no arguments, so the employee list is not narrowed by partner.
            var response = await GetGenericAsync<BaseResponse<List<SalesOrderBPEmployeeModel>>>(GetBPEmployeesURL);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<List<SalesOrderTaxCodeModel>>> GetTaxCode()
        {
            // Fetches the tax-code list from a fixed path with no parameters.
            var response = await GetGenericAsync<BaseResponse<List<SalesOrderTaxCodeModel>>>(GetTaxCodeURL);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<ProformaInvoiceApprovalModel>> ApproveApplication(string salesOrderId, string remarks)
        {
            // The body is a single "remarks" entry, and a null remarks value is passed through.
            var body = new Dictionary<string, string>
            { { "remarks", remarks } };
            var response = await PutGenericAsync<BaseResponse<ProformaInvoiceApprovalModel>>(string.Format(ProformaApprovalApplicationURL, salesOrderId), body);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<ProformaInvoiceApprovalModel>> RejectApplication(string salesOrderId, string remarks)
        {
            var body = new Dictionary<string, string>
            { { "remarks", remarks } };
            // This matches ApproveApplication except that it targets the reject route.
            var response = await PutGenericAsync<BaseResponse<ProformaInvoiceApprovalModel>>(string.Format(ProformaRejectApplicationURL, salesOrderId), body);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }


        public async Task<BaseResponse<ProformaInvoiceModel>> ApplyProformaInvoice(SalesOrderApplicationModel requestDto)
        {
            // Creates a proforma invoice by POSTing the application model to the collection path.
            var response = await PostGenericAsync<BaseResponse<ProformaInvoiceModel>>(ApplyProformaURL, requestDto);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<ProformaInvoiceModel>> SubmitDraftProformaInvoice(string salesOrderApplicationId, SalesOrderApplicationModel requestDto)
        {
            // This uses the same verb, path and body type as EditProformaInvoice, so anything that
            // separates submitting from editing must travel in requestDto.
            var response = await PutGenericAsync<BaseResponse<ProformaInvoiceModel>>(string.Format(SubmitDraftProformaURL, salesOrderApplicationId), requestDto);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<ProformaInvoiceModel>> EditProformaInvoice(string salesOrderApplicationId, SalesOrderApplicationModel requestDto)
        {
            var response = await PutGenericAsync<BaseResponse<ProformaInvoiceModel>>(string.Format(EditProformaURL, salesOrderApplicationId), requestDto);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<SalesOrderModel>> DuplicateProformaInvoice(string salesOrderApplicationId, SalesOrderApplicationModel requestDto)
        {
            // This POSTs to an existing proforma's item path, and unlike the other writes here,
            // the reply is typed as SalesOrderModel.
            var response = await PostGenericAsync<BaseResponse<SalesOrderModel>>(string.Format(DuplicateProformaURL, salesOrderApplicationId), requestDto);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<string>> DeleteProformaInvoice(string salesOrderApplicationId)
        {
            // This sends a DELETE to the item path, and the response payload is typed as a plain
            // string.
            var response = await DeleteGenericAsync<BaseResponse<string>>(string.Format(DeleteProformaApplicationURL, salesOrderApplicationId));
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

    }
}
