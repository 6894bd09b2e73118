/*
 * Builds the create/edit form for a credit note. With no application id the form starts blank;
 * otherwise the base load calls LoadItemDetails, which fetches the credit note and either edits it
 * or, for a duplicate, clears the id so saving creates a new one. Lines can come from a sales or
 * proforma invoice, from another credit note, or from loaded sales items. All of them are turned
 * into CreditNoteItemModel entries with increasing TempIds in OrderManager, and totals are
 * recomputed afterwards. Save-draft and submit share ProcessApplication, which chooses the create,
 * edit-draft or submit-draft call and broadcasts the result through MessagingCenter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.CreditNote.Create;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using DaltaLio.Repository.Sales;
using DaltaLio.RestApiClient;
using DaltaLio.Helpers;
using DaltaLio.ViewModels.Common;
using DaltaLio.ViewModels.Sales.Transaction;
using static DaltaLio.Helpers.Enums.NavigationMenuEnum;
using static DaltaLio.Helpers.Enums.SalesModuleEnum;

namespace DaltaLio.ViewModels.Sales.CreditNote.Create
{
    public class CreateCreditNoteViewModel : CreateSalesViewModel<CreditNoteApplicationModel, CreditNoteItemModel>
    {
        private readonly CreditNoteRepository _creditNoteRepository;

        private bool _isProformaInvoice;
        public bool IsProformaInvoice
        {
            get => _isProformaInvoice;
            set => SetProperty(ref _isProformaInvoice, value);
        }

        public CreateCreditNoteViewModel(string applicationId, bool duplicate) {
            _applicationId = applicationId;
            _isForDuplicate = duplicate;
            SalesModule = SalesTypeModuleEnum.CN;
            _creditNoteRepository = new CreditNoteRepository();
            // The menu offers copying from a sales invoice or a proforma invoice; 245 is passed as
            // the menu width.
            SetupMoreOptionsMenu(
                new List<MoreOptionsKeyEnum>()
                {
                    MoreOptionsKeyEnum.COPY_FROM_SALES_INVOICE,
                    MoreOptionsKeyEnum.COPY_FROM_PROFORMA_INVOICE
                },
                245
            );
        }

        public async void OnLoadItem()
        {
            // A null or empty id means a new credit note: a blank model is created and nothing is
            // fetched.
            if (_applicationId == "" || _applicationId == null)
            {
                ApplicationModel = new CreditNoteApplicationModel();
                return;
            }

            // The base load runs only when no copy source is pending.
            if (_copyToDataObject == null)
            {
                await base.OnLoadItemAsync();
            }
        }

        protected override async Task LoadItemDetails()
        {
            var response = await _creditNoteRepository.GetCreditNoteById(_applicationId);
            ApplicationModel = new CreditNoteApplicationModel(response.Data);

            // Clearing the id for a duplicate makes a later save go through ApplyCreditNote, since
            // ProcessApplication treats "" as a new document; the source's posting, document and
            // due dates are then not copied.
            if (_isForDuplicate)
            {
                _applicationId = "";
            }
            else
            {
                ApplicationModel.PostingDate = response.Data.PostingDate;
                ApplicationModel.DocDate = response.Data.DocDate;
                ApplicationModel.DocDueDate = response.Data.DocDueDate;
            }

            SetDiscount(response.Data);
        }

        /// <summary>
        /// IsFromNewCreateData is switched off while the discount percent and amount are set, then
        /// set to true again; it ends true whatever its earlier value was.
        /// </summary>
        public void SetDiscount(CreditNoteModel mdl)
        {
            OrderManager.IsFromNewCreateData = false;
            OrderManager.SalesDiscountPercent = mdl.DiscountPercent;
            OrderManager.SalesDiscountAmount = mdl.DiscountAmount;
            OrderManager.IsFromNewCreateData = true;
        }

        public override void InitFields()
        {
            base.InitFields();
            // Loaded lines are added with isNewItems false, so they keep their own delivery dates
            // unless this is a duplicate.
            OnAddMultipleSalesItems(ApplicationModel?.DocItems, false);
        }

        // Credit Note from copy to invoice
        public void CopyToData(InvoiceModel orderModel)
        {
            // _copyToDataObject is set only while the lines are added, so each converted line can
            // be stamped with the source's reference number. It is cleared again afterwards.
            ApplicationModel = new CreditNoteApplicationModel(orderModel);
            _copyToDataObject = orderModel;
            OnAddMultipleSalesItems(orderModel?.DocItems);
            IsProformaInvoice = orderModel is ProformaInvoiceModel;
            _copyToDataObject = null;
        }
        // Credit Note pending items from other Credit Note
        public void CopyToData(CreditNoteModel orderModel)
        {
            ApplicationModel = new CreditNoteApplicationModel(orderModel);
            // Lines are copied through the generic base method, then the copy source is cleared
            // and the source note's discount is reapplied.
            CopyToData<CreditNoteModel>(orderModel);
            _copyToDataObject = null;   
            SetDiscount(orderModel);
        }

        public override void OnAddMultipleSalesItems(List<SalesOrderItemModel> items, bool isNewItems)
        {
            // Routes sales order lines into the generic method below.
            OnAddMultipleSalesItems<SalesOrderItemModel>(items, isNewItems);
        }

        public void OnAddMultipleSalesItems<T>(List<T> items, bool isNewItems = true)
        {
            // A null or empty list returns at once, leaving EmptyItems and the totals unchanged.
            if (items == null || items.Count == 0)
            {
                return;
            }

            foreach (var item in items)
            {
                // The next TempId is one past the last line's TempId, or 0 for an empty list. For
                // example, if the last TempId is 4, the next line gets 5. Each added line becomes
                // the new last line, so ids keep rising within the loop.
                int latestIndex = OrderManager.SalesItems.Count <= 0 ? 0 : OrderManager.SalesItems.Last().TempId + 1;
                CreditNoteItemModel itemModel = null;
                    
                if (item is InvoiceItemModel modelInv)
                {
                    modelInv.Apply(item => itemModel = new CreditNoteItemModel(item));
                    if (_copyToDataObject != null)
                    {
                        // A proforma source fills ProInvNo; any other invoice fills InvNo. A
                        // missing ReferenceNo gives "".
                        if (_copyToDataObject is ProformaInvoiceModel)
                            itemModel.ProInvNo = (_copyToDataObject as InvoiceModel)?.ReferenceNo ?? "";
                        else
                            itemModel.InvNo = (_copyToDataObject as InvoiceModel)?.ReferenceNo ?? "";
                    }
                }
                else if (item is CreditNoteItemModel cnItem)
                {
                    // A credit note line is reused as the same instance, not copied.
                    itemModel = item as CreditNoteItemModel;
                }
                else
                {
                    (item as SalesOrderItemModel)?.Apply(item => itemModel = new CreditNoteItemModel(item));
                }
                // An item of any other type leaves itemModel null and is skipped by the
                // null-conditional call.
                itemModel?.Apply(item =>
                {
                    item.IsEdit = true;
                    item.TempId = latestIndex;
                    // New lines, duplicates and copies take the document due date as their
                    // delivery date; existing loaded lines keep their own.
                    if (isNewItems || _isForDuplicate || _copyToDataObject != null) item.DelDate = ApplicationModel.DocDueDate;
                    item.Recompute(BusinessPartnerModel, isNewItems, ApplicationModel.Currency);
                    OrderManager.SalesItems.Add(item);
                });
            }

            // The order totals are recomputed once, after every line has been added.
            EmptyItems = false;
            OrderManager.Recompute();
        }

        protected override void OnSaveDraft() => ProcessApplication(true);

        protected override void OnSubmitOrder() => ProcessApplication(false);

        private async void ProcessApplication(bool isDraft)
        {
            // Required-field validation runs before the busy check, so invalid input never sets
            // IsBusy.
            if (!RequiredFieldsNotEmpty()) return;
            if (IsBusy) return;
            IsBusy = true;

            SubmitActions(ResourceClient<object>.Loading());
            try
            {
                SalesOrderApplicationModel dto = GetRequestDTO(isDraft);
                BaseResponse<CreditNoteModel> response = new BaseResponse<CreditNoteModel>();

                // An empty id creates a new credit note; otherwise the draft is either updated or
                // submitted, depending on isDraft.
                if (_applicationId == "")
                {
                    response = await _creditNoteRepository.ApplyCreditNote(dto);
                }
                else
                {
                    if (isDraft) response = await _creditNoteRepository.EditDraftCreditNote(_applicationId, dto);
                    else response = await _creditNoteRepository.SubmitDraftCreditNote(_applicationId, dto);
                }

                SubmitActions(ResourceClient<object>.Success(response.Data, response.Message));
                // ItemDate falls back to DocDate when the server leaves it null.
                response.Data.ItemDate = response.Data.ItemDate ?? response.Data.DocDate;
                // New documents are announced as "CreateCNChanges" and existing ones as
                // "UpdateCNDetailChanges".
                if (_applicationId == "")
                    MessagingCenter.Send<BaseViewModel, CreditNoteModel>(this, "CreateCNChanges", response.Data);
                else
                    MessagingCenter.Send<BaseViewModel, CreditNoteModel>(this, "UpdateCNDetailChanges", response.Data);
            }
            catch (Exception e)
            {
                // Any exception from building or sending the request is reported as an error state
                // with its message. IsBusy is reset afterwards on both the success and the error
                // path.
                SubmitActions(ResourceClient<object>.Error(e.Message));
            }
            IsBusy = false;
        }

        private SalesOrderApplicationModel GetRequestDTO(bool isDraft)
        {
            // BuildRequestDTO runs before ApplicationModel is read. If no ship-to address is
            // selected, ShipToCode is ""; if no contact person is selected, Contact is 0. The item
            // list is a snapshot of OrderManager's lines at call time.
            BuildRequestDTO();
            return new SalesOrderApplicationModel((SalesOrderModel)ApplicationModel)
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
