/*
 * Lists submitted invoices for one month and year, filtered by a query model passed in. GetItems
 * asks the repository for that period's page. OnEditItem merges an invoice that was created or
 * changed elsewhere into the visible list.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Repository.Sales;
using DaltaLio.RestApiClient;
using MvvmHelpers;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.Invoice.Submission
{
    public class InvoiceSubmissionViewModel : SalesListViewModel<InvoiceModel>
    {
        private readonly InvoiceRepository _invoiceRepository;
        public DateTime SelectedMonthYear;
        public SalesOrderMonthModel SalesOrderMonthModel;

        /// <summary>
        /// Applies the passed filters under the SI module before updating the filter badge, so the
        /// badge reflects them.
        /// </summary>
        public InvoiceSubmissionViewModel(SalesOrderMonthModel salesOrderMonthModel, QueryModel queryModel)
        {
            _invoiceRepository = new InvoiceRepository();
            SalesOrderMonthModel = salesOrderMonthModel;
            UpdateFiltersByQueryModel(PageNavigationsEnum.PageModules.SI, queryModel);
            UpdateFilterBadge();
            IsSearching = true;
        }

        /// <summary>
        /// Fills the customer fields from BpDetails, falling back to the flat fields, and defaults
        /// ItemDate to DocDate. Into an empty list, an invoice is added directly unless the action
        /// is 1. Otherwise the base OnEditItem handles the matching entry, and an unmatched invoice
        /// is inserted at the top unless the action is 1. Any exception, including one from a null
        /// model, is caught with no further handling.
        /// </summary>
        public void OnEditItem(InvoiceModel model, int action = 0)
        {
            try
            {
                model.CustomerCode = model.BpDetails?.CardCode ?? model.CardCode;
                model.CustomerName = model.BpDetails?.CardName ?? model.CardName;
                model.ItemDate ??= model.DocDate;
                model.Status = model.Status;

                if (Items.Count == 0 && action != 1)
                {
                    Items.Add(model);
                    IsEmpty = false;
                    return;
                }

                var existingItem = Items.FirstOrDefault(x => x.Id == model.Id);
                OnEditItem(model, existingItem, action);

                if (existingItem == null && action != 1)
                {
                    Items.Insert(0, model);
                    IsEmpty = Items.Count == 0;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Takes the month and year from SalesOrderMonthModel and the remaining filters from
        /// GetQueryParams.
        /// </summary>
        public override Task<Models.Dtos.PaginatedListResponse<InvoiceModel>> GetItems() 
            => _invoiceRepository.GetInvoiceSubmissions(SalesOrderMonthModel.Month, SalesOrderMonthModel.Year, GetQueryParams());
    }
}
