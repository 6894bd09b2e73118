/*
 * Loads and shows sales KPI figures for a chosen sales-person filter. The constructor fills
 * Filters and wires LoadItemsCommand to OnLoadItems. OnLoadItems picks the first filter, and
 * assigning SelectedSalesPerson runs OnLoadKpiDetails. That method builds a query string from the
 * selection, asks KpiRepository for the figures, turns the MTD and YTD percentages into progress
 * fractions and builds two chart models. IsRefreshing starts true in the constructor and is
 * cleared once a load finishes, whether it succeeds or fails. SetupFilters must run before
 * OnLoadItems, because OnLoadItems reads Filters[0].
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

using DaltaLio.Helpers;
using DaltaLio.Helpers.Utilities;
using DaltaLio.Models.Common;
using DaltaLio.Models.Common.Query;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.KPI;
using DaltaLio.Repository.Sales;
using DaltaLio.ViewModels.Common;

using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.KPI
{
    public class KpiViewModel : BaseViewModel
	{
		/// <summary>
		/// Created in the constructor; every KPI fetch goes through it.
		/// </summary>
		private readonly KpiRepository kpiRepository;

		private KpiModel kpiModel;

		private FilterModel selectedSalesPerson;

		/// <summary>
		/// Replaced with a newly built ChartModel on each load rather than changed in place, so the
		/// setter raises a change notice.
		/// </summary>
		private ChartModel customerChartModel;
		private ChartModel sellingItemChartModel;
		/// <summary>
		/// Progress values are fractions, 0 to 1 for percentages of 0 to 100, not percentages.
		/// </summary>
		private double mtdSalesProgress;
		private double ytdSalesProgress;

		private ObservableCollection<FilterModel> filters;

		public ICommand LoadItemsCommand { get; }

		public KpiModel KpiModel
		{
			get => this.kpiModel;
			set => this.SetProperty(ref this.kpiModel, value);
		}
		public FilterModel SelectedSalesPerson
		{
			get => this.selectedSalesPerson;
			set
			{
				// The figures are loaded again on every assignment, even when SetProperty sees no
				// change.
				this.SetProperty(ref this.selectedSalesPerson, value);
				OnLoadKpiDetails();
			}
		}

		public ChartModel CustomerChartModel
		{
			get => this.customerChartModel;
			set => this.SetProperty(ref this.customerChartModel, value);
		}
		public ChartModel SellingItemChartModel
		{
			get => this.sellingItemChartModel;
			set => this.SetProperty(ref this.sellingItemChartModel, value);
		}
		public double MtdSalesProgress
		{
			get => this.mtdSalesProgress;
			set => this.SetProperty(ref this.mtdSalesProgress, value);
		}
		public double YtdSalesProgress
		{
			get => this.ytdSalesProgress;
			set => this.SetProperty(ref this.ytdSalesProgress, value);
		}

		public ObservableCollection<FilterModel> Filters
		{
			get => this.filters;
			set
			{
				this.SetProperty(ref this.filters, value);
			}
		}
		public KpiViewModel()
		{
			this.kpiRepository = new KpiRepository();
			this.Filters = new ObservableCollection<FilterModel>();
			SetupFilters();
			this.LoadItemsCommand = new Command(OnLoadItems);
			IsRefreshing = true;
		}

		/// <summary>
		/// Wraps the selected filter in a QueryModel; the true argument is passed on to
		/// GetQueryString unchanged.
		/// </summary>
		private string GetQueryParams()
		{
			return new QueryModel
			{
				SalesPerson = this.SelectedSalesPerson
			}.GetQueryString(true);
		}
		/// <summary>
		/// Runs as async void, so callers cannot await it. Errors are logged to the console and
		/// never reach the caller.
		/// </summary>
		public async void OnLoadKpiDetails()
		{
			try
			{
				// KpiModel is replaced before the derived values are set. If a later step throws,
				// the progress and chart properties keep their earlier values.
				this.KpiModel = (await kpiRepository.GetKpi(GetQueryParams())).Data;
				// Converts the percentage into a progress fraction: a SalesPercentage of 78.00
				// gives 78 / 100 = 0.78.
				MtdSalesProgress = (double)KpiModel.MTDSales.SalesPercentage / 100;
				YtdSalesProgress = (double)KpiModel.YTDSales.SalesPercentage / 100;
				var customerChart = new ChartModel { Title = "Top 5 Customers" };
				// Each chart gets one data point, built from the Value and Name of the matching
				// KpiModel member.
				customerChart.AddData(new ChartDataModel((double)KpiModel.TopCustomer.Value, KpiModel.TopCustomer.Name));
				CustomerChartModel = customerChart;
				// Interval 20 is set only on the items chart; the customer chart keeps the
				// ChartModel default.
				var sellingItemsChart = new ChartModel { Title = "Top 5 Best Selling Items", Interval = 20 };
				sellingItemsChart.AddData(new ChartDataModel((double)KpiModel.TopItems.Value, KpiModel.TopItems.Name));
				SellingItemChartModel = sellingItemsChart;
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex);
				this.IsRefreshing = false;
			}
			finally
			{
				this.IsRefreshing = false;
			}
		}
		/// <summary>
		/// Only sets the flag; it does not fetch anything itself.
		/// </summary>
		public void RefreshItems()
		{
			this.IsRefreshing = true;
		}

		private void OnLoadItems()
		{
			// Assumes SetupFilters has already added entries; with an empty Filters this indexer
			// throws. Setting the property loads the figures.
			this.SelectedSalesPerson = Filters[0];
			this.IsRefreshing = false;
		}

		/// <summary>
		/// Entry "0" ("All") comes first and is preselected; OnLoadItems relies on that order.
		/// </summary>
		private void SetupFilters()
		{
			// Only the first entry has IsSelected set to true.
			var list = new List<FilterModel>
			{
				new FilterModel
				{
					FilterKey = "0",
					FilterTitle = "All",
					IsSelected = true
				},
				new FilterModel
				{
					FilterKey = "1",
					FilterTitle = "Alex Morgan"
				},
				new FilterModel
				{
					FilterKey = "2",
					FilterTitle = "Jordan Blake"
				},
			};

			// AddRange comes from the helper namespaces and adds the entries to the existing
			// collection in list order.
			this.Filters.AddRange(list);
		}

		/// <summary>
		/// Picks one of three fixed data sets by reference equality with Filters[0] and Filters[1].
		/// Any other value, including null, falls through to the last branch. Each branch sets
		/// KpiModel, both progress values and both charts, just as OnLoadKpiDetails does.
		/// </summary>
		private void UpdateData()
		{
			// Dummy Result
			if (SelectedSalesPerson == Filters[0])
			{
				KpiModel = new KpiModel()
				{
					YTDSales = new KpiModel.KPISalesModel()
					{
						TotalSalesAmount = 780123m,
						SalesPercentage = 85.00m
					},
					MTDSales = new KpiModel.KPISalesModel()
					{
						TotalSalesAmount = 102394m,
						SalesPercentage = 78.00m
					}
				};
				// Progress is set directly and matches the percentages above divided by 100: 85.00
				// gives 0.85.
				YtdSalesProgress = 0.85;
				MtdSalesProgress = 0.78;

				var customerChart = new ChartModel
				{
					Title = "Top 5 Customers"
				};
				customerChart.AddData(new ChartDataModel(250, "Harbor Coatings Co"));
				customerChart.AddData(new ChartDataModel(220, "Crestline Fabrication"));
				customerChart.AddData(new ChartDataModel(186, "Bluefield Components"));
				customerChart.AddData(new ChartDataModel(160, "Meadow Finishes Ltd"));
				customerChart.AddData(new ChartDataModel(178, "Summit Distribution Co"));
				CustomerChartModel = customerChart;

				var sellingItemsChart = new ChartModel
				{
					Title = "Top 5 Best Selling Items",
					Interval = 20
				};
				sellingItemsChart.AddData(new ChartDataModel(91, "AS NF-220"));
				sellingItemsChart.AddData(new ChartDataModel(80, "Crown Clat(22.68)"));
				sellingItemsChart.AddData(new ChartDataModel(70, "Lubran San"));
				sellingItemsChart.AddData(new ChartDataModel(67, "Abs Toyota"));
				sellingItemsChart.AddData(new ChartDataModel(66, "Gpps GP"));
				SellingItemChartModel = sellingItemsChart;
			}
			else if (SelectedSalesPerson == Filters[1])
			{
				KpiModel = new KpiModel()
				{
					YTDSales = new KpiModel.KPISalesModel()
					{
						TotalSalesAmount = 98686779m,
						SalesPercentage = 60.00m
					},
					MTDSales = new KpiModel.KPISalesModel()
					{
						TotalSalesAmount = 657886m,
						SalesPercentage = 42.00m
					}
				};
				YtdSalesProgress = 0.6;
				MtdSalesProgress = 0.42;

				var customerChart = new ChartModel
				{
					Title = "Top 5 Customers"
				};
				customerChart.AddData(new ChartDataModel(200, "Microchips"));
				customerChart.AddData(new ChartDataModel(170, "Mashina Corporation"));
				customerChart.AddData(new ChartDataModel(155, "JGears Training"));
				customerChart.AddData(new ChartDataModel(145, "SG Electronics"));
				customerChart.AddData(new ChartDataModel(140, "Star Company"));
				CustomerChartModel = customerChart;

				var sellingItemsChart = new ChartModel
				{
					Title = "Top 5 Best Selling Items",
					Interval = 20
				};
				sellingItemsChart.AddData(new ChartDataModel(80, "Printer Label"));
				sellingItemsChart.AddData(new ChartDataModel(78, "Memory Chip"));
				sellingItemsChart.AddData(new ChartDataModel(70, "SLR M-CAM 40C"));
				sellingItemsChart.AddData(new ChartDataModel(51, "Gigabit Network Card"));
				sellingItemsChart.AddData(new ChartDataModel(40, "Motherboard BTX"));
				SellingItemChartModel = sellingItemsChart;
			}
			else
			{
				KpiModel = new KpiModel()
				{
					YTDSales = new KpiModel.KPISalesModel()
					{
						TotalSalesAmount = 65776869m,
						SalesPercentage = 77.00m
					},
					MTDSales = new KpiModel.KPISalesModel()
					{
						TotalSalesAmount = 784742m,
						SalesPercentage = 53.00m
					}
				};
				YtdSalesProgress = 0.77;
				MtdSalesProgress = 0.53;

				var customerChart = new ChartModel
				{
					Title = "Top 5 Customers"
				};
				customerChart.AddData(new ChartDataModel(180, "ADA Technologies"));
				customerChart.AddData(new ChartDataModel(150, "Linen Nest Shop"));
				customerChart.AddData(new ChartDataModel(120, "Aquent Systems"));
				customerChart.AddData(new ChartDataModel(100, "Maxi Teq"));
				customerChart.AddData(new ChartDataModel(80, "Parameter Technology"));
				CustomerChartModel = customerChart;

				var sellingItemsChart = new ChartModel
				{
					Title = "Top 5 Best Selling Items",
					Interval = 20
				};
				sellingItemsChart.AddData(new ChartDataModel(92, "KG Transfer Kit"));
				sellingItemsChart.AddData(new ChartDataModel(85, "WLAN Card"));
				sellingItemsChart.AddData(new ChartDataModel(77, "MicroATX"));
				sellingItemsChart.AddData(new ChartDataModel(71, "Motherboard BTX"));
				sellingItemsChart.AddData(new ChartDataModel(65, "SLR M-CAM 40C"));
				SellingItemChartModel = sellingItemsChart;
			}
		}
	}
}
