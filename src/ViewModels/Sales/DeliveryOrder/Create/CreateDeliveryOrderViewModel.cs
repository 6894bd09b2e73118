/*
 * Drives the delivery order create and edit form, plus a separate holder for order totals.
 * CreateDeliveryOrderViewModel uses the application id and the duplicate flag to decide whether to
 * start empty, load an existing order, or keep data copied from a sales order. It converts sales
 * order lines into delivery order lines in OrderManager.SalesItems, then saves through the
 * repository as a new order, an edited draft or a submitted draft. On success it broadcasts the
 * saved order over MessagingCenter. DeliveryOrderManager keeps subtotal, discount amount and
 * percent, tax and grand total in step with its item list.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.DeliveryOrder;
using DaltaLio.Models.Sales.DeliveryOrder.Create;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.Transaction;
using DaltaLio.Views.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;
using static DaltaLio.Helpers.Enums.NavigationMenuEnum;

namespace DaltaLio.ViewModels.Sales.DeliveryOrder.Create
{
    public class CreateDeliveryOrderViewModel : CreateSalesViewModel<DeliveryOrderApplicationModel, DeliveryOrderItemModel>
    {
        /// <summary>
        /// Created in the constructor; every load and save in this class goes through it.
        /// </summary>
        public Repository.Sales.DeliveryOrderRepository _deliveryOrderRepository;

        #region Constructors
        /// <summary>
        /// An empty or null applicationId means a new order. With duplicate true, an existing order
        /// is loaded and then saved as a new one, because LoadItemDetails clears the id.
        /// </summary>
        public CreateDeliveryOrderViewModel(string applicationId, bool duplicate)
        {
            _applicationId = applicationId;
            _isForDuplicate = duplicate;
            SalesModule = SalesModuleEnum.SalesTypeModuleEnum.DO;
            _deliveryOrderRepository = new Repository.Sales.DeliveryOrderRepository();

            // The only extra entry in the more-options menu here is copying from a sales order.
            SetupMoreOptionsMenu(new List<MoreOptionsKeyEnum> { MoreOptionsKeyEnum.COPY_FROM_SALES_ORDER }, 200);
        }

        #endregion

        #region Functions Override
        /// <summary>
        /// After the base fields are set, the loaded order's DocItems become editable lines; a null
        /// model or item list adds nothing.
        /// </summary>
        public override void InitFields()
        {
            base.InitFields();
            OnAddMultipleSalesItems(ApplicationModel?.DocItems);
        }

        /// <summary>
        /// Builds the application from the sales order and lets the base copy the rest.
        /// _copyToDataObject is then cleared so that later line additions no longer stamp the sales
        /// order number or due date from the copy.
        /// </summary>
        public void CopyToData(SalesOrderModel orderModel)
        {
            ApplicationModel = new DeliveryOrderApplicationModel(orderModel);
            base.CopyToData(orderModel);

            _copyToDataObject = null;
        }

        public void CopyToData(DeliveryOrderModel orderModel)
        {
            ApplicationModel = new DeliveryOrderApplicationModel(orderModel);
            base.CopyToData(orderModel);

            _copyToDataObject = null;
        }
        public override void OnAddMultipleSalesItems(List<SalesOrderItemModel> items, bool isNewItems)
        {
            OnAddMultipleSalesItems<SalesOrderItemModel>(items, isNewItems);
        }

        /// <summary>
        /// Only SalesOrderItemModel elements are converted; any other element type leaves
        /// deliveryItemModel null and is skipped. Null or empty input returns before EmptyItems is
        /// cleared and totals are recomputed.
        /// </summary>
        public void OnAddMultipleSalesItems<I>(List<I> items, bool isNewItems = false)
        {
            if (items == null || items.Count == 0) { return; }

            foreach (I item in items)
            {
                // Each new line gets a TempId one past the last line's TempId, or 0 when the list
                // is empty. For example, if the lines end at TempId 4, the next two get 5 and 6.
                int latestIndex = OrderManager.SalesItems.Count > 0 ? OrderManager.SalesItems.Last().TempId + 1 : 0;
                DeliveryOrderItemModel deliveryItemModel = null;

                if (item is SalesOrderItemModel)
                {
                    (item as SalesOrderItemModel)?.Apply(item =>
                    {
                        deliveryItemModel = new DeliveryOrderItemModel(item);
                    });
                }
                deliveryItemModel?.Apply(item =>
                {
                    item.IsEdit = true;
                    item.TempId = latestIndex;
                    // While copying, the line records the source order's ReferenceNo, or an empty
                    // string if the copied object is not a SalesOrderModel.
                    if (_copyToDataObject != null)
                    {
                        item.SONo = (_copyToDataObject as SalesOrderModel)?.ReferenceNo ?? "";
                    }
                    // New, duplicated or copied lines take the header's due date as their delivery
                    // date; lines loaded for editing keep their own.
                    if (isNewItems || _isForDuplicate || _copyToDataObject != null)
                    {
                        item.DelDate = ApplicationModel.DocDueDate;
                    }
                    // Each line is recomputed with the selected business partner and the header
                    // currency before it joins the list.
                    item.Recompute(BusinessPartnerModel, isNewItems, ApplicationModel.Currency);
                    OrderManager.SalesItems.Add(item);
                });
            }

            EmptyItems = false;
            OrderManager.Recompute();
        }

        /// <summary>
        /// With no id, a blank application is created and nothing is loaded. When copied data is
        /// present, the server load is skipped so the copy is kept.
        /// </summary>
        public async void OnLoadItem()
        {
            if (_applicationId == "" || _applicationId == null)
            {
                ApplicationModel = new DeliveryOrderApplicationModel();
                return;
            }

            if (_copyToDataObject == null)
            {
                await OnLoadItemAsync();
            }
        }
        /// <summary>
        /// Duplicating clears the id after the load, so ProcessApplication treats the save as a new
        /// order. The three dates are copied from the server only when editing, so a duplicate
        /// keeps the dates set by the DeliveryOrderApplicationModel constructor.
        /// </summary>
        protected override async Task LoadItemDetails()
        {
            BaseResponse<DeliveryOrderModel> resp = await _deliveryOrderRepository.GetDeliveryOrderById(_applicationId);

            ApplicationModel = new DeliveryOrderApplicationModel(resp.Data);

            if (_isForDuplicate)
            {
                _applicationId = "";
            }
            else
            {
                ApplicationModel.PostingDate = resp.Data.PostingDate;
                ApplicationModel.DocDate = resp.Data.DocDate;
                ApplicationModel.DocDueDate = resp.Data.DocDueDate;
            }
        }

        protected override void OnSaveDraft()
        {
            ProcessApplication(isDraft: true);
        }

        protected override void OnSubmitOrder()
        {
            ProcessApplication();
        }
        /// <summary>
        /// The empty-list check runs before the busy check. The id selects the call: an empty id
        /// creates the order, otherwise a draft save edits the draft, and anything else submits it.
        /// Success is reported before ItemDate is defaulted to PostingDate. Any exception is
        /// reported with its message, and IsBusy is reset on both paths.
        /// </summary>
        private async void ProcessApplication(bool isDraft = false)
        {
            if (OrderManager.SalesItems.Count == 0)
            {
                SubmitActions.Invoke(ResourceClient<object>.Error("Please select an item to continue."));
                return;
            }

            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            SubmitActions.Invoke(ResourceClient<object>.Loading());

            try
            {
                SalesOrderApplicationModel so = GetRequestDTO(isDraft);
                BaseResponse<DeliveryOrderModel> applyResp = new BaseResponse<DeliveryOrderModel>();

                if (_applicationId == "")
                {
                    applyResp = await _deliveryOrderRepository.ApplyDeliveryOrder(so);
                }
                else if (isDraft)
                {
                    applyResp = await _deliveryOrderRepository.EditDraftDeliveryOrder(_applicationId, so);
                }
                else
                {
                    applyResp = await _deliveryOrderRepository.SubmitDraftDeliveryOrder(_applicationId, so);
                }

                SubmitActions.Invoke(ResourceClient<object>.Success(applyResp.Data, applyResp.Message));
                applyResp.Data.ItemDate ??= applyResp.Data.PostingDate;

                // New orders are announced on CreateDOChanges; edits and submissions are announced
                // on UpdateDODetailChanges.
                if (_applicationId == "")
                {
                    MessagingCenter.Send<BaseViewModel, DeliveryOrderModel>(this, "CreateDOChanges", applyResp.Data);
                } 
                else
                {
                    MessagingCenter.Send<BaseViewModel, DeliveryOrderModel>(this, "UpdateDODetailChanges", applyResp.Data);
                }
                
            }
            catch (Exception ex)
            {
                SubmitActions.Invoke(ResourceClient<object>.Error(ex.Message));
            }
            IsBusy = false;
        }
        /// <summary>
        /// BuildRequestDTO runs before the request is copied from ApplicationModel. A missing
        /// address gives an empty ship-to code, a missing contact gives 0, and the delivery date is
        /// the header due date.
        /// </summary>
        private SalesOrderApplicationModel GetRequestDTO(bool isDraft)
        {
            BuildRequestDTO();

            return new SalesOrderApplicationModel(ApplicationModel)
            {
                IsDraft = isDraft,
                ShipToCode = SelectedAddress?.AddressCode ?? "",
                Contact = SelectedContactPerson?.ContactCode ?? 0,
                DocItems = OrderManager.SalesItems.ToList<SalesOrderItemModel>(),
                PostingDate = ApplicationModel.PostingDate,
                DocDueDate = ApplicationModel.DocDueDate,
                DelDate = ApplicationModel.DocDueDate
            };
        }
        #endregion
    }

    /// <summary>
    /// Holds the line list and the running totals. Each discount setter recomputes the total and
    /// updates the other discount field, and two flags stop the pair from calling each other back
    /// and forth.
    /// </summary>
    public class DeliveryOrderManager : HasNotifyPropertyChanged
    {
        private bool _isEditingDiscountAmount;
        private bool _isEditingDiscountPercent;
        private decimal _salesSubtotal;
        private decimal _salesDiscountPercent;
        private decimal _salesDiscountAmount;
        private ObservableCollection<decimal> _salesTax;
        private decimal _totalTax;
        private decimal _salesTotalAmount;

        public ObservableCollection<SalesOrderItemModel> SalesItems = new ObservableCollection<SalesOrderItemModel>();

        public decimal SalesSubtotal
        {
            get => _salesSubtotal;
            set
            {
                _salesSubtotal = value;
                OnPropertyChanged(nameof(SalesSubtotal));
            }
        }

        /// <summary>
        /// With a subtotal of 200, setting 10 stores 10.00 and sets the amount to 20. The amount
        /// setter then sees _isEditingDiscountPercent and does not write the percent back. The
        /// amount is computed from the unrounded value.
        /// </summary>
        public decimal SalesDiscountPercent
        {
            get => _salesDiscountPercent;
            set
            {
                _isEditingDiscountPercent = true;
                _salesDiscountPercent = Math.Round(value, 2);
                OnPropertyChanged(nameof(SalesDiscountPercent));
                ComputeTotal();
                if (!_isEditingDiscountAmount)
                {
                    SalesDiscountAmount = SalesSubtotal * value / 100;
                }
                _isEditingDiscountPercent = false;
            }
        }
        /// <summary>
        /// With a subtotal of 200, setting 50 sets the percent to 25. With a zero subtotal the
        /// percent is left as it is.
        /// </summary>
        public decimal SalesDiscountAmount
        {
            get => _salesDiscountAmount;
            set
            {
                _isEditingDiscountAmount = true;
                _salesDiscountAmount = Math.Round(value, 2);
                OnPropertyChanged(nameof(SalesDiscountAmount));
                ComputeTotal();
                if (!_isEditingDiscountPercent && SalesSubtotal > 0)
                {
                    SalesDiscountPercent = (value / SalesSubtotal) * 100;
                }
                _isEditingDiscountAmount = false;
            }
        }

        public ObservableCollection<decimal> SalesTax
        {
            get => _salesTax;
            set
            {
                _salesTax = value;
                OnPropertyChanged(nameof(SalesTax));
            }
        }

        public decimal TotalTax
        {
            get => _totalTax;
            set
            {
                _totalTax = value;
                OnPropertyChanged(nameof(TotalTax));
            }
        }

        public decimal SalesTotalAmount
        {
            get => _salesTotalAmount;
            set
            {
                _salesTotalAmount = value;
                OnPropertyChanged(nameof(SalesTotalAmount));
            }
        }

        /// <summary>
        /// Empties the lines and recomputes, which leaves the subtotal at zero.
        /// </summary>
        private void Reset()
        {
            SalesItems.Clear();
            ComputeTotal();
        }

        /// <summary>
        /// The subtotal is the sum of unit price times quantity. The discount is subtracted and the
        /// result floored at zero before tax is added; for example, subtotal 100, discount 120 and
        /// taxes 3 and 2 give 0 + 5 = 5.
        /// </summary>
        private void ComputeTotal()
        {
            SalesSubtotal = decimal.Zero;
            decimal subtotal = decimal.Zero;
            TotalTax = decimal.Zero;
            foreach (SalesOrderItemModel item in SalesItems)
            {
                SalesSubtotal += (item.UnitPrice * item.Qty);
            }

            foreach (decimal t in SalesTax)
            {
                TotalTax += t;
            }

            subtotal = SalesSubtotal - SalesDiscountAmount;
            SalesTotalAmount = (subtotal < decimal.Zero ? decimal.Zero : subtotal) + TotalTax;
        }
    }
}
