/*
 * Lists sales orders grouped by month, with filters set up from the SO module defaults because the
 * query model passed is null. Each fetch builds its query from the current page, search text,
 * sales person and filters. After a load, ItemCount is set to the sum of the monthly record
 * counts, not the number of months.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using DaltaLio.Helpers.Enums;
using DaltaLio.Helpers.Utilities;
using DaltaLio.Models.Common;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Repository.Sales;
using DaltaLio.RestApiClient;

namespace DaltaLio.ViewModels.Sales.SalesOrder.Submission
{
    public class SalesOrderSubmissionMonthViewModel : SalesListViewModel<SalesOrderMonthModel>
	{
		private readonly SalesOrderRepository _salesOrderRepository;

		public SalesOrderSubmissionMonthViewModel()
		{
			this._salesOrderRepository = new SalesOrderRepository();
			this.UpdateFiltersByQueryModel(PageNavigationsEnum.PageModules.SO, null);
			this._autoPopulateData = false;

			IsSearching = true;
		}

		public override Task<PaginatedListResponse<SalesOrderMonthModel>> GetItems()
		{
			return this._salesOrderRepository.GetSalesOrderMonthlySubmissions(GetQueryParams());
		}
		protected override void OnItemsLoaded()
        {
			int recordCount = 0;
			// Months with 2 and 4 records give an ItemCount of 6.
			foreach (var monthModel in Items)
				recordCount += monthModel.RecordCount;

			this.ItemCount = recordCount;
		}

		#region Methods

		public QueryModel GetQueryModel()
		{
			return new QueryModel
			{
				PageSize = RestClient.PAGE_SIZE,
				PageNumber = this.page,
				SearchString = this.SearchString,
				SalesPerson = this.SalesPerson,
				StatusFilters = this.SelectedStatusFilters,
				DocumentStatus = this.SelectedDocFilters
			};
		}
		private string GetQueryParams()
		{
			return GetQueryModel().GetQueryString(true);
		}

		#endregion
	}
}
