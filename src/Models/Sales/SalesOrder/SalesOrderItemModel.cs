/*
 * Holds one sales line item for binding and JSON transfer. Most settable properties raise
 * PropertyChanged, and JsonIgnore keeps temporary UI state and computed values out of serialized
 * output. Two copy constructors seed a line from an existing sales line or from a purchase
 * requisition line, filling in a missing currency, unit of measure or date with defaults. SetQty
 * turns the typed quantity text into Qty, and Recompute then derives currency, unit price, tax and
 * row total from the business partner. Two DTO classes flatten a line into a request shape and a
 * versioning shape.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.BusinessPartner.BusinessPartnerModel;
using DaltaLio.Models.Sales.PurchaseRequisition;
using Newtonsoft.Json;
using System;

namespace DaltaLio.Models.Sales.SalesOrder
{
    public class SalesOrderItemModel : HasNotifyPropertyChanged
    {
        #region Prop
        /// <summary>
        /// Backing fields. Newtonsoft serializes public members by default, so what reaches JSON is
        /// set by the attributes on the properties below.
        /// </summary>
        [JsonIgnore]
        int _tempId;
        [JsonIgnore]
        string _lineComment, _taxCode;
        [JsonIgnore]
        decimal? _taxRate;
        [JsonIgnore]
        decimal _itemTaxAmount, _discountRate, _discountAmount;
        [JsonIgnore]
        bool _isEdit, _isSelected;
        [JsonIgnore]
        string _itemCode, _itemName;
        [JsonIgnore]
        decimal _qty;
        [JsonIgnore]
        DateTime? _delDate, _createdAt, _requiredDate;
        [JsonIgnore]
        decimal _price, _unitPrice, _itemTotalPrice;
        [JsonIgnore]
        string _currency;
        [JsonIgnore]
        string _uomValue, _quoNo, _sONo, _dONo, _invNo, _proInvNo;
        [JsonIgnore]
        decimal _deliveryQty;
        [JsonIgnore]
        decimal? _openQty;
        /// <summary>
        /// Raw quantity text from entry. It starts at "0", which SetQty treats as no entry and
        /// turns into a quantity of 1.
        /// </summary>
        [JsonIgnore]
        private string _tempCreateQty = "0";
        public string CustomerName { get; set; }
        public int Id { get; set; }
        public int RowNumber { get; set; }
        [JsonIgnore]
        public int TempId { get { return _tempId; } set { _tempId = value; OnPropertyChanged("TempId"); } }

        #region Copy Page

        /// <summary>
        /// The sales-line copy constructor carries these values over from another line, except
        /// TaxRate.
        /// </summary>
        public string LineComment { get { return _lineComment; } set { _lineComment = value; OnPropertyChanged("LineComment"); } }

        public string TaxCode { get { return _taxCode; } set { _taxCode = value; OnPropertyChanged("TaxCode"); } }

        public decimal? TaxRate { get { return _taxRate; } set { _taxRate = value; OnPropertyChanged("TaxRate"); } }

        public decimal ItemTaxAmount { get { return _itemTaxAmount; } set { _itemTaxAmount = value; OnPropertyChanged("ItemTaxAmount"); } }

        public decimal DiscountRate { get { return _discountRate; } set { _discountRate = value; OnPropertyChanged("DiscountRate"); } }

        public decimal DiscountAmount { get { return _discountAmount; } set { _discountAmount = value; OnPropertyChanged("DiscountAmount"); } }

        #endregion

        /// <summary>
        /// IsEdit has no JsonIgnore and goes into JSON; IsSelected below is kept out.
        /// </summary>
        public bool IsEdit { get { return _isEdit; }  set { _isEdit = value; OnPropertyChanged("IsEdit"); } }
        [JsonIgnore]
        public bool IsSelected { get { return _isSelected; }  set { _isSelected = value; OnPropertyChanged("IsSelected"); } }

        public string ItemCode { get { return _itemCode; } set { _itemCode = value; OnPropertyChanged("ItemCode"); } }

        public string ItemName { get { return _itemName; }  set { _itemName = value; OnPropertyChanged("ItemName"); } }

        /// <summary>
        /// SetQty sets this from TempCreateQty, and Recompute uses it as the multiplier for Price.
        /// </summary>
        public decimal Qty { get { return _qty; } set { _qty = value; OnPropertyChanged("Qty"); } }
        [JsonIgnore]
        public string TempCreateQty { get { return _tempCreateQty; }  set { _tempCreateQty = value; OnPropertyChanged("TempCreateQty"); } }

        public DateTime? DelDate { get { return _delDate; } set { _delDate = value; OnPropertyChanged("DelDate"); } }

        public DateTime? CreatedAt { get { return _createdAt; }  set { _createdAt = value; OnPropertyChanged("CreatedAt"); } }

        public DateTime? RequiredDate { get { return _requiredDate; }  set { _requiredDate = value; OnPropertyChanged("RequiredDate"); } }

        public decimal Price { get { return _price; }  set { _price = value; OnPropertyChanged("Price"); } }

        public decimal UnitPrice { get { return _unitPrice; }  set { _unitPrice = value; OnPropertyChanged("UnitPrice"); } }

        public decimal ItemTotalPrice { get { return _itemTotalPrice; }  set { _itemTotalPrice = value; OnPropertyChanged("ItemTotalPrice"); } }

        public string Currency { get { return _currency; } set { _currency = value; OnPropertyChanged("Currency"); } }

        /// <summary>
        /// Reading never yields null or empty: both come back as SALES_DEFAULT_UOM, so JSON and the
        /// DTOs always carry a unit. The field itself keeps whatever was assigned.
        /// </summary>
        public string UomValue { 
            get 
            {
                return _uomValue == null || _uomValue == "" ? StringConstants.SALES_DEFAULT_UOM : _uomValue;
            } 
            set { _uomValue = value; OnPropertyChanged("UomValue");} }

        public string QuoNo { get { return _quoNo; }  set { _quoNo = value; OnPropertyChanged("QuoNo"); } }

        public string SONo { get { return _sONo; } set { _sONo = value; OnPropertyChanged("SONo"); } }

        public string DONo { get { return _dONo; } set { _dONo = value; OnPropertyChanged("DONo"); } }

        public string InvNo { get { return _invNo; } set { _invNo = value; OnPropertyChanged("InvNo"); } }

        public string ProInvNo { get { return _proInvNo; } set { _proInvNo = value; OnPropertyChanged("ProInvNo"); } }

        public decimal DeliveryQty { get { return _deliveryQty; }  set { _deliveryQty = value; OnPropertyChanged("DeliveryQty"); } }

        public decimal? OpenQty { get { return _openQty; } set { _openQty = value; OnPropertyChanged("OpenQty"); } }

        public string Unit { get; set; }

        public string Text { get; set; }

        public string CostingCode { get; set; }

        public string CostingCode2 { get; set; }

        public string CostingCode3 { get; set; }

        public string CostingCode4 { get; set; }

        public string CostingCode5 { get; set; }

        public int Incoterms { get; set; }

        public bool HasDocStatus { get; set; }

        public string SalesUnit { get; set; }

        public decimal DiscountPercentPerRow { get; set; }

        public decimal RowTotal { get; set; }

        public string WarehouseCode { get; set; }

        public string SerialNumber { get; set; }

        public string AccountCode { get; set; }

        public string CustomerNo { get; set; }

        public string ProjectCode { get; set; }

        public string TaxDefinition { get; set; }

        public string FreeText { get; set; }

        public int ShippingMethod { get; set; }

        public decimal RemainingOpenQuantity { get; set; }

        #region Calc

        /// <summary>
        /// Takes the first non-null of SONo, DONo and QuoNo. Example: SONo null, DONo "D1" and
        /// QuoNo "Q1" give "D1". An empty SONo is not null, so it is returned as "" even when DONo
        /// is set.
        /// </summary>
        [JsonIgnore]
        public string CopyFromSalesNo
        {
            get
            {
                return SONo ?? (DONo ?? (QuoNo ?? null));
            }
        }

        /// <summary>
        /// Here null and empty both count as absent, unlike the null-only chain in CopyFromSalesNo.
        /// </summary>
        [JsonIgnore]
        public bool HasSO => SONo != "" && SONo != null;
        [JsonIgnore]
        public bool HasDO => DONo != "" && DONo != null;
        [JsonIgnore]
        public bool HasInvNo => InvNo != "" && InvNo != null;
        [JsonIgnore]
        public bool HasProInvNo => ProInvNo != "" && ProInvNo != null;

        /// <summary>
        /// Example: TaxCode "T1" with TaxRate 6 gives "T1 - 6.00%". A null rate gives just the
        /// code, and a null code with a rate gives " - 6.00%".
        /// </summary>
        [JsonIgnore]
        public string TaxCodeDescription
        {
            get
            {
                return TaxCode + (TaxRate == null? "" : " - " + TaxRate?.ToString("0.00") + "%");
            }
        }

        #endregion

        #endregion

        #region Contructor

        public SalesOrderItemModel()
        {

        }

        /// <summary>
        /// Copies a sales line, and each setter raises PropertyChanged. A missing currency becomes
        /// DEFAULT_CURRENCY, and a missing delivery or required date becomes the current local
        /// time. Price, TaxRate, TempId, CustomerName, IsEdit and other members not assigned here
        /// stay at their defaults.
        /// </summary>
        public SalesOrderItemModel(SalesOrderItemModel itemModel)
        {
            this.Id = itemModel.Id;
            this.ItemCode = itemModel.ItemCode;
            // The quantity is copied as is, fractions included.
            this.Qty = itemModel.Qty;
            this.UnitPrice = itemModel.UnitPrice;
            this.Currency = itemModel.Currency == null ? StringConstants.DEFAULT_CURRENCY : itemModel.Currency;
            this.LineComment = itemModel.LineComment;
            this.DelDate = itemModel.DelDate == null ? DateTime.Now : itemModel.DelDate;
            this.ItemName = itemModel.ItemName;
            // Reading itemModel.UomValue already substitutes SALES_DEFAULT_UOM for null or empty,
            // so the copied unit is never blank.
            this.UomValue = itemModel.UomValue == "" ? StringConstants.SALES_DEFAULT_UOM : itemModel.UomValue;
            this.TaxCode = itemModel.TaxCode;
            this.DiscountAmount = itemModel.DiscountAmount;
            this.DiscountRate = itemModel.DiscountRate;
            this.ItemTaxAmount = itemModel.ItemTaxAmount;
            this.ItemTotalPrice = itemModel.ItemTotalPrice;
            this.RequiredDate = itemModel.RequiredDate == null ? DateTime.Now : itemModel.RequiredDate;
            this.QuoNo = itemModel.QuoNo;
            this.SONo = itemModel.SONo;
            this.DONo = itemModel.DONo;
            this.ProInvNo = itemModel.ProInvNo;
            this.InvNo = itemModel.InvNo;

        }

        /// <summary>
        /// Unlike the sales-line copy, a null DelDate stays null here, and tax, discount and
        /// document numbers are not set. A null ItemUom is stored as null but still reads back as
        /// SALES_DEFAULT_UOM.
        /// </summary>
        public SalesOrderItemModel(PurchaseRequisitionItemModel itemModel)
        {
            this.Id = itemModel.Id;
            this.ItemCode = itemModel.ItemCode;
            this.Qty = itemModel.Qty;
            this.UnitPrice = itemModel.UnitPrice;
            this.Currency = itemModel.Currency == null ? StringConstants.DEFAULT_CURRENCY : itemModel.Currency;
            this.LineComment = itemModel.LineComment;
            this.DelDate = itemModel.DelDate;
            this.ItemName = itemModel.ItemName;
            this.UomValue = itemModel.ItemUom == "" ? StringConstants.SALES_DEFAULT_UOM : itemModel.ItemUom;
            this.RequiredDate = itemModel.RequiredDate == null ? DateTime.Now : itemModel.RequiredDate;
            this.ItemTotalPrice = itemModel.ItemTotalPrice;
        }

        #endregion

        #region Func

        /// <summary>
        /// Falls back to 1: "0", null and "" give 1 without parsing, and so does text that
        /// decimal.Parse rejects under the current culture. Other text is used as parsed, so "0.00"
        /// and "-3" give 0 and -3.
        /// </summary>
        public void SetQty()
        {
            if (TempCreateQty == "0" || TempCreateQty == null || TempCreateQty == "")
            {
                Qty = 1;
                return;
            }
            try
            {
                Qty = decimal.Parse(TempCreateQty);
            }
            catch (Exception)
            {
                Qty = 1;
            }
        }

        /// <summary>
        /// Currency takes the currency argument whenever it is not null, the omitted argument
        /// included. It uses bp.Currency and then DEFAULT_CURRENCY only for an explicit null. For a
        /// new line only, with Price 10, UnitPrice 12, Qty 3 and TaxPercent 6: Price and UnitPrice
        /// become 12, ItemTotalPrice 36 and ItemTaxAmount 2.16. DiscountRate and DiscountAmount do
        /// not enter the figures.
        /// </summary>
        public void Recompute(BusinessPartnerModel bp, bool isNewItem, string currency = "")
        {
            this.Currency = currency ?? bp?.Currency ?? StringConstants.DEFAULT_CURRENCY;
            
            // Existing lines keep their prices, tax and totals; only the currency is refreshed.
            if (!isNewItem) {
                return;
            }

            // Price is raised to UnitPrice when lower, so the totals are never taken below the
            // stored unit price.
            if (this.Price < this.UnitPrice) {
                this.Price = this.UnitPrice;
            }

            // Without a partner, the row total and tax are zero, TaxCode becomes "", and UnitPrice
            // is still overwritten by Price.
            decimal rowTotalBeforeDiscount = bp == null ? decimal.Zero : this.Price * this.Qty;
            decimal itemTaxAmount = bp == null ? decimal.Zero : (bp.TaxPercent * rowTotalBeforeDiscount) / 100;

            this.UnitPrice = this.Price; 
            // The partner's TaxCode wins, then VatGroup, then "".
            this.TaxCode = bp?.TaxCode ?? bp?.VatGroup ?? "";
            this.ItemTaxAmount = itemTaxAmount;
            this.ItemTotalPrice = rowTotalBeforeDiscount;
        }

        #endregion
    }

    /// <summary>
    /// Request shape for a line: Qty goes out as Quantity and LineComment as Remarks. UomValue is
    /// read through the model's getter, so it is never blank.
    /// </summary>
    public class SalesOrderItemApplicationRequestDto
    {
        #region Prop
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal Quantity { get; set; }
        public DateTime? DelDate { get; set; }
        public string Remarks { get; set; }
        public string UomValue { get; set; }
        #endregion

        public SalesOrderItemApplicationRequestDto()
        {

        }

        public SalesOrderItemApplicationRequestDto(SalesOrderItemModel itemModel)
        {
            this.ItemCode = itemModel.ItemCode;
            this.ItemName = itemModel.ItemName;
            this.UnitPrice = itemModel.UnitPrice;
            this.Quantity = itemModel.Qty;
            this.DelDate = itemModel.DelDate;
            this.Remarks = itemModel.LineComment;
            this.UomValue = itemModel.UomValue;
        }
    }

    public class SalesOrderItemVersioningDto
    {
        #region Prop
        public string ItemCode { get; set; }
        public string Description { get; set; }
        public string UnitPrice { get; set; }
        public string Quantity { get; set; }
        public string TaxCode { get; set; }
        public string DelDate { get; set; }
        public string Remarks { get; set; }
        public string UOM { get; set; }
        #endregion

        /// <summary>
        /// Every field but TaxCode starts as "". TaxCode stays null here, and the model constructor
        /// does not set it either.
        /// </summary>
        public SalesOrderItemVersioningDto()
        {
            this.ItemCode = "";
            this.Description = "";
            this.UnitPrice = "";
            this.Quantity = "";
            this.DelDate = "";
            this.Remarks = "";
            this.UOM = "";
        }

        public SalesOrderItemVersioningDto(SalesOrderItemModel itemModel)
        {
            this.ItemCode = itemModel.ItemCode;
            this.Description = itemModel.ItemName;
            // decimal and DateTime ToString use the current culture, so the same line can give
            // different text on differently set devices. A null DelDate becomes "".
            this.UnitPrice = itemModel.UnitPrice.ToString();
            this.Quantity = itemModel.Qty.ToString();
            this.DelDate = itemModel.DelDate?.ToString() ?? "";
            this.Remarks = itemModel.LineComment;
            this.UOM = itemModel.UomValue;
        }
    }
}
