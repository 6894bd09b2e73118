/*
 * Lists sales orders grouped by month for one tab of a parent SalesOrderViewModel.
 * SetParentBinding registers the instance in the parent's ChildViewModels under its tab key, and
 * only the "week" tab starts refreshing straight away. OnReloadItems either asks the parent to
 * repopulate from what was already loaded or flags a fresh load. After a load, OnItemsLoaded
 * totals the monthly record counts, clears the forced-reload flag and notifies the parent.
 */
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

using DaltaLio.Helpers.Enums;
using DaltaLio.Helpers.Utilities;
using DaltaLio.Models.Common;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using DaltaLio.Repository.Sales;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;

using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.SalesOrder.Submission
{
    public class SalesOrderDocumentViewModel : SalesListViewModel<SalesOrderMonthModel>
	{
		private readonly SalesOrderRepository _salesOrderRepository;

		private readonly string _selectedTab;

		SalesOrderViewModel _parentViewModel;

		public ObservableCollection<FilterModel> Statuses = new ObservableCollection<FilterModel>();

		public SalesOrderDocumentViewModel(string selectedTab)
        {
			this._salesOrderRepository = new SalesOrderRepository();
			this._selectedTab = selectedTab;
			this._autoPopulateData = false;
			this.SearchString = string.Empty;
		}

		/// <summary>
		/// Must be called before OnReloadItems or OnItemsLoaded, because both use _parentViewModel.
		/// </summary>
		public void SetParentBinding(SalesOrderViewModel parentViewModel)
        {
			parentViewModel.ChildViewModels[_selectedTab] = this;
			this._parentViewModel = parentViewModel;
			this.IsRefreshing = this._selectedTab == "week";
			// Marks the "week" tab as already loading, so a later OnReloadItems without a forced
			// reload does not start a second load.
			this._hasPreReloadItem = IsRefreshing;
		}

		public override bool IsRefreshOnLoad()
		{
			return false;
		}

		public void OnReloadItems()
		{
			// When items were loaded before and no reload is forced, the parent only repopulates
			// its results.
			if(!this._isForceReload && this._hasPreReloadItem)
            {
				_parentViewModel.PopulateResults();
				return;
			}

			this.IsRefreshing = true;
			_hasPreReloadItem = true;
		}

		public override Task<PaginatedListResponse<SalesOrderMonthModel>> GetItems()
		{
			return this._salesOrderRepository.GetSalesOrderMonthlySubmissions(GetQueryParams());
		}

		protected override void OnItemsLoaded()
        {
			// Counts records rather than months: months with 3 and 5 records give an ItemCount of
			// 8.
			int recordCount = 0;
			foreach (var monthModel in Items)
				recordCount += monthModel.RecordCount;

			this.ItemCount = recordCount;
			_isForceReload = false;
			this._parentViewModel.PopulateResults();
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
