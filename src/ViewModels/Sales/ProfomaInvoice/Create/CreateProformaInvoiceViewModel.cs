/*
 * Drives the create, edit and duplicate form for a proforma invoice. OnLoadItem starts a blank
 * model when there is no id; otherwise it loads one through the base OnLoadItemAsync, which uses
 * LoadItemDetails here. The CopyToData overloads instead fill the form from a sales order or
 * another proforma invoice. OnAddMultipleSalesItems gathers lines into OrderManager.SalesItems.
 * Saving a draft and submitting share ProcessApplication, which checks the input, sends the
 * request built by GetRequestDTO, reports through SubmitActions and announces the result over
 * MessagingCenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using DaltaLio.Repository.Sales;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.Transaction;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.ProfomaInvoice.Create
{
    public class CreateProformaInvoiceViewModel : CreateSalesViewModel<InvoiceApplicationModel, InvoiceItemModel>
    {
        public ProfomaInvoiceRepository _proformaInvoiceRepository;

        public CreateProformaInvoiceViewModel(string applicationId, bool duplicate)
        {
            _applicationId = applicationId;
            _isForDuplicate = duplicate;
            SalesModule = SalesModuleEnum.SalesTypeModuleEnum.SI;

            _proformaInvoiceRepository = new ProfomaInvoiceRepository();

            SetupMoreOptionsMenu(new List<NavigationMenuEnum.MoreOptionsKeyEnum>()
            {
                NavigationMenuEnum.MoreOptionsKeyEnum.COPY_FROM_SALES_ORDER
            }, 235);
        }

        /// <summary>
        /// Unlike the proforma overload, this clears _copyToDataObject after the base copy. Lines
        /// added later therefore get no SONo from it, and OnLoadItem no longer skips the server
        /// load when an id is set.
        /// </summary>
        public void CopyToData(SalesOrderModel orderModel)
        {
            ApplicationModel = new InvoiceApplicationModel(orderModel);
            base.CopyToData(orderModel);
            _copyToDataObject = null;
        }

        /// <summary>
        /// Keeps _copyToDataObject and also moves the source's discount and pre-payment values into
        /// OrderManager.
        /// </summary>
        public void CopyToData(ProformaInvoiceModel orderModel)
        {
            ApplicationModel = new InvoiceApplicationModel(orderModel);
            base.CopyToData(orderModel);
            SetDiscount(orderModel);
        }

        /// <summary>
        /// A null or empty id means a new invoice. With an id, loading is skipped while a copy
        /// source is set, so copied data is not overwritten.
        /// </summary>
        public async void OnLoadItem()
        {
            if (_applicationId == "" || _applicationId == null)
            {
                ApplicationModel = new InvoiceApplicationModel();
                return;
            }

            if (_copyToDataObject == null)
                await OnLoadItemAsync();
        }

        protected override async Task LoadItemDetails()
        {
            var orderResponse = await _proformaInvoiceRepository.GetInvoiceById(_applicationId);

            ApplicationModel = new InvoiceApplicationModel(orderResponse.Data);
            SetDiscount(orderResponse.Data);

            // For a duplicate, the loaded fields are reset and the id cleared, so
            // ProcessApplication later creates a new invoice through ApplyInvoice instead of
            // editing the source.
            if (_isForDuplicate)
            {
                ApplicationModel.InitFields();
                _applicationId = "";
            }
        }

        public void SetDiscount(ProformaInvoiceModel mdl)
        {
            // IsFromNewCreateData is false while the four values are written, and is set to true
            // afterwards whatever it held before.
            OrderManager.IsFromNewCreateData = false;
            OrderManager.SalesDiscountPercent = mdl.DiscountPercent;
            OrderManager.SalesDiscountAmount = mdl.DiscountAmount;
            OrderManager.PrePaymentAmount = Convert.ToDecimal(mdl.PrePaymentAmount);
            OrderManager.PrePaymentPercent = Convert.ToDecimal(mdl.PrePaymentPercent);
            OrderManager.IsFromNewCreateData = true;
        }

        public override void InitFields()
        {
            base.InitFields();
            // Loaded lines are added with isNewItems false, so on a plain edit they keep their own
            // delivery dates. A null model or item list adds nothing.
            OnAddMultipleSalesItems<InvoiceItemModel>(ApplicationModel?.DocItems, false);
        }

        public override void OnAddMultipleSalesItems(List<SalesOrderItemModel> items, bool isNewItems = true)
        {
            OnAddMultipleSalesItems<SalesOrderItemModel>(items, isNewItems);
        }
        public void OnAddMultipleSalesItems<T>(List<T> items, bool isNewItems = true)
        {
            if (items == null || items.Count == 0)
                return;

            foreach (var item in items)
            {
                // TempId continues from the last line rather than from the count: lines with
                // TempIds 0, 1 and 5 give 6 next, and an empty list gives 0. It is read again on
                // each pass because each pass appends a line.
                var latestIndex = OrderManager.SalesItems.Count > 0 ? OrderManager.SalesItems.Last().TempId + 1 : 0;

                InvoiceItemModel invoiceItemModel = default;
                // An InvoiceItemModel is added as the same instance. A SalesOrderItemModel is
                // wrapped in a new one whose SONo takes the copied sales order's ReferenceNo, or
                // "" when the copy source is not a sales order. Any other type leaves
                // invoiceItemModel null and is skipped.
                if (item is InvoiceItemModel)
                {
                    invoiceItemModel = item as InvoiceItemModel;
                }
                else
                {
                    (item as SalesOrderItemModel)?.Apply(item =>
                    {
                        invoiceItemModel = new InvoiceItemModel(item);
                        if (_copyToDataObject != null)
                        {
                            invoiceItemModel.SONo = (_copyToDataObject as SalesOrderModel)?.ReferenceNo ?? "";
                        }
                    });
                }


                invoiceItemModel?.Apply(item =>
                {
                    item.IsEdit = true;
                    item.TempId = latestIndex;

                    // Sets the default delivery date to the document due date
                    if (isNewItems || _isForDuplicate || _copyToDataObject != null)
                    {
                        item.DelDate = ApplicationModel.DocDueDate;
                    }

                    item.Recompute(BusinessPartnerModel, isNewItems, ApplicationModel.Currency);
                    OrderManager.SalesItems.Add(item);
                });
            }

            // Reached only when at least one item was passed. The totals are recomputed once,
            // after all lines are added.
            EmptyItems = false;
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

        /// <summary>
        /// Checks run in this order: no lines, a document date later than now, then the busy flag;
        /// each failing check returns before IsBusy is set. Any exception, including one from
        /// GetRequestDTO, is reported through SubmitActions, and IsBusy is cleared afterwards
        /// either way.
        /// </summary>
        private async void ProcessApplication(bool isDraft)
        {
            if (OrderManager.SalesItems.Count == 0)
            {
                SubmitActions.Invoke(ResourceClient<object>.Error("Please select an item to continue."));
                return;
            }

            if (ApplicationModel.DocDate > DateTime.Now)
            {
                SubmitActions.Invoke(ResourceClient<object>.Error("The Document date cannot be on the future."));
                return;
            }

            if (IsBusy) return;

            IsBusy = true;
            SubmitActions.Invoke(ResourceClient<object>.Loading());

            try
            {
                var requestDTO = GetRequestDTO(isDraft);
                var response = new BaseResponse<ProformaInvoiceModel>();

                // An empty id creates a new invoice, which includes duplicates. Otherwise the
                // existing document is either saved again as a draft or submitted.
                if (_applicationId == "")
                    response = await _proformaInvoiceRepository.ApplyInvoice(requestDTO);
                else
                {
                    if (isDraft)
                        response = await _proformaInvoiceRepository.EditDraftInvoice(_applicationId, requestDTO);
                    else
                        response = await _proformaInvoiceRepository.SubmitDraftInvoice(_applicationId, requestDTO);
                }

                SubmitActions.Invoke(ResourceClient<object>.Success(response.Data, response.Message));

                // Success is already reported at this point. The ItemDate fallback to PostingDate
                // is applied before the result is broadcast to listeners.
                response.Data.ItemDate = response.Data.ItemDate ?? response.Data.PostingDate;

                if (_applicationId == "")
                {
                    MessagingCenter.Send<BaseViewModel, ProformaInvoiceModel>(this, "CreateProformaInvoiceChanges", response.Data);
                }
                else
                {
                    MessagingCenter.Send<BaseViewModel, ProformaInvoiceModel>(this, "UpdateProformaInvoiceDetailChanges", response.Data);
                }
            }
            catch (Exception ex)
            {
                SubmitActions.Invoke(ResourceClient<object>.Error(ex.Message));
            }

            IsBusy = false;
        }

        private SalesOrderApplicationModel GetRequestDTO(bool isDraft)
        {
            // BuildRequestDTO runs before ApplicationModel is copied into the request. An
            // unselected address gives an empty ShipToCode and an unselected contact gives 0;
            // DocItems is a new list of the current lines.
            BuildRequestDTO();

            return new SalesOrderApplicationModel(ApplicationModel)
            {
                IsDraft = isDraft,

                ShipToCode = SelectedAddress?.AddressCode ?? "",
                Contact = SelectedContactPerson?.ContactCode ?? 0,

                DocItems = OrderManager.SalesItems.ToList<SalesOrderItemModel>(),

                PostingDate = ApplicationModel.PostingDate
            };
        }
    }
}
