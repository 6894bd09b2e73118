/*
 * Backs the editor for one sales order line item. Each input setter writes its value into the
 * wrapped item model. The setters for price, quantity, discount percent and tax code also rerun
 * Recalculate, so subtotal, discount, total and tax stay in step. OnLoadItems fetches tax codes
 * from the business partner repository, fills the tax code, unit and account code lists, and picks
 * entries matching the item's stored keys, which fires those same setters. The setters read
 * SalesOrderItemModel, so the constructor or UpdateSalesOrderItem must set it first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Filter;
using DaltaLio.Models.Sales.BusinessPartner.Create;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Repository.Sales;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.ViewModels.Sales.Transaction
{
    /// <summary>
    /// Generic over the item type, so subtypes of SalesOrderItemModel share the same calculation
    /// and write-through logic.
    /// </summary>
    public class CreateSalesItemViewModel<I> : BaseViewModel where I : SalesOrderItemModel
    {
        #region variables

        BusinessPartnerRepository _businessPartnerRepository;
        I _oldITemModel;
        I _salesOrderItemModel;
        FilterModel _selectedTaxCode;
        FilterModel _selectedUOM;
        FilterModel _selectedAccountCode;
        decimal _price;
        decimal _quantity;
        decimal _taxCodeRate;
        decimal _taxCodeAmount;
        decimal _subtotalAmount;
        decimal _itemDiscountAmount;
        decimal _totalAmount;
        decimal _itemDiscountPercent;

        /// <summary>
        /// Receives Loading, then Success or Error, from OnLoadItems; when it is null the load runs
        /// without notifying anyone.
        /// </summary>
        public Action<ResourceClient<object>> GetActions;

        public ObservableCollection<FilterModel> TaxCodes = new ObservableCollection<FilterModel>();
        public ObservableCollection<FilterModel> Uoms = new ObservableCollection<FilterModel>();
        public ObservableCollection<FilterModel> AccountCodes = new ObservableCollection<FilterModel>();

        public I SalesOrderItemModel
        {
            get { return _salesOrderItemModel; }
            set { SetProperty(ref _salesOrderItemModel, value); }
        }

        public FilterModel SelectedTaxCode { 
        
            get { return _selectedTaxCode; }
            set
            {
                SetProperty(ref _selectedTaxCode, value);
                SalesOrderItemModel.TaxCode = _selectedTaxCode.FilterKey;
                // The rate comes from the tagged tax code model; any other tag gives zero, and
                // then Recalculate makes the tax zero. Recalculate must run after the rate is set
                // so the tax uses the new rate.
                TaxCodeRate = (value.ObjectTag as BusinessPartnerTaxCodeModel)?.Rate ?? decimal.Zero;
                Recalculate();
            }
        }
        public FilterModel SelectedUOM { 
            get { return _selectedUOM; }
            set
            {
                SetProperty(ref _selectedUOM, value);
                SalesOrderItemModel.UomValue = _selectedUOM.FilterKey;
            }
        }
        public FilterModel SelectedAccountCode { 
            get { return _selectedAccountCode; }
            set
            {
                SetProperty(ref _selectedAccountCode, value);
                SalesOrderItemModel.AccountCode = _selectedAccountCode.FilterKey;
            }
        }

        public decimal Price { 

            get { return _price; }
            set
            {
                SetProperty(ref _price, value);
                SalesOrderItemModel.UnitPrice = value;
                Recalculate();
            }
        }
        public virtual decimal Quantity
        {
            get { return _quantity; }
            set
            {
                SetProperty(ref _quantity, value);
                SalesOrderItemModel.Qty = _quantity;
                Recalculate();
            }
        }
        /// <summary>
        /// Setting this alone does not recalculate; only the SelectedTaxCode setter refreshes the
        /// amounts after changing the rate.
        /// </summary>
        public decimal TaxCodeRate { 
            
            get { return _taxCodeRate; }
            set
            {
                SetProperty(ref _taxCodeRate, value);
            }
        }
        public decimal TaxCodeAmount { 
            
            get { return _taxCodeAmount; }
            set
            {
                SetProperty(ref _taxCodeAmount, value);
                SalesOrderItemModel.ItemTaxAmount = value;
            }
        }
        /// <summary>
        /// Only kept on the view model; unlike the other amounts it is not copied into the item
        /// model.
        /// </summary>
        public decimal SubTotalAmount { 
            
            get { return _subtotalAmount; }
            set
            {
                SetProperty(ref _subtotalAmount, value);
            }
        }
        public decimal ItemDiscountAmount {
                        
            get { return _itemDiscountAmount; }
            set
            {
                SetProperty(ref _itemDiscountAmount, value);
                SalesOrderItemModel.DiscountAmount = value;
            }
        }
        public decimal TotalAmount { 
            
            get { return _totalAmount; }
            set
            {
                SetProperty(ref _totalAmount, value);
                SalesOrderItemModel.ItemTotalPrice = value;
            }
        }
        public decimal ItemDiscountPercent { 
            
            get { return _itemDiscountPercent; }
            set {
                SetProperty(ref _itemDiscountPercent, value);
                SalesOrderItemModel.DiscountRate = value;
                Recalculate();
            }
        }
        
        #endregion

        public CreateSalesItemViewModel(I itemModel)
        {
            _businessPartnerRepository = new BusinessPartnerRepository();
            // Marks the wrapped item as being edited before it becomes the bound model.
            itemModel.IsEdit = true;
            SalesOrderItemModel = itemModel;
        }

        /// <summary>
        /// Swaps in a new item model but keeps TempId, DelDate and Currency from the previous one.
        /// TempId is what the parent's OnEditItem uses to find the row to replace. The cached
        /// amounts are not pushed into the new model here.
        /// </summary>
        public void UpdateSalesOrderItem(I itemModel)
        {
            itemModel.TempId = SalesOrderItemModel.TempId;
            itemModel.IsEdit = true;
            itemModel.DelDate = SalesOrderItemModel.DelDate;
            itemModel.Currency = SalesOrderItemModel.Currency;
            SalesOrderItemModel = itemModel;
        }

        /// <summary>
        /// An explicit price wins over the model's UnitPrice and is rounded to two decimals with
        /// banker's rounding, so 12.345 becomes 12.34. Quantity defaults to 1, and the discount
        /// rate comes from the passed model. Each of these setters recalculates.
        /// </summary>
        public void InitializeItemAmounts(I salesOrderItemModel, decimal? price, decimal? quantity)
        {
            //For Editing
            Price = Math.Round(price != null ? (decimal)price : salesOrderItemModel.UnitPrice ,2);
            Quantity = (decimal)(quantity != null ? quantity : 1);
            ItemDiscountPercent = salesOrderItemModel.DiscountRate;

            // Copies the cached tax values straight into the current model. A model swapped in by
            // UpdateSalesOrderItem would otherwise lack them, because the tax setters ran against
            // the old one.
            if (SelectedTaxCode != null)
            {
                SalesOrderItemModel.TaxCode = SelectedTaxCode.FilterKey;
                SalesOrderItemModel.ItemTaxAmount = TaxCodeAmount;
            }
            SalesOrderItemModel.DiscountAmount = ItemDiscountAmount;
        }

        /// <summary>
        /// Each step uses the one before it, so the order matters. The tax is charged on the
        /// discounted total. Example: quantity 3 at price 10 with 5% discount gives subtotal 30,
        /// discount 1.5 and total 28.5; a 12% rate then gives tax 3.42.
        /// </summary>
        public virtual void Recalculate()
        {
            SubTotalAmount = Quantity * Price;
            ItemDiscountAmount = ItemDiscountPercent / 100 * SubTotalAmount;
            TotalAmount = SubTotalAmount - ItemDiscountAmount;
            TaxCodeAmount = TotalAmount * (TaxCodeRate / 100); 
        }

        /// <summary>
        /// Runs as async void, so callers cannot await it; the outcome is reported only through
        /// GetActions.
        /// </summary>
        public async void OnLoadItems()
        {
            GetActions?.Invoke(ResourceClient<object>.Loading());

            try
            {
                BaseResponse<List<BusinessPartnerTaxCodeModel>> response = await _businessPartnerRepository.GetTaxCodeList();
                TaxCodes.Clear();

                TaxCodes.AddRange(response.Data);
                // The setter runs only when PreselectFirst returns an entry, and assigning it
                // triggers the rate lookup and recalculation.
                TaxCodes.PreselectFirst(SalesOrderItemModel.TaxCode)?.Apply(it =>
                {
                    SelectedTaxCode = it; 
                });
                // The unit list holds one fixed entry whose key and title are both "Unit".
                Uoms.AddRange(new List<FilterModel>()
                {
                    new FilterModel(){
                        FilterKey = "Unit",
                        FilterTitle = "Unit"
                    }
                });
                Uoms.PreselectFirst(SalesOrderItemModel.UomValue)?.Apply(it =>
                {
                    SelectedUOM = it;
                });

                // The account code list is given an empty list, so no entries are added.
                AccountCodes.AddRange(new List<FilterModel>());
                AccountCodes.PreselectFirst(SalesOrderItemModel.AccountCode)?.Apply(it =>
                {
                    SelectedAccountCode = it;
                });

                GetActions?.Invoke(ResourceClient<object>.Success(""));
            }
            catch (Exception ex)
            {
                // The exception message becomes the error state.
                GetActions?.Invoke(ResourceClient<object>.Error(ex.Message));
            }
        }
    }

}
