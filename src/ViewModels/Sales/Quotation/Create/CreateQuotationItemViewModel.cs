/*
 * Wraps one quotation line item for editing on top of the shared sales item view model. The
 * constructor and UpdateSalesOrderItem seed the base's price and quantity state from a
 * SalesOrderItemModel through InitializeItemAmounts. UpdateQuo copies the edited amounts and
 * selections back onto that model.
 */
using System;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using DaltaLio.RestApiClient;
using DaltaLio.Services;
using DaltaLio.ViewModels.Sales.Transaction;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.Models.Dtos;
using DaltaLio.Repository.Sales;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.Quotation.Create
{
    public class CreateQuotationItemViewModel
        : CreateSalesItemViewModel<SalesOrderItemModel>
    {
        private DateTime _deliveryDate;
        public DateTime DeliveryDate
        {
            get { return _deliveryDate; }
            set => SetProperty(ref _deliveryDate, value);
        }
        public CreateQuotationItemViewModel(SalesOrderItemModel itemModel) : base(itemModel)
        {
            // Seeds the editable amounts from the item's own UnitPrice and Qty.
            InitializeItemAmounts(itemModel, itemModel.UnitPrice, itemModel.Qty);
        }
        public void UpdateSalesOrderItem(SalesOrderItemModel salesOrderItemModel, decimal? price, decimal? quantity = null)
        {
            UpdateSalesOrderItem(salesOrderItemModel);
            // The model is swapped in first, so the amounts are computed against the new item. A
            // null quantity is passed through as given.
            InitializeItemAmounts(salesOrderItemModel, price, quantity);
        }

        /// <summary>
        /// SelectedUOM and SelectedTaxCode must be set before this is called, because their
        /// FilterKey is read without a null check.
        /// </summary>
        public void UpdateQuo()
        {
            SalesOrderItemModel.Qty = Quantity;
            SalesOrderItemModel.UnitPrice = Price;
            SalesOrderItemModel.UomValue = SelectedUOM.FilterKey;
            SalesOrderItemModel.TaxCode = SelectedTaxCode.FilterKey;
            SalesOrderItemModel.ItemTaxAmount = TaxCodeAmount;
            SalesOrderItemModel.DiscountAmount = ItemDiscountAmount;
            SalesOrderItemModel.DiscountRate = ItemDiscountPercent;
            // TotalAmount is copied as the base last computed it; nothing is recomputed here.
            SalesOrderItemModel.ItemTotalPrice = TotalAmount;  
        }
    }
}
