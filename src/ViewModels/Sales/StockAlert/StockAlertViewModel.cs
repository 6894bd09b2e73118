/*
 * Paged stock-alert list whose only own logic is fetching each page from StockAlertRepository with
 * the base class's query parameters.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.StockAlert;
using DaltaLio.Repository.Sales;
using DaltaLio.ViewModels.Common;
using DaltaLio.Views.Sales.StockAlert;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.StockAlert
{
    public class StockAlertViewModel : SalesListViewModel<StockAlertModel>
    {
        private readonly StockAlertRepository _stockAlertRepository;

        public StockAlertViewModel()
        {
            _stockAlertRepository = new StockAlertRepository();
        }

        public override Task<PaginatedListResponse<StockAlertModel>> GetItems()
        {
            // The base class's current filters and paging are passed through unchanged.
            return _stockAlertRepository.GetStocks(GetQueryParams());
        }
    }
}
