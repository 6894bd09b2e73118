/*
 * Lists delivery order submissions grouped by month, fetched with the DO module's query
 * parameters. ItemCount is set to the total of every month's RecordCount rather than to the number
 * of month rows.
 */
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Sales;
using DaltaLio.Views;
using System.Threading.Tasks;
using static DaltaLio.Helpers.Enums.NavigationMenuEnum;

namespace DaltaLio.ViewModels.Sales.DeliveryOrder.Submission
{
    public class DeliveryOrderSubmissionMonthViewModel : SalesListViewModel<SalesOrderMonthModel>
    {
        private readonly Repository.Sales.DeliveryOrderRepository _deliveryOrderRepository;

        public DeliveryOrderSubmissionMonthViewModel()
        {
            _deliveryOrderRepository = new Repository.Sales.DeliveryOrderRepository();

            // Filters are restored for the DO module, automatic data population is turned off, and
            // IsSearching starts as true.
            UpdateFiltersByQueryModel(PageNavigationsEnum.PageModules.DO);
            _autoPopulateData = false;
            IsSearching = true;
        }

        #region Functions Override
        public override Task<PaginatedListResponse<SalesOrderMonthModel>> GetItems()
        {
            return _deliveryOrderRepository.GetDeliveryOrderMonthSubmissions(GetQueryParams());
        }

        /// <summary>
        /// For example, two months with 3 and 5 records give an ItemCount of 8.
        /// </summary>
        protected override void OnItemsLoaded()
        {
            int itemCount = 0;
            foreach (var item in Items)
            {
                itemCount += item.RecordCount;
            }
            ItemCount = itemCount;
        }
        #endregion
    }
}
