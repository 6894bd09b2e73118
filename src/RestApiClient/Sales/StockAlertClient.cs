/*
 * Reads item stock alerts from the sales API. One method fetches a paginated alert list filtered
 * by caller-supplied query parameters, and the other fetches a single alert by item code. Both use
 * the inherited GET helper and throw System.TypeLoadException when the response is null or not
 * successful.
 */
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.StockAlert;
using System.Threading.Tasks;

namespace DaltaLio.RestApiClient.Sales
{
    public class StockAlertClient : RestClient
    {
        private const string BaseSalesURL = "/sales";

        private const string StockAlertURL = "/sales/items/stockalert";
        private const string StockAlertDetailsURL = "/sales/items/stockalert/{0}";

        public async Task<BaseResponse<PaginatedListResponse<StockAlertModel>>> GetStockAlert(string queryParams)
        {
            // queryParams follows a literal ?, so an empty string leaves /sales/items/stockalert?
            // with no parameters.
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<StockAlertModel>>>(string.Format(StockAlertURL) + "?" + queryParams);

            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<StockAlertModel>> GetStockAlertDetails(string itemCode)
        {
            // itemCode fills the {0} segment as given, so the request goes to
            // /sales/items/stockalert/ followed by the code.
            var response = await GetGenericAsync<BaseResponse<StockAlertModel>>(string.Format(StockAlertDetailsURL, itemCode));

            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }
    }
}
