/*
 * Lists invoice submissions grouped by month, fetched with the SI module's default filters, and
 * shows the sum of the months' record counts as the total item count.
 */
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Repository.Sales;
using System.Threading.Tasks;

namespace DaltaLio.ViewModels.Sales.Invoice.Submission
{
    public class InvoiceSubmissionMonthViewModel : SalesListViewModel<SalesOrderMonthModel>
    {
        private readonly InvoiceRepository _invoiceRepository;

        public InvoiceSubmissionMonthViewModel()
        {
            _invoiceRepository = new InvoiceRepository();
            UpdateFiltersByQueryModel(PageNavigationsEnum.PageModules.SI, null);

            _autoPopulateData = false;
            IsSearching = true;
        }

        public override Task<PaginatedListResponse<SalesOrderMonthModel>> GetItems()
            => _invoiceRepository.GetInvoiceMonthSubmissions(GetQueryParams());

        protected override void OnItemsLoaded()
        {
            // Calculate all items count from month in upper tabs
            int totalRecordCount = 0;
            // Adds up every month's RecordCount, so months holding 4 and 7 records give an
            // ItemCount of 11.
            foreach (SalesOrderMonthModel month in Items)
                totalRecordCount += month.RecordCount;

            ItemCount = totalRecordCount;
        }
    }
}
