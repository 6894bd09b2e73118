/*
 * Fetches the sales item list for one bpCode through SalesClient, converting QueryOptions to its
 * ApiQuery string and returning the client's Data page.
 */
using System.Threading.Tasks;
using DaltaLio.Helpers.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.RestApiClient.Sales;

namespace DaltaLio.Repository.Sales
{
    public class SalesRepository
    {
        /// <summary>
        /// Created per repository instance by the constructor.
        /// </summary>
        private readonly SalesClient salesClient;

        public SalesRepository()
        {
            this.salesClient = new SalesClient();
        }

        public async Task<PaginatedListResponse<SalesOrderItemModel>> GetItemsList(QueryOptions queryParams, string bpCode)
        {
            var result = await salesClient.GetItemsList(queryParams.ApiQuery, bpCode);
            return result.Data;
        }
    }
}
