/*
 * Wraps the sales-order endpoints of the REST API. Each public method formats a path from the
 * constants below and sends it through one of the inherited RestClient helpers (GET, POST, PUT or
 * DELETE). It then returns the typed BaseResponse. Every method applies the same check afterwards:
 * a null response, or one whose Success flag is false, never reaches the caller. Instead it
 * surfaces as a System.TypeLoadException carrying the server's Message, or a fixed retry text when
 * the response is null. The class holds no state beyond these constant path templates, so calls
 * need no particular order.
 */
using DaltaLio.Models.Dtos;
using System.Threading.Tasks;
using DaltaLio.Models.Sales.SalesOrder;
using System.Collections.Generic;
using DaltaLio.Models.Sales.SalesOrder.Create;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;

namespace DaltaLio.RestApiClient.Sales
{
    /// <summary>
    /// Derives from RestClient for the generic HTTP helpers; callers must catch TypeLoadException
    /// to see why a request was refused.
    /// </summary>
    public class SalesOrderClient : RestClient
    {
        private const string BaseSalesOrderURl = "/sales";

        /// <summary>
        /// Templates containing {0} or {1} are filled by string.Format. Those with no placeholders
        /// either pass through string.Format unchanged or are used directly.
        /// </summary>
        private const string SalesOrderMonthlySubmissionsURL = "/sales/monthly";
        /// <summary>
        /// Month and year are fixed in the template, so the caller's extra queryParams are joined
        /// with &amp; rather than ?.
        /// </summary>
        private const string SalesOrderSubmissionsURL = "/sales?month={0}&year={1}";
        private const string SalesOrderDetailsURL = "/sales/{0}";
        private const string SalesOrderApprovalsURL = "/ess/approval/sales/self";
        private const string CheckDocStatusURL = "/sales/{0}/status";
        private const string GetBPAddressesURL = "/sales/partners/{0}/addresses";
        private const string GetBPContactsURL = "/sales/partners/{0}/contacts";
        private const string GetBPEmployeesURL = "/sales/partners/salesEmp";
        private const string GetTaxCodeURL = "/sales/partners/taxcode";

        /// <summary>
        /// Approval actions sit under the /ess/approval path rather than /sales and take the sales
        /// order id as {0}.
        /// </summary>
        private const string SalesOrderApprovalApplicationURL = "/ess/approval/{0}/approve";
        private const string SalesOrderRejectApplicationURL = "/ess/approval/{0}/reject";

        private const string ApplySalesOrderURL = "/sales";
        /// <summary>
        /// These four templates all resolve to the same /sales/{id} path. The HTTP verb used by
        /// each method decides the request: PUT to submit or edit, POST to duplicate, DELETE to
        /// delete.
        /// </summary>
        private const string SubmitDraftSalesOrderURL = "/sales/{0}";
        private const string EditSalesOrderURL = "/sales/{0}";
        private const string DuplicateSalesOrderURL = "/sales/{0}";
        private const string DeleteSalesOrderApplicationURL = "/sales/{0}";

        /// <summary>
        /// queryParams is appended after a literal ?, so it must already be a formatted key=value
        /// string without a leading ?. An empty string yields /sales/monthly? with nothing after
        /// it.
        /// </summary>
        public async Task<BaseResponse<List<SalesOrderMonthModel>>> GetSalesOrderMonthlySubmissions(string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<List<SalesOrderMonthModel>>>(string.Format(SalesOrderMonthlySubmissionsURL) + "?" + queryParams);

            // This guard is repeated in every method. A null response throws with the generic
            // text, and a non-null response with Success false throws with its own Message.
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message: "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// For month 3, the path starts /sales?month=3&amp;year= followed by the year, then &amp;
        /// and queryParams. An empty queryParams leaves a trailing &amp;.
        /// </summary>
        public async Task<BaseResponse<PaginatedListResponse<SalesOrderModel>>> GetSalesOrderSubmissions(int month, int year, string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<SalesOrderModel>>>(string.Format(SalesOrderSubmissionsURL, month, year) + "&" + queryParams);

            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<SalesOrderModel>> GetSalesOrderDetails(string salesOrderId)
        {
            var response = await GetGenericAsync<BaseResponse<SalesOrderModel>>(string.Format(SalesOrderDetailsURL, salesOrderId));

            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<PaginatedListResponse<SalesOrderApprovalModel>>> GetSalesOrderApprovals(string queryParams)
        {
            // Uses the ESS approval path instead of /sales; queryParams follows a ? exactly as in
            // the monthly call.
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<SalesOrderApprovalModel>>>(string.Format(SalesOrderApprovalsURL) + "?" + queryParams);

            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<SalesOrderModel>> CheckSalesOrderDocStatus(string salesOrderId)
        {
            // The status check is sent as a PUT with a null body rather than a GET, and the
            // response carries a SalesOrderModel.
            var response = await PutGenericAsync<BaseResponse<SalesOrderModel>>(string.Format(CheckDocStatusURL, salesOrderId), null);

            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<List<SalesOrderBPAddressModel>>> GetBPAddressess(string bpCode)
        {
            // bpCode is inserted into the path by string.Format as given, with no encoding done
            // here; the contacts call below works the same way.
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

        /// <summary>
        /// The employee and tax-code lists take no arguments, so their constants are passed
        /// straight to GetGenericAsync without string.Format.
        /// </summary>
        public async Task<BaseResponse<List<SalesOrderBPEmployeeModel>>> GetBPEmployees()
        {
            var response = await GetGenericAsync<BaseResponse<List<SalesOrderBPEmployeeModel>>>(GetBPEmployeesURL);

            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<List<SalesOrderTaxCodeModel>>> GetTaxCode()
        {
            var response = await GetGenericAsync<BaseResponse<List<SalesOrderTaxCodeModel>>>(GetTaxCodeURL);

            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<SalesOrderModel>> ApproveApplication(string salesOrderId, string remarks)
        {
            // The remarks travel as a one-entry dictionary keyed "remarks". A null remarks still
            // puts the key in the dictionary, with a null value.
            var requestDto = new Dictionary<string, string>
            {
                {"remarks", remarks }
            };

            var response = await PutGenericAsync<BaseResponse<SalesOrderModel>>(string.Format(SalesOrderApprovalApplicationURL, salesOrderId), requestDto);

            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<SalesOrderModel>> RejectApplication(string salesOrderId, string remarks)
        {
            // Same body shape as ApproveApplication; only the final path segment, reject instead
            // of approve, differs.
            var requestDto = new Dictionary<string, string>
            {
                {"remarks", remarks }
            };

            var response = await PutGenericAsync<BaseResponse<SalesOrderModel>>(string.Format(SalesOrderRejectApplicationURL, salesOrderId), requestDto);

            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<SalesOrderModel>> ApplySalesOrder(SalesOrderApplicationModel requestDto)
        {
            // New orders are POSTed to the bare /sales collection path; string.Format has no
            // placeholders to fill here.
            var response = await PostGenericAsync<BaseResponse<SalesOrderModel>>(string.Format(ApplySalesOrderURL), requestDto);

            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<SalesOrderModel>> SubmitDraftSalesOrder(string salesOrderApplicationId, SalesOrderApplicationModel requestDto)
        {
            // Submitting a draft and editing both PUT the full SalesOrderApplicationModel to
            // /sales/{id}, so the two methods send requests of identical shape.
            var response = await PutGenericAsync<BaseResponse<SalesOrderModel>>(string.Format(SubmitDraftSalesOrderURL, salesOrderApplicationId), requestDto);

            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<SalesOrderModel>> EditSalesOrder(string salesOrderApplicationId, SalesOrderApplicationModel requestDto)
        {
            var response = await PutGenericAsync<BaseResponse<SalesOrderModel>>(string.Format(EditSalesOrderURL, salesOrderApplicationId), requestDto);

            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<SalesOrderModel>> DuplicateSalesOrder(string salesOrderApplicationId, SalesOrderApplicationModel requestDto)
        {
            // Duplicating POSTs to the existing order's /sales/{id} path rather than to the
            // collection path, with requestDto as the body.
            var response = await PostGenericAsync<BaseResponse<SalesOrderModel>>(string.Format(DuplicateSalesOrderURL, salesOrderApplicationId), requestDto);

            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<string>> DeleteSalesOrder(string salesOrderApplicationId)
        {
            // Delete returns BaseResponse<string> instead of an order model, but the same guard
            // still throws when Success is false.
            var response = await DeleteGenericAsync<BaseResponse<string>>(string.Format(DeleteSalesOrderApplicationURL, salesOrderApplicationId));

            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }
    }
}
