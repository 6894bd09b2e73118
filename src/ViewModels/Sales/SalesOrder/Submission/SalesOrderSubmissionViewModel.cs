/*
 * Lists the sales orders of one month. Filters are taken from the QueryModel given to the
 * constructor, and the filter badge is updated to match. GetItems sends the month and year with a
 * query built from the current page and filters. OnEditItem patches the loaded list in place after
 * a change made elsewhere, so the page does not have to reload.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using DaltaLio.Helpers.Enums;
using DaltaLio.Helpers.Utilities;
using DaltaLio.Models.Common;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using DaltaLio.Repository.Sales;
using DaltaLio.RestApiClient;

using Xamarin.Forms;


namespace DaltaLio.ViewModels.Sales.SalesOrder.Submission
{
    public class SalesOrderSubmissionViewModel : SalesListViewModel<SalesOrderModel>
    {
		#region Fields

		private readonly SalesOrderRepository _salesOrderRepository;

		/// <summary>
		/// Supplies the Month and Year sent with every fetch.
		/// </summary>
		public SalesOrderMonthModel SalesOrderMonthModel;

		#endregion

		public SalesOrderSubmissionViewModel(SalesOrderMonthModel salesOrderMonthModel, QueryModel queryModel)
		{
			this.SalesOrderMonthModel = salesOrderMonthModel;
			this._salesOrderRepository = new SalesOrderRepository();

			this.UpdateFiltersByQueryModel(PageNavigationsEnum.PageModules.SO, queryModel);
			this.UpdateFilterBadge();

			IsSearching = true;
		}

		public override Task<PaginatedListResponse<SalesOrderModel>> GetItems()
		{
			return this._salesOrderRepository.GetSalesOrderSubmissions(
				SalesOrderMonthModel.Month, SalesOrderMonthModel.Year, GetQueryParams());
		}

		private string GetQueryParams()
		{
			return new QueryModel
			{
				PageSize = RestClient.PAGE_SIZE,
				PageNumber = this.page,
				SearchString = this.SearchString,
				SalesPerson = this.SalesPerson,
				StatusFilters = this.SelectedStatusFilters,
				DocumentStatus = this.SelectedDocFilters
			}.GetQueryString(true);
		}

		/// <summary>
		/// Finds the entry by Id. An action of 1 removes it, and any other action replaces it or,
		/// if there is no match, inserts it at the top. A call with action 1 and no match does
		/// nothing. Any exception is swallowed.
		/// </summary>
		public void OnEditItem(SalesOrderModel model, int action = 0)
        {
			try
			{
				SalesOrderModel itemMatched = this.Items.FirstOrDefault(x => x.Id == model.Id);
				if (itemMatched != null)
				{
					var index = Items.IndexOf(itemMatched);
					if (index >= 0 && index < (Items.Count))
					{
                        if (action == 1)
                        {
							Items.RemoveAt(index);
							this.IsEmpty = Items.Count == 0;
							return;
						}

						var salesOrderItem = model;
                        // The passed model is changed and stored as is. A missing DocDate becomes
                        // the current time.
                        model.SalesOrderDate = (model.DocDate == null) ? DateTime.Now : model.DocDate.Value;
						// Customer code and name come from BpDetails when it is present, otherwise
						// from CardCode and CardName.
						model.CustomerCode = (model.BpDetails == null) ? model.CardCode : model.BpDetails.CardCode;
                        model.CustomerName = (model.BpDetails == null) ? model.CardName : model.BpDetails.CardName;
						model.Status = model.Status;
						Items[index] = salesOrderItem;
					}
				}
				else if (action != 1)
				{
					var salesOrderItem = model;
					salesOrderItem.SalesOrderDate = (model.DocDate == null) ? DateTime.Now : model.DocDate.Value;
					salesOrderItem.CustomerCode = model.BpDetails?.CardCode ?? model.CardCode;
					salesOrderItem.CustomerName = model.BpDetails?.CardName ?? model.CardName;

					// New entries go to index 0, and IsEmpty is cleared because the list now holds
					// at least one item.
					Items.Insert(0, salesOrderItem);
					this.IsEmpty = false;
				}
			}
			catch (Exception)
			{ }
		}
	}
}
