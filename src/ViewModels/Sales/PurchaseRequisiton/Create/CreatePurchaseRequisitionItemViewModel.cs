/*
 * Edits a single sales order item that is being added to a purchase requisition, writing every
 * property change straight into the wrapped SalesOrderItemModel. The UomValue, Quantity, UnitPrice
 * and RequiredDate setters push their values into that model, and Quantity and UnitPrice also
 * recompute ItemTotalPrice. UpdateSalesOrderItem loads an item and assigns SalesOrderItemModel
 * first, because every other setter dereferences it. The header's required date is the default
 * delivery date for new items.
 */
using System;
using System.Collections.ObjectModel;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.PurchaseRequisition;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.ViewModels.Sales.PurchaseRequisiton.Create
{
    public class CreatePurchaseRequisitionItemViewModel : BaseViewModel
    {
        //PR REQ
        SalesOrderItemModel _salesOrderItemModel;
        DateTime _requiredDate;
        /// <summary>
        /// Replaced by the constructor's headerRequiredDate; later UpdateSalesOrderItem calls with
        /// isNewItem true use it.
        /// </summary>
        DateTime _headerRequiredDate = DateTime.Now;

        string _uomValue = StringConstants.SALES_DEFAULT_UOM;

        decimal _unitPrice, _quantity;
        FilterModel _supplierModel;

        public ObservableCollection<SupplierModel> Suppliers { get; set; }

        public SalesOrderItemModel SalesOrderItemModel
        {
            get => _salesOrderItemModel;
            set => SetProperty(ref _salesOrderItemModel, value);
        }

        public DateTime RequiredDate
        {
            get => _requiredDate;
            set
            {
                SetProperty(ref _requiredDate, value);
                // Requires SalesOrderItemModel to be set, since the date is mirrored into its
                // DelDate.
                SalesOrderItemModel.DelDate = _requiredDate;
            }
        }

        public string UomValue
        {
            get => _uomValue;
            set
            {
                SetProperty(ref _uomValue, value);
                // The property keeps the raw text, but a null or empty value is stored in the
                // model as the default UOM.
                SalesOrderItemModel.UomValue = _uomValue == null || _uomValue == "" ? StringConstants.SALES_DEFAULT_UOM : _uomValue;
            }
        }

        public decimal UnitPrice
        {
            get => _unitPrice;
            set
            {
                SetProperty(ref _unitPrice, value);
                SalesOrderItemModel.UnitPrice = value;
                // Recomputes the line total with the current Quantity, e.g. 4 × 2.50 = 10.00.
                SetTotalAmount();
            }
        }

        public decimal Quantity
        {
            get => _quantity;
            set
            {
                SetProperty(ref _quantity, value);
                SalesOrderItemModel.Qty = _quantity;
                // Recomputes the line total with the current UnitPrice.
                SetTotalAmount();
            }
        }

        public FilterModel SupplierModel
        {
            get => _supplierModel;
            set => SetProperty(ref _supplierModel, value);
        }

        public CreatePurchaseRequisitionItemViewModel(DateTime headerRequiredDate, SalesOrderItemModel item)
        {
            Suppliers = new ObservableCollection<SupplierModel>();

            // Called with isNewItem false, so an existing DelDate on the item is kept.
            UpdateSalesOrderItem(item, false);
            _headerRequiredDate = headerRequiredDate;
        }

        public void UpdateSalesOrderItem(SalesOrderItemModel selectedItem, bool isNewItem = true)
        {
            SalesOrderItemModel = selectedItem;

            // A null UOM falls back to the default before the setter runs.
            UomValue = selectedItem.UomValue ?? StringConstants.SALES_DEFAULT_UOM;
            // A zero quantity becomes 1. Quantity is set before UnitPrice, so the total is
            // computed twice, and the second pass uses both new values. For example, Qty 0 and
            // price 5 give 1 × 5 = 5.
            Quantity = selectedItem.Qty == 0 ? 1 : selectedItem.Qty;
            UnitPrice = selectedItem.UnitPrice;

            if (isNewItem)
            {
                RequiredDate = _headerRequiredDate;
            }
            else
            {
                // An existing item keeps its own DelDate and falls back to the header date only
                // when DelDate is null.
                RequiredDate = selectedItem.DelDate ?? _headerRequiredDate;
            }
        }

        void SetTotalAmount()
        {
            // The result goes into the shared item model, so whoever holds that model sees the
            // updated total.
            SalesOrderItemModel.ItemTotalPrice = Quantity * UnitPrice;
        }
    }
}
