/*
 * Passes customer aging requests straight through to CustomerAgingClient and has no demo branch: a
 * paginated list filtered by queryParams, a monthly view for one business partner code, and the
 * details for one partner code and month code.
 */
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.CustomerAging;
using DaltaLio.RestApiClient.Sales;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace DaltaLio.Repository.Sales
{
    public class CustomerAgingRepository
    {
        private readonly CustomerAgingClient customerAgingClient;
        public CustomerAgingRepository()
        {
            customerAgingClient = new CustomerAgingClient();
        }

        public async Task<PaginatedListResponse<CustomerAgingModel>> GetCustomerAgingList(string queryParams)
        {
            var response = await customerAgingClient.GetCustomerAgingList(queryParams);
            // The list call returns the client's Data, while the two per-partner calls below
            // return the whole BaseResponse.
            return response.Data;
        }

        public async Task<BaseResponse<CustomerAgingModel>> GetCustomerAgingMonthly(string bpCode)
        {
            var response = await customerAgingClient.GetCustomerAgingMonthly(bpCode);
            return response;
        }

        public async Task<BaseResponse<ObservableCollection<CustomerAgingModel>>> GetCustomerAgingDetails(string bpCode, string monthCode)
        {
            var response = await customerAgingClient.GetCustomerAgingDetails(bpCode, monthCode);
            return response;
        }
    }
}
