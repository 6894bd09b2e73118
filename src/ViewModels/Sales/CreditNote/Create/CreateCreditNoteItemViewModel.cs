/*
 * Wraps a credit note line item for the create screen and works out its amounts from the model's
 * unit price and quantity when built.
 */
using DaltaLio.Models.Sales.CreditNote.Create;
using DaltaLio.ViewModels.Sales.Transaction;

namespace DaltaLio.ViewModels.Sales.CreditNote.Create
{
    public class CreateCreditNoteItemViewModel : CreateSalesItemViewModel<CreditNoteItemModel>
    {
        public CreateCreditNoteItemViewModel(CreditNoteItemModel itemModel) : base(itemModel)
        {
            InitializeItemAmounts(itemModel, itemModel.UnitPrice, itemModel.Qty);
        }

        public void UpdateSalesOrderItem(CreditNoteItemModel salesOrderItemModel, decimal? price, decimal? quantity = null)
        {
            UpdateSalesOrderItem(salesOrderItemModel);
            // Runs after the base update, so the amounts are worked out against the newly assigned
            // item model rather than the previous one.
            InitializeItemAmounts(salesOrderItemModel, price, quantity);
        }
    }
}
