/*
 * Two thin view models share the item editing logic of CreateSalesItemViewModel, one for invoice
 * items and one for sales order items. Each seeds its amounts from the item's own unit price and
 * quantity when constructed. On update, each first applies the base update and then recomputes the
 * amounts from the given price and optional quantity.
 */
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Sales.Transaction;

namespace DaltaLio.ViewModels.Sales.SalesOrder.Create
{
    public class CreateInvoiceItemViewModel : CreateSalesItemViewModel<InvoiceItemModel>
    {
        public CreateInvoiceItemViewModel(InvoiceItemModel itemModel)
            : base(itemModel)
        {
            InitializeItemAmounts(itemModel, itemModel.UnitPrice, itemModel.Qty);
        }

        public void UpdateSalesOrderItem(InvoiceItemModel salesOrderItemModel,
            decimal? price, decimal? quantity = null)
        {
            UpdateSalesOrderItem(salesOrderItemModel);
            InitializeItemAmounts(salesOrderItemModel, price, quantity);
        }
    }

    public class CreateSalesOrderItemViewModel : CreateSalesItemViewModel<SalesOrderItemModel>
    {
        public CreateSalesOrderItemViewModel(SalesOrderItemModel itemModel)
            : base(itemModel)
        {
            InitializeItemAmounts(itemModel, itemModel.UnitPrice, itemModel.Qty);
        }

        public void UpdateSalesOrderItem(SalesOrderItemModel salesOrderItemModel, 
            decimal? price, decimal? quantity = null)
        {
            UpdateSalesOrderItem(salesOrderItemModel);
            InitializeItemAmounts(salesOrderItemModel, price, quantity);
        }
    }
}
