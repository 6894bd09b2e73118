/*
 * Wraps one SalesOrderItemModel in a bindable property. The constructor assigns through the
 * setter, so SetProperty handles the first value too.
 */
using System.Runtime.CompilerServices;

using DaltaLio.Helpers.Utilities;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.ViewModels.Sales.SalesOrder
{
    public class SalesOrderItemViewModel : BaseViewModel
	{
		private SalesOrderItemModel _salesOrderItemModel;

		public SalesOrderItemViewModel(SalesOrderItemModel salesOrderItemModel)
		{
			this.SalesOrderItemModel = salesOrderItemModel;
		}

		public SalesOrderItemModel SalesOrderItemModel
		{
			get => this._salesOrderItemModel;
			set => this.SetProperty(ref this._salesOrderItemModel, value);
		}
	}
}
