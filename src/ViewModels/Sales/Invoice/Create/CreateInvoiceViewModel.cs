/*
 * Drives the screen that creates, edits or duplicates a sales invoice. OnLoadItem starts a blank
 * model when there is no application id; otherwise it loads the stored invoice, unless a source
 * document was copied in through CopyToData. Lines from sales orders, delivery orders or invoices
 * are turned into InvoiceItemModel entries, numbered and appended to OrderManager, which
 * recomputes the totals. ProcessApplication validates the form and builds the request DTO. It then
 * creates, edits or submits the invoice, depending on the id and the draft flag, and broadcasts
 * the saved invoice through MessagingCenter.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Sales.DeliveryOrder;
using DaltaLio.Models.Sales.DeliveryOrder.Create;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using DaltaLio.Repository.Sales;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using Plugin.LocalNotification;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.Invoice.Create
{
    public class CreateInvoiceViewModel : Transaction.CreateSalesViewModel<InvoiceApplicationModel, InvoiceItemModel>
    {
        private readonly InvoiceRepository _invoiceRepository;

        /// <summary>
        /// Starts true and changes only when OnAddProformaInvoice receives a list.
        /// </summary>
        private bool _emptyProformaInvoices = true;
        public bool EmptyProformaInvoices
        {
            get => _emptyProformaInvoices;
            set
            {
                SetProperty(ref _emptyProformaInvoices, value);
            }
        }

        public CreateInvoiceViewModel(string applicationId, bool duplicate)
        {
            _applicationId = applicationId;
            _isForDuplicate = duplicate;
            SalesModule = SalesModuleEnum.SalesTypeModuleEnum.SI;

            _invoiceRepository = new InvoiceRepository();
            SetupMoreOptionsMenu(new List<NavigationMenuEnum.MoreOptionsKeyEnum>
            {
                NavigationMenuEnum.MoreOptionsKeyEnum.COPY_FROM_SALES_ORDER,
                NavigationMenuEnum.MoreOptionsKeyEnum.COPY_FROM_DELIVERY_ORDER
            }, 235);
        }

        /// <summary>
        /// A null or empty id means a new invoice. For an existing id, the server load is skipped
        /// while _copyToDataObject holds a source document, so copied data is not replaced.
        /// </summary>
        public async void OnLoadItem()
        {
            if (_applicationId == "" || _applicationId == null)
            {
                ApplicationModel = new InvoiceApplicationModel();
            }
            else
            {
                if (_copyToDataObject == null)
                    await OnLoadItemAsync();
            }
        }

        /// <summary>
        /// Applies the stored discount through SetDiscount after building the model. A duplicate
        /// keeps whatever dates the model constructor set. An edit copies PostingDate, DocDate and
        /// DocDueDate explicitly from the server data.
        /// </summary>
        protected override async Task LoadItemDetails()
        {
            var response = await _invoiceRepository.GetInvoiceById(_applicationId);
            ApplicationModel = new InvoiceApplicationModel(response.Data);
            SetDiscount(response.Data); // Let Order Manager Handle Discount

            if (_isForDuplicate)
            {
                // Must be the empty string, not null: ProcessApplication compares against "" to
                // pick ApplyInvoice, so the duplicate is saved as a new invoice.
                _applicationId = "";
            }
            else
            {
                ApplicationModel.PostingDate = response.Data.PostingDate;
                ApplicationModel.DocDate = response.Data.DocDate;
                ApplicationModel.DocDueDate = response.Data.DocDueDate;
            }

        }

        /// <summary>
        /// Adds the delivery order's lines only for a DeliveryOrderModel. _copyToDataObject is
        /// cleared after those lines are added because OnAddMultipleSalesItems reads it to stamp
        /// DONo or SONo and the delivery date.
        /// </summary>
        public void CopyToData(SalesOrderModel orderModel)
        {
            ApplicationModel = new InvoiceApplicationModel(orderModel);
            CopyToData<SalesOrderModel>(orderModel);

            if (orderModel is DeliveryOrderModel deliveryOrderModel)
            {
                OnAddMultipleSalesItems<DeliveryOrderItemModel>(deliveryOrderModel.DocItems, true);
            }

            _copyToDataObject = null;
        }

        /// <summary>
        /// The discount is applied after the base copy, so the source invoice's percent and amount
        /// are the values left in OrderManager.
        /// </summary>
        public void CopyToData(InvoiceModel orderModel)
        {
            ApplicationModel = new InvoiceApplicationModel(orderModel);
            CopyToData<InvoiceModel>(orderModel);
            _copyToDataObject = null;
            SetDiscount(orderModel); // Let Order Manager Handle Discount
        }

        /// <summary>
        /// Sets IsFromNewCreateData to false while the percent and amount are written, then sets it
        /// to true, whatever its earlier value was.
        /// </summary>
        public void SetDiscount(InvoiceModel mdl)
        {
            OrderManager.IsFromNewCreateData = false;
            OrderManager.SalesDiscountPercent = mdl.DiscountPercent;
            OrderManager.SalesDiscountAmount = mdl.DiscountAmount;
            OrderManager.IsFromNewCreateData = true;
        }

        /// <summary>
        /// Loads the model's existing lines with isNewItems false, so their own delivery dates are
        /// kept unless this is a duplicate or a copy. A null model or null DocItems gives a null
        /// list, which OnAddMultipleSalesItems ignores.
        /// </summary>
        public override void InitFields()
        {
            base.InitFields();
            OnAddMultipleSalesItems(ApplicationModel?.DocItems?.ToList(), false);
        }

        /// <summary>
        /// Replaces PrePaymentAmount with the sum of the offset amounts; it does not add to it. For
        /// example, "100.50", "" and "20" give 120.50. decimal.Parse throws on text that is not a
        /// number.
        /// </summary>
        public void OnAddProformaInvoice(List<ProformaInvoiceModel> proformaInvoices)
        {
            decimal total = 0;
            EmptyProformaInvoices = proformaInvoices.Count == 0;

            foreach (var item in proformaInvoices)
            {
                total += string.IsNullOrEmpty(item.TempOffsetAmount) ? 0 : decimal.Parse(item.TempOffsetAmount);
            }

            OrderManager.PrePaymentAmount = total;
            OrderManager.Recompute();
        }

        public override void OnAddMultipleSalesItems(List<SalesOrderItemModel> items, bool isNewItems = true)
            => OnAddMultipleSalesItems<SalesOrderItemModel>(items, isNewItems);

        /// <summary>
        /// A null or empty list returns at once, leaving EmptyItems and the totals untouched.
        /// </summary>
        public void OnAddMultipleSalesItems<T>(List<T> items, bool isNewItems = true)
        {
            if (items == null || items.Count == 0)
                return;

            foreach (var item in items)
            {
                // Each line gets the last line's TempId plus one, or 0 for an empty list. The
                // value is read again for every input item, so with a last TempId of 4, two added
                // lines get 5 and 6.
                var latestIndex = OrderManager.SalesItems.Count > 0 ? OrderManager.SalesItems.Last().TempId + 1 : 0;

                InvoiceItemModel invoiceItemModel = null;
                // Delivery order and sales order lines are converted through the InvoiceItemModel
                // constructor. Any other type that is not a SalesOrderItemModel leaves
                // invoiceItemModel null, and that item is skipped.
                if (item is DeliveryOrderItemModel)
                {
                    (item as DeliveryOrderItemModel)?.Apply((item) =>
                    {
                        invoiceItemModel = new InvoiceItemModel(item);
                    });
                }
                else if (item is InvoiceItemModel)
                {
                    // The same instance is modified and added; it is not copied.
                    invoiceItemModel = item as InvoiceItemModel;
                }
                else
                {
                    (item as SalesOrderItemModel)?.Apply((item) =>
                    {
                        invoiceItemModel = new InvoiceItemModel(item);
                    });
                }

                invoiceItemModel?.Apply((item) =>
                {
                    item.IsEdit = true;
                    item.TempId = latestIndex;
                    item.Recompute(BusinessPartnerModel, isNewItems, ApplicationModel.Currency);

                    // New lines, duplicates and copies take the header's DocDueDate as their
                    // delivery date. Lines loaded for editing keep their own.
                    if(isNewItems || _isForDuplicate || _copyToDataObject != null)
                        item.DelDate = ApplicationModel.DocDueDate;

                    if (_copyToDataObject != null)
                    {
                        // DeliveryOrderModel is tested before SalesOrderModel because, as the type
                        // test in CopyToData shows, a delivery order is also a sales order and
                        // would otherwise get SONo.
                        if (_copyToDataObject is DeliveryOrderModel)
                            item.DONo = (_copyToDataObject as DeliveryOrderModel)?.ReferenceNo ?? "";
                        else if(_copyToDataObject is SalesOrderModel)
                            item.SONo = (_copyToDataObject as SalesOrderModel)?.ReferenceNo ?? "";
                    }

                    OrderManager.SalesItems.Add(item);
                });

            }

            // Set whenever the input list was non-empty, even if some entries were skipped in the
            // conversion.
            EmptyItems = false;
            OrderManager.Recompute();
        }

        protected override void OnSaveDraft() => ProcessApplication(true);

        protected override void OnSubmitOrder() => ProcessApplication();

        /// <summary>
        /// Failed validation or a missing DocDueDate returns before IsBusy is checked, without any
        /// submit action. The busy flag stops a second save while one is running.
        /// </summary>
        private async void ProcessApplication(bool isDraft = false)
        {
            bool verified = RequiredFieldsNotEmpty();

            if (!verified || ApplicationModel.DocDueDate == null) return;

            if (IsBusy)
                return;

            IsBusy = true;
            SubmitActions(ResourceClient<dynamic>.Loading());

            try
            {
                var dto = GetRequestDTO(isDraft);
                var result = new Models.Dtos.BaseResponse<InvoiceModel>();
                // An empty id creates the invoice. With an id, a draft save edits the draft and a
                // submit sends it as final.
                if (_applicationId == "")
                {
                    result = await _invoiceRepository.ApplyInvoice(dto);
                }
                else
                {
                    result = isDraft
                        ? await _invoiceRepository.EditDraftInvoice(_applicationId, dto)
                        : await _invoiceRepository.SubmitDraftInvoice(_applicationId, dto);
                }

                SubmitActions(ResourceClient<dynamic>.Success(result.Data, result.Message));
                // The broadcast copy falls back to PostingDate when the server returns no
                // ItemDate.
                result.Data.ItemDate = !result.Data.ItemDate.HasValue ? result.Data.PostingDate : result.Data.ItemDate;

                // The message name tells listeners whether a new invoice appeared or an existing
                // one changed.
                if (_applicationId == "")
                    MessagingCenter.Send<BaseViewModel, InvoiceModel>(this, "CreateInvoiceChanges", result.Data);
                else
                    MessagingCenter.Send<BaseViewModel, InvoiceModel>(this, "UpdateInvoiceDetailChanges", result.Data);
            }
            catch (Exception ex)
            {
                // Any failure in the calls or in handling the result is reported as an error, and
                // execution still reaches the line that clears IsBusy.
                SubmitActions(ResourceClient<dynamic>.Error(ex.Message));
            }

            IsBusy = false;
        }

        /// <summary>
        /// BuildRequestDTO runs first so the DTO is built from the model after the base class has
        /// updated it. A missing address gives an empty ShipToCode, and a missing contact gives 0.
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
            };
        }
    }
}
