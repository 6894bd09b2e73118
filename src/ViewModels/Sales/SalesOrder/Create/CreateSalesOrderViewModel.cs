/*
 * Drives the create and edit screen of a sales order. It starts a blank order, loads an existing
 * one, duplicates one, or fills one from another document, and it keeps line items and discounts
 * in OrderManager. Items enter through OnAddMultipleSalesItems, which numbers them by TempId and
 * recomputes totals. Saving builds a request from ApplicationModel and the items, then chooses
 * create, edit draft or submit draft by whether _applicationId is empty and whether a draft is
 * wanted.
 */
using System;
using System.Collections.Generic;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using DaltaLio.Repository.Sales;
using System.Linq;
using static DaltaLio.Helpers.Enums.NavigationMenuEnum;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.Transaction;
using DaltaLio.Helpers;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.SalesOrder.Create
{
    public class CreateSalesOrderViewModel : CreateSalesViewModel<SalesOrderModel, SalesOrderItemModel>
    {
        public SalesOrderRepository salesOrderRepository;

        public CreateSalesOrderViewModel(string salesOrderModelId, bool forDuplicate = false)
        {
            _applicationId = salesOrderModelId;
            _isForDuplicate = forDuplicate;
            SalesModule = SalesModuleEnum.SalesTypeModuleEnum.SO;
            salesOrderRepository = new SalesOrderRepository();

            SetupMoreOptionsMenu(new List<MoreOptionsKeyEnum>
            {
                MoreOptionsKeyEnum.COPY_FROM_QUOTATION
            }, 200);
        }

        public async void OnLoadItem()
        {
            // A null or empty id means a new order, with no server load. DocDate is set to now and
            // DocDueDate to one month later, which AddMonths clamps, so 31 January gives the last
            // day of February.
            if (_applicationId == "" || _applicationId == null)
            {
                ApplicationModel = new SalesOrderModel
                {
                    DocDate = DateTime.Now,
                    DocDueDate = DateTime.Now.AddMonths(1)
                };
                return;
            }

            // While a copy source is pending, the server load is skipped, because LoadItemDetails
            // would replace the copied ApplicationModel.
            if (_copyToDataObject == null)
                await base.OnLoadItemAsync();
        }

        protected override async System.Threading.Tasks.Task LoadItemDetails()
        {
            BaseResponse<SalesOrderModel> response = await salesOrderRepository.GetSalesOrderDetails(_applicationId);
            ApplicationModel = new SalesOrderModel(response.Data)
            {
                DocItems = response.Data.DocItems
            };

            // A duplicate gets fresh dates and an empty id, so ProcessApplication later creates a
            // new order instead of editing the source.
            if (_isForDuplicate)
            {
                ApplicationModel.DocDate = DateTime.Now;
                ApplicationModel.DocDueDate = DateTime.Now.AddMonths(1);
                _applicationId = "";
            }

            SetDiscount(response.Data);
        }

        public override void InitFields()
        {
            base.InitFields();

            // isNewItems stays false here, so loaded items keep their DelDate unless this is a
            // duplicate or a copy.
            OnAddMultipleSalesItems(ApplicationModel?.DocItems ?? new());

        }

        public void CopyToData(SalesOrderModel orderModel)
        {
            ApplicationModel = new SalesOrderModel(orderModel)
            {
                DocDate = DateTime.Now,
                DocDueDate = DateTime.Now.AddMonths(1)
            };

            base.CopyToData(orderModel);
            SetDiscount(orderModel);

            // The copy source is cleared last, so base.CopyToData still runs while it is set, and
            // a later OnLoadItem will load from the server again.
            _copyToDataObject = null;
        }

        /// <summary>
        /// IsFromNewCreateData is false while both discount values are written, and it ends true
        /// whatever its value was on entry.
        /// </summary>
        public void SetDiscount(SalesOrderModel mdl)
        {
            OrderManager.IsFromNewCreateData = false;
            OrderManager.SalesDiscountPercent = mdl.DiscountPercent;
            OrderManager.SalesDiscountAmount = mdl.DiscountAmount;
            OrderManager.IsFromNewCreateData = true;
        }

        public override void OnAddMultipleSalesItems(List<SalesOrderItemModel> items, bool isNewItems)
        {
            OnAddMultipleSalesItems<SalesOrderItemModel>(items, isNewItems);
        }

        public void OnAddMultipleSalesItems<I>(List<I> items, bool isNewItems = false)
        {
            if (items == null || items.Count == 0)
                return;

            // Only SalesOrderItemModel entries are processed. Any other type makes the cast null,
            // and that item is skipped.
            foreach (I item in items)
            {
                // TempId continues from the last item in SalesItems, not from the count. If the
                // last TempId is 4, the next item gets 5, and an empty list starts at 0. Each item
                // is added inside the loop, so a batch is numbered consecutively.
                int latestIndex = OrderManager.SalesItems.Count > 0 ? OrderManager.SalesItems.Last().TempId + 1 : 0;

                (item as SalesOrderItemModel)?.Apply(item =>
                {
                    item.IsEdit = true;
                    item.TempId = latestIndex;

                    // Add this first
                    if (_copyToDataObject != null && _copyToDataObject is QuotationModel)
                        item.QuoNo = (_copyToDataObject as QuotationModel)?.ReferenceNo;

                    if (isNewItems || _isForDuplicate || _copyToDataObject != null)
                        item.DelDate = ApplicationModel.DocDueDate;

                    item.Recompute(BusinessPartnerModel, isNewItems, ApplicationModel.Currency);
                    OrderManager.SalesItems.Add(item);
                });
            }

            // An empty or null list returns earlier, so EmptyItems and the totals change only when
            // the list had entries.
            EmptyItems = false;
            OrderManager.Recompute();
        }

        /// <summary>
        /// The item must carry the TempId of an entry already in SalesItems. It replaces that entry
        /// at the same position, so order is kept, and its currency falls back to the default when
        /// no business partner is set.
        /// </summary>
        public void OnEditSalesItem(SalesOrderItemModel item, decimal taxAmount)
        {
            var existingItem = OrderManager.SalesItems.Where(p => p.TempId == item.TempId).FirstOrDefault();
            item.IsEdit = true;
            item.Currency = BusinessPartnerModel == null ? StringConstants.DEFAULT_CURRENCY : BusinessPartnerModel.Currency;
            int index = OrderManager.SalesItems.IndexOf(existingItem);
            OrderManager.SalesItems.RemoveAt(index);
            OrderManager.SalesItems.Insert(index, item);
            OrderManager.Recompute();
        }

        protected override void OnSaveDraft()
        {
            ProcessApplication(isDraft: true);
        }

        protected override void OnSubmitOrder()
        {
            ProcessApplication(isDraft: false);
        }

        // Shared logic
        private async void ProcessApplication(bool isDraft)
        {
            // Validation runs before the busy guard, so an invalid form returns without showing
            // the loading state.
            if (!RequiredFieldsNotEmpty() || ApplicationModel.DocDueDate == null)
                return;

            if (IsBusy)
                return;

            IsBusy= true;
            SubmitActions(ResourceClient<object>.Loading());
            try
            {
                var mdl = GetRequestDTO(isDraft);
                // An empty id creates the order. Otherwise a draft save edits it and a submit
                // submits the stored draft, and both of those broadcast the response data whether
                // or not Success is set.
                var response = new BaseResponse<SalesOrderModel>();

                if (_applicationId == "")
                    response = await salesOrderRepository.ApplySalesOrder(mdl);
                else if (isDraft)
                {
                    response = await salesOrderRepository.EditDraftSalesOrder(_applicationId, mdl);
                    MessagingCenter.Send<BaseViewModel, SalesOrderModel>(this, "UpdateSODetailChanges", response.Data);
                }
                else
                {
                    response = await salesOrderRepository.SubmitDraftSalesOrder(_applicationId, mdl);
                    MessagingCenter.Send<BaseViewModel, SalesOrderModel>(this, "UpdateSODetailChanges", response.Data);
                }

                if (response.Success)
                {
                    SubmitActions(ResourceClient<object>.Success(response.Data, response.Message));
                    if (_applicationId == "")
                    {
                        // A new order gets SalesOrderDate from DocDate, or the current time when
                        // DocDate has no value, before CreateSOChanges is sent.
                        response.Data.SalesOrderDate = !response.Data.DocDate.HasValue ? DateTime.Now : response.Data.DocDate.Value;
                        MessagingCenter.Send<BaseViewModel, SalesOrderModel>(this, "CreateSOChanges", response.Data);
                    }
                }
                else
                {
                    SubmitActions(ResourceClient<object>.Error(response.Message));
                }
            }
            catch (Exception ex)
            {
                SubmitActions(ResourceClient<object>.Error(ex.Message));
            }

            // Reached after success, failure or a caught exception, so the form accepts the next
            // save.
            IsBusy = false;
        }

        private SalesOrderApplicationModel GetRequestDTO(bool isDraft)
        {
            // BuildRequestDTO runs first, so whatever it writes into ApplicationModel is part of
            // the request. A missing address sends an empty ship-to code, and a missing contact
            // sends 0.
            BuildRequestDTO();
            return new SalesOrderApplicationModel(ApplicationModel)
            {
                IsDraft = isDraft,
                ShipToCode = SelectedAddress?.AddressCode ?? "",
                Contact = SelectedContactPerson?.ContactCode ?? 0,
                DocItems = OrderManager.SalesItems.ToList(),
            };
        }
    }
}
