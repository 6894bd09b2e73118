/*
 * Lists credit note submissions grouped by month. The query filters are taken from the CN module,
 * and auto-population is turned off. After each load the record counts of the groups are added up
 * into ItemCount.
 */
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Repository.Sales;
using System.Threading.Tasks;

namespace DaltaLio.ViewModels.Sales.CreditNote.Submission
{
    public class CreditNoteSubmissionMonthViewModel : SalesListViewModel<SalesOrderMonthModel>
    {
        private readonly CreditNoteRepository _creditNoteRepository;
        public CreditNoteSubmissionMonthViewModel()
        {
            _creditNoteRepository = new CreditNoteRepository();
            UpdateFiltersByQueryModel(PageNavigationsEnum.PageModules.CN);
            _autoPopulateData = false;
            IsSearching = true;
        }

        public override Task<PaginatedListResponse<SalesOrderMonthModel>> GetItems()
        {
            return _creditNoteRepository.GetCreditNoteMonthSubmissions(GetQueryParams());
        }

        /// <summary>
        /// For example, groups with RecordCount 3 and 5 give ItemCount 8, and an empty list gives
        /// 0.
        /// </summary>
        protected override void OnItemsLoaded()
        {
            var itemCount = 0;
            foreach (var item in Items)
            {
                itemCount += item.RecordCount;
            }

            ItemCount = itemCount;
        }
    }
}
