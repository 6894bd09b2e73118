/*
 * Fetches the paged list of sales items, either the general list or the list for one
 * business-partner code, and throws System.TypeLoadException when the response is missing or
 * unsuccessful.
 */
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.SalesOrder;
using System.Threading.Tasks;

namespace DaltaLio.RestApiClient.Sales
{
    public class SalesClient: RestClient
    {
        private const string BaseSalesURL = "/sales";
        private const string ItemListURL = "/sales/items";
        private const string ItemListFromBPURL = "/sales/items/bp/{0}";

        public async Task<BaseResponse<PaginatedListResponse<SalesOrderItemModel>>> GetItemsList(string queryParams, string bpCode)
        {
            // Only an exactly empty bpCode selects "/sales/items"; any other value, null included,
            // goes through the "/sales/items/bp/{0}" template.
            string placeholder = bpCode == "" ? ItemListURL : string.Format(ItemListFromBPURL, bpCode);
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<SalesOrderItemModel>>>(placeholder + "?" + queryParams);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }
    }
}
