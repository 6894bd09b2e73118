/*
 * Lists customers with their aging data, one page at a time, through the inherited query
 * parameters.
 */
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.CustomerAging;
using DaltaLio.Repository.Sales;
using System.Threading.Tasks;
using DaltaLio.Helpers.Enums;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.CustomerAging
{
    public class CustomerAgingViewModel : SalesListViewModel<CustomerAgingModel>
    {
        private readonly CustomerAgingRepository _customerAgingRepository;


        public CustomerAgingViewModel()
        {
            _customerAgingRepository = new CustomerAgingRepository();
        }

        /// <summary>
        /// Each page request forwards the current query parameters to the repository.
        /// </summary>
        public override Task<PaginatedListResponse<CustomerAgingModel>> GetItems()
        {
            return _customerAgingRepository.GetCustomerAgingList(GetQueryParams());
        }
    }
}
