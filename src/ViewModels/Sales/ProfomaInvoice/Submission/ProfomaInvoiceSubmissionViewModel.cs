/*
 * Lists the proforma invoices of one month chosen from the month list, and keeps that list in step
 * with invoices edited elsewhere. The constructor stores the month row, applies the passed query
 * model to the PI filters and refreshes the filter badge. GetItems then asks the repository for
 * that month and year with the current query parameters. OnEditItem normalises an incoming model
 * and then updates, removes or inserts it in Items.
 */
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Repository.Sales;
using System;
using System.Linq;
using System.Threading.Tasks;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;

namespace DaltaLio.ViewModels.Sales.ProfomaInvoice.Submission
{
    public class ProfomaInvoiceSubmissionViewModel : SalesListViewModel<Models.Sales.ProfomaInvoice.ProformaInvoiceModel>
    {
        private readonly ProfomaInvoiceRepository _perfomaInvoiceRepository;
        public DateTime SelectedMonthYear;
        public SalesOrderMonthModel SalesOrderMonthModel;

        public ProfomaInvoiceSubmissionViewModel(SalesOrderMonthModel salesOrderMonthModel,
            QueryModel queryModel)
        {
            _perfomaInvoiceRepository = new ProfomaInvoiceRepository();
            SalesOrderMonthModel = salesOrderMonthModel;
            UpdateFiltersByQueryModel(PageNavigationsEnum.PageModules.PI, queryModel);
            UpdateFilterBadge();
            
            IsSearching = true;
        }

        /// <summary>
        /// Customer code and name come from BpDetails when it has them, else from the model's own
        /// CardCode and CardName. ItemDate falls back to DocDate when null. An action of 1 never
        /// adds a row. Any exception thrown here is swallowed.
        /// </summary>
        public void OnEditItem(ProformaInvoiceModel model, int action = 0)
        {
            try
            {
                model.CustomerCode = (model.BpDetails?.CardCode) != null ? model.BpDetails?.CardCode : model.CardCode;
                model.CustomerName = (model.BpDetails?.CardName) != null ? model.BpDetails?.CardName : model.CardName;
                model.ItemDate = model.ItemDate ?? model.DocDate;
                model.Status = model.Status;
                
                // In an empty list the model is added directly, unless it is being deleted.
                if (Items.Count == 0 && action != 1)
                {
                    Items.Add(model);
                    this.IsEmpty = false;
                    return;
                }
                // The record is null when no row shares the model's Id, and the base OnEditItem
                // receives it in either case.
                var record = Items.FirstOrDefault(x => x.Id == model.Id);
                
                OnEditItem(model, record, action);
                
                // A model whose Id is not yet listed is inserted at index 0, so it appears first.
                if (record == null && action != 1)
                {
                    var newModel = model;
                    Items.Insert(0, newModel);
                    this.IsEmpty = Items.Count == 0;
                }
            }
            catch (Exception e)
            {
                //ignore
            }
        }

        public override Task<PaginatedListResponse<ProformaInvoiceModel>> GetItems()
        {
            return _perfomaInvoiceRepository.GetInvoiceSubmissions(SalesOrderMonthModel.Month, SalesOrderMonthModel.Year, 
                GetQueryParams());
        }
    }
}
