/*
 * Shows the quotations submitted in one month and keeps that list in step with edits. GetItems
 * pages through the repository using the month and year held in SalesOrderMonthModel, together
 * with the active query parameters. OnEditItem fills in the display fields of a returned model,
 * then adds, updates or removes it in Items.
 */
using System.Linq;
using System.Threading.Tasks;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Repository.Sales;

namespace DaltaLio.ViewModels.Sales.Quotation.Submission
{
    public class QuotationSubmissionViewModel : SalesListViewModel<QuotationModel>
    {
        private readonly QuotationRepository _quotationRepository;
        public SalesOrderMonthModel SalesOrderMonthModel;

        public QuotationSubmissionViewModel(
            SalesOrderMonthModel salesOrderMonthModel,
            QueryModel queryModel
        )
        {
            // Set before the filters are applied from the query model, and the filter badge is
            // refreshed after them.
            IsSearching = true;
            SalesOrderMonthModel = salesOrderMonthModel;
            _quotationRepository = new QuotationRepository();
            UpdateFiltersByQueryModel(PageNavigationsEnum.PageModules.QUO, queryModel);
            UpdateFilterBadge();
        }

        public override Task<PaginatedListResponse<QuotationModel>> GetItems()
        {
            return _quotationRepository.GetQuotationSubmissions(
                SalesOrderMonthModel.Month,
                SalesOrderMonthModel.Year,
                GetQueryParams()
            );
        }

        public void OnEditItem(QuotationModel model, int action = 0)
        {
            try
            {
                // The customer code and name come from BpDetails when it has a value; otherwise
                // the model's own CardCode and CardName are used.
                model.CustomerCode = (model.BpDetails != null && model.BpDetails.CardCode != null) ? model.BpDetails.CardCode : model.CardCode;
                model.CustomerName = (model.BpDetails != null && model.BpDetails.CardName != null) ? model.BpDetails.CardName : model.CardName;

                model.ItemDate = (model.DocDate != null) ? (System.DateTime)model.DocDate : System.DateTime.Now;
                model.Status = model.Status;
                // An empty list takes the model directly, without the base OnEditItem. Action 1
                // never adds an entry.
                if (Items.Count == 0 && action != 1)
                {
                    Items.Add(model);
                    IsEmpty = false;
                    return;
                }
                var exist = Items.FirstOrDefault(x => x.Id == model.Id);
                OnEditItem(model, exist, action);
                // A model whose Id is not already listed is inserted at index 0, so it appears at
                // the top.
                if (exist == null && action != 1)
                {
                    var i = model;
                    Items.Insert(0, i);
                    IsEmpty = Items.Count == 0;
                }
            }
            catch (System.Exception ex)
            {
            }
        }
    }
}
