/*
 * Lists proforma invoice submissions grouped by month. The constructor applies the stored
 * PI-module filters and sets IsSearching. GetItems fetches month rows from the repository using
 * the current query parameters.
 */
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Repository.Sales;
using System.Threading.Tasks;

namespace DaltaLio.ViewModels.Sales.ProfomaInvoice.Submission
{
    public class ProfomaInvoiceSubmissionMonthViewModel : SalesListViewModel<SalesOrderMonthModel>
    {
        private readonly ProfomaInvoiceRepository _perfomaInvoiceRepository;
        public ProfomaInvoiceSubmissionMonthViewModel()
        {
            _perfomaInvoiceRepository = new ProfomaInvoiceRepository();
            UpdateFiltersByQueryModel(PageNavigationsEnum.PageModules.PI);
            IsSearching = true;
        }

        public override Task<PaginatedListResponse<SalesOrderMonthModel>> GetItems()
        {
            return _perfomaInvoiceRepository.GetInvoiceMonthSubmissions(GetQueryParams());
        }

        /// <summary>
        /// ItemCount is the sum of each month's RecordCount, not the number of month rows. For
        /// example, rows holding 3 and 5 records give 8.
        /// </summary>
        protected override void OnItemsLoaded()
        {
            var itemCount = 0;
            foreach (var item in Items)
            {
                itemCount += item.RecordCount;
            }
            this.ItemCount = itemCount;
        }
    }
}
