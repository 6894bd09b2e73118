/*
 * Lists the delivery orders of one month and keeps that list in step with edits made on other
 * screens. GetItems requests the given month and year with the current query parameters.
 * OnEditItem normalises an incoming order, then adds it at the top, updates the matching row, or
 * leaves it out of the list when action is 1.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.DeliveryOrder;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Sales;
using DaltaLio.Views;
using System;
using System.Linq;
using System.Threading.Tasks;
using static DaltaLio.Helpers.Enums.NavigationMenuEnum;

namespace DaltaLio.ViewModels.Sales.DeliveryOrder.Submission
{
    public class DeliveryOrderSubmissionViewModel : SalesListViewModel<DeliveryOrderModel>
    {
        private readonly Repository.Sales.DeliveryOrderRepository _deliveryOrderRepository;
        public SalesOrderMonthModel SalesOrderMonthModel;

        public DeliveryOrderSubmissionViewModel(SalesOrderMonthModel salesOrderMonthModel, QueryModel queryModel)
        {
            _deliveryOrderRepository = new Repository.Sales.DeliveryOrderRepository();
            SalesOrderMonthModel = salesOrderMonthModel;

            // Filters start from the query model passed in, and the filter badge is refreshed to
            // match.
            UpdateFiltersByQueryModel(PageNavigationsEnum.PageModules.DO, queryModel);
            UpdateFilterBadge();

            IsSearching = true;
        }
        /// <summary>
        /// Customer code and name come from the business partner details first, falling back to
        /// CardCode and CardName; a missing ItemDate takes PostingDate. On an empty list, any
        /// action other than 1 simply adds the order. Otherwise the row with the same Id goes to
        /// the inherited OnEditItem, and an order with no match is inserted at index 0 unless
        /// action is 1. Any exception, including one from a null model, is caught and ignored.
        /// </summary>
        public void OnEditItem(DeliveryOrderModel model, int action = 0)
        {
            try
            {
                model.CustomerCode = model.BpDetails?.CardCode ?? model.CardCode;
                model.CustomerName = model.BpDetails?.CardName ?? model.CardName;
                model.ItemDate ??= model.PostingDate;
                model.Status = model.Status;

                if (Items.Count == 0 && action != 1)
                {
                    Items.Add(model);
                    IsEmpty = false;
                    return;
                }

                var item = Items.FirstOrDefault(x => x.Id == model.Id);
                OnEditItem(model, item, action);

                if (item == null && action != 1)
                {
                    Items.Insert(0, model);
                    IsEmpty = Items.Count == 0;
                }
            }
            catch (Exception)
            {

            }
        }
        #region Functions Override
        public override Task<PaginatedListResponse<DeliveryOrderModel>> GetItems()
        {
            return _deliveryOrderRepository.GetDeliveryOrderSubmissions(SalesOrderMonthModel.Month, SalesOrderMonthModel.Year, GetQueryParams());
        }
        #endregion
    }
}
