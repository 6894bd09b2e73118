/*
 * Creates, edits or duplicates a quotation. The constructor records the document id and the
 * duplicate flag. OnLoadItem either builds a blank model or loads details, and then seeds
 * OrderManager's discount. InitFields and the OnAdd methods fill OrderManager.SalesItems, giving
 * each line a TempId that follows the last one. Saving a draft and submitting both go through
 * ProcessApplication. It validates the input, picks the create, edit-draft or submit call from the
 * id and the draft flag, and reports progress through SubmitActions. On success it broadcasts the
 * result through MessagingCenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Helpers.Sales;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.Quotation;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Repository.Sales;
using DaltaLio.RestApiClient;
using DaltaLio.Services;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.Transaction;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.Quotation.Create
{
    public class CreateQuotationViewModel
        : CreateSalesViewModel<QuotationModel, SalesOrderItemModel>
    {
        public QuotationRepository quotationRepository;
        public CreateQuotationViewModel(string salesOrderModelId, bool forDuplicate = false)
        {
            // An empty or null id means a new quotation. Any other id is the document to load or
            // to duplicate.
            _applicationId = salesOrderModelId;
            _isForDuplicate = forDuplicate;
            SalesModule = SalesModuleEnum.SalesTypeModuleEnum.QUO;
            quotationRepository = new QuotationRepository();
        }

        public async void OnLoadItem()
        {

            // For a new quotation, no server call is made. DocDate is set to now, and DocDueDate
            // and ValidUntil are set one month later.
            if (_applicationId == "" || _applicationId == null)
            {
                ApplicationModel = new QuotationModel()
                {
                    DocDate = DateTime.Now,
                    DocDueDate = DateTime.Now.AddMonths(1),
                    ValidUntil = DateTime.Now.AddMonths(1)
                };

                return;
            }

            await OnLoadItemAsync();
        }

        protected override async Task LoadItemDetails()
        {

            var result = await quotationRepository.GetQuotationDetails(_applicationId);
            ApplicationModel = result.Data;

            // Carries the loaded header discount into OrderManager.
            SetDiscount(result.Data);
        }

        public void CopyToData(QuotationModel orderModel)
        {
            ApplicationModel = new QuotationModel(orderModel);
            // ValidUntil is set again after the copy constructor, so the copied value is
            // explicitly kept.
            ApplicationModel.ValidUntil = orderModel.ValidUntil;

            this.CopyToData<QuotationModel>(orderModel);
            SetDiscount(orderModel);
            // Clears the pending copy source so that it is applied only once.
            _copyToDataObject = null;
        }

        public void SetDiscount(QuotationModel mdl)
        {
            // The two discount values are written while IsFromNewCreateData is false. The flag is
            // then set to true, whatever its earlier value.
            OrderManager.IsFromNewCreateData = false;

            OrderManager.SalesDiscountPercent = mdl.DiscountPercent;
            OrderManager.SalesDiscountAmount = mdl.DiscountAmount;

            OrderManager.IsFromNewCreateData = true;
        }

        public override void InitFields()
        {
            base.InitFields();
            // Lines from the loaded or copied model are added with isNewItems false, so they keep
            // their own delivery dates unless this is a duplicate. A null model or item list adds
            // nothing.
            OnAddMultipleSalesItems<SalesOrderItemModel>(ApplicationModel?.DocItems?.ToList() ?? new List<SalesOrderItemModel>(), false);
        }

        public void OnAddSalesItem(SalesOrderItemModel item, decimal taxAmount)
        {
            // TempId continues from the last line's TempId, not from the list count. For example,
            // if the last TempId is 4 the new line gets 5; an empty list starts at 0.
            var latestIndex = OrderManager.SalesItems.Count > 0 ? OrderManager.SalesItems.Last().TempId + 1 : 0;
            OrderManager.SalesItems.Add(new SalesOrderItemModel(item)
            {
                IsEdit = true,
                Currency = BusinessPartnerModel == null ? StringConstants.DEFAULT_CURRENCY : BusinessPartnerModel.Currency,
                TempId = latestIndex,
                DelDate = ApplicationModel.DocDueDate // delivery date
            });
            EmptyItems = false;
        }

        public override void OnAddMultipleSalesItems(List<SalesOrderItemModel> items, bool isNewItems)
        {
            OnAddMultipleSalesItems<SalesOrderItemModel>(items, isNewItems);
        }

        /// <summary>
        /// Entries that are not SalesOrderItemModel are skipped. A null or empty list returns
        /// before EmptyItems or totals are touched.
        /// </summary>
        public void OnAddMultipleSalesItems<I>(List<I> items, bool isNewItems = false)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }

            foreach (var item in items)
            {
                // Recomputed on each pass because every Add grows the list. Three items added to
                // an empty list get TempIds 0, 1 and 2.
                var latestIndex = OrderManager.SalesItems.Count > 0 ? OrderManager.SalesItems.Last().TempId + 1 : 0;
                if ((item as SalesOrderItemModel) == null) continue;

                (item as SalesOrderItemModel).Apply(i =>
                {
                    i.IsEdit = true;
                    i.TempId = latestIndex;
                    // the delivery date not exist in local DB obj
                    if (isNewItems || _isForDuplicate)
                        i.DelDate = ApplicationModel.DocDueDate;
                    // Recomputes each line against the current business partner and the header
                    // currency before it is added.
                    i.Recompute(BusinessPartnerModel, isNewItems, ApplicationModel.Currency);
                    OrderManager.SalesItems.Add(i);
                });
            }
            EmptyItems = false;
            // OrderManager is recomputed once, after every line has been added.
            OrderManager.Recompute();
        }

        protected override void OnSaveDraft()
        {
            ProcessApplication(true);
        }

        protected override void OnSubmitOrder()
        {
            ProcessApplication(false);
        }

        private async void ProcessApplication(bool isDraft)
        {
            // Validation runs before the busy check, so field errors are still reported while a
            // request is in flight.
            if (!RequiredFieldsNotEmpty()) return;

            // Only a strictly earlier ValidUntil is rejected; equal dates pass.
            if (ApplicationModel.ValidUntil < ApplicationModel.DocDate)
            {
                SubmitActions?.Invoke(ResourceClient<object>.Error("Valid Until should be greater than Doc Date."));
                return;
            }
            if (IsBusy) { return; }
            IsBusy = true;

            // Loading is signalled before the request. From here on SubmitActions is invoked
            // directly, so it must be set.
            SubmitActions.Invoke(ResourceClient<object>.Loading());

            try {
                var dto = GetRequestDTO(isDraft);
                BaseResponse<QuotationModel> response = new BaseResponse<QuotationModel>();

                // Only an empty-string id counts as new here. An existing id either updates the
                // draft or submits it, depending on isDraft.
                if (_applicationId == "")
                {
                    response = await quotationRepository.ApplyQuotation(dto);
                }
                else if (isDraft)
                {
                    response = await quotationRepository.EditDraftQuotation(_applicationId, dto);
                }
                else
                {
                    response = await quotationRepository.SubmitDraftQuotation(_applicationId, dto);
                }
                
                if (response.Success)
                {
                    SubmitActions.Invoke(ResourceClient<object>.Success(response.Data, response.Message));
                    // ItemDate falls back to now when the returned DocDate is null. It is set
                    // after the Success callback has already run.
                    response.Data.ItemDate = response.Data.DocDate != null ? (DateTime)response.Data.DocDate : DateTime.Now;
                    // New quotations are announced as "CreateQuoChanges" and existing ones as
                    // "UpdateQuoDetailChanges", so listening lists can add an entry or update one.
                    if(_applicationId == ""){
                        MessagingCenter.Send<BaseViewModel, QuotationModel>(this, "CreateQuoChanges", response.Data);
                    }else{
                        MessagingCenter.Send<BaseViewModel, QuotationModel>(this, "UpdateQuoDetailChanges", response.Data);
                    }
                }   
                else
                {
                    SubmitActions.Invoke(ResourceClient<object>.Error(response.Message));
                }
            } catch (Exception exc) {
                SubmitActions.Invoke(ResourceClient<object>.Error(exc.Message));
            }


            // Reached after both success and a caught exception, so IsBusy is always released.
            IsBusy = false;
        }

        private SalesOrderApplicationModel GetRequestDTO(bool isDraft)
        {
            // Runs before the copy, so anything it writes into ApplicationModel goes into the
            // request.
            BuildRequestDTO();
            // The request's DocDueDate is taken from ValidUntil. A missing address is sent as ""
            // and a missing contact as 0.
            var applicationModel = new SalesOrderApplicationModel(ApplicationModel)
            {
                IsDraft = isDraft,
                ShipToCode = SelectedAddress?.AddressCode ?? "",
                Contact = SelectedContactPerson?.ContactCode ?? 0,
                DocItems = OrderManager.SalesItems.ToList(),
                DocDueDate = ApplicationModel.ValidUntil
            };

            return applicationModel;
        }
    }
}
