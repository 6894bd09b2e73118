/*
 * Lists quotation submissions grouped by month, using the paging and filtering of the base list
 * view model. The constructor applies the quotation module's saved filters and turns off automatic
 * loading. After each load, OnItemsLoaded relabels the final catch-all bucket and totals the
 * record counts.
 */
using DaltaLio.Helpers.Enums;
using DaltaLio.Helpers;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Repository.Sales;
using System.Collections.ObjectModel;
using System;
using System.Threading.Tasks;
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.Models.Common;
using DaltaLio.ViewModels.Sales.SalesOrder;

namespace DaltaLio.ViewModels.Sales.Quotation.Submission
{
    public class QuotationSubmissionMonthViewModel : SalesListViewModel<SalesOrderMonthModel>
    {
        private readonly QuotationRepository _quotationRepository;

        public ObservableCollection<SalesOrderMonthModel> Quotations { get; set; }

        public QuotationSubmissionMonthViewModel()
        {
            IsSearching = true;

            _quotationRepository = new QuotationRepository();

            UpdateFiltersByQueryModel(PageNavigationsEnum.PageModules.QUO);
            // With automatic loading off, the list loads only when something else requests it.
            _autoPopulateData = false;
        }

        public override Task<PaginatedListResponse<SalesOrderMonthModel>> GetItems()
        {
            return _quotationRepository.GetQuotationMonthlySubmissions(GetQueryParams());
        }

        protected override void OnItemsLoaded()
        {
            if (Items.Count > 0)
            {
                var lastItem = Items[Items.Count - 1];
                // The comparison ignores case and is null-safe, and it renames only the last
                // bucket.
                if (lastItem.SalesOrderDate?.ToLower() == "so more than 6 months")
                {
                    Items[Items.Count - 1].SalesOrderDate = "Open Quotation more than 6 months";
                }
            }
            // ItemCount is the sum of the groups' record counts, not the number of groups. For
            // example, groups of 3, 5 and 2 give 10.
            int recordCount = 0;
            foreach (var item in Items)
            {
                recordCount += item.RecordCount;
            }
            ItemCount = recordCount;
        }
    }
}
