/*
 * Edits a single proforma invoice line. The constructor and UpdateSalesOrderItem both compute the
 * line's amounts through InitializeItemAmounts; the update first hands the new model to the base
 * and passes a null quantity unless one is given.
 */
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Sales.Transaction;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.ProfomaInvoice.Create
{
    public class CreateProformaInvoiceItemViewModel : CreateSalesItemViewModel<InvoiceItemModel>
    {
        public CreateProformaInvoiceItemViewModel(InvoiceItemModel itemModel) : base(itemModel)
        {
            InitializeItemAmounts(itemModel, itemModel.UnitPrice, itemModel.Qty);
        }

        public void UpdateSalesOrderItem(InvoiceItemModel salesOrderItemModel, decimal? price, decimal? quantity = null)
        {
            base.UpdateSalesOrderItem(salesOrderItemModel);
            InitializeItemAmounts(salesOrderItemModel, price, quantity);
        }
    }
}
