/*
 * Shows one proforma invoice with its summary boxes, its lines and a status-dependent options
 * menu, and carries out delete, submit, approve and reject on it. A model passed in the route Tag
 * is shown at once; LoadItemDetails later replaces it with the server copy. Each assignment to
 * InvoiceModel rebuilds the menu and the boxes. ProcessRequest calls the repository for each
 * action, broadcasts changes over MessagingCenter, records the outcome in _dummyStatus and sets
 * IsRefreshing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.Invoice;
using DaltaLio.Models.Sales.ProfomaInvoice;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using DaltaLio.Repository.Sales;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.ProfomaInvoice.Submission
{
    public class ProformaInvoiceDetailsViewModel : SaleDetailViewModel
    {
        private readonly ProfomaInvoiceRepository _invoiceRepository;
        private ProformaInvoiceModel _invoiceModel;

        public ObservableCollection<InvoiceItemModel> OrderedItems { get; set; }

        /// <summary>
        /// The setter needs a non-null value, because SetupMoreOptionsMenu reads its Status and
        /// SalesDocStatus.
        /// </summary>
        public ProformaInvoiceModel InvoiceModel
        {
            get => _invoiceModel;
            set
            {
                SetProperty(ref _invoiceModel, value);
                SetupMoreOptionsMenu();
                SetupBoxItems();
            }
        }

        private bool _showStatus;

        public bool ShowStatus
        {
            get => _showStatus;
            set
            {
                SetProperty(ref _showStatus, value);
            }
        }

        private bool _docstatuscode;

        public bool DocStatusCode
        {
            get => _docstatuscode;
            set
            {
                SetProperty(ref _docstatuscode, value);
            }
        }

        public ICommand SubmitApplicationCommand =>
            new Command(async x =>
            {
                await SubmitRequest(
                    DetailActionEnum.SUBMIT);
            });

        public ProformaInvoiceDetailsViewModel(DetailApprovalRouteModel routeModel)
        {
            _routeModel = routeModel;
            _invoiceRepository = new ProfomaInvoiceRepository();

            if (_routeModel.Tag != null)
            {
                InvoiceModel = (ProformaInvoiceModel)_routeModel.Tag;
            }

            OrderedItems = new ObservableCollection<InvoiceItemModel>();

            IsToolbarAvailable = false;
            IsRefreshing = true;
        }

        /// <summary>
        /// The toolbar stays hidden while loading. Approval progress is shown for any status except
        /// draft, and submission only for a draft opened through the default route. The item list
        /// is cleared and refilled so that repeated loads do not duplicate lines.
        /// </summary>
        protected override async Task LoadItemDetails()
        {
            IsToolbarAvailable = false;
            var response = await _invoiceRepository.GetInvoiceById(_routeModel.DetailId);

            InvoiceModel = response.Data;
            SetupTemporaryBPInfo();
            
            IsApprovalProgressShown = InvoiceModel.Status != StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT);
            ApprovalDetailsModel = InvoiceModel.GetApprovalDetails(false);

            OrderedItems.Clear();
            OrderedItems.AddRange(response.Data.DocItems);
            IsMoreOptionsShown = false;
            // Once ProcessRequest has stored an outcome in _dummyStatus, approve and reject stay
            // hidden on later reloads even if the route asks for approval.
            IsForApproval = _routeModel.IsForApproval && _dummyStatus == "";
            IsForSubmission = _routeModel.IsDefaultRoute && InvoiceModel?.Status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT);
            IsToolbarAvailable = _routeModel.IsDefaultRoute && InvoiceModel != null;
        }

        void SetupTemporaryBPInfo()
        {
            // Without partner details, the document's own contact fields are kept. With them, all
            // six fields are overwritten, with nulls included.
            if (InvoiceModel.BpDetails == null) return;
            
            InvoiceModel.Address = InvoiceModel.BpDetails.ShippingAddress;
            InvoiceModel.ContactPerson = InvoiceModel.BpDetails.ContactPerson;
            InvoiceModel.MobileNum = InvoiceModel.BpDetails.ContactEL1;
            InvoiceModel.Telephone1 = InvoiceModel.BpDetails.Phone1;
            InvoiceModel.Telephone2 = InvoiceModel.BpDetails.Phone2;
            InvoiceModel.Email = InvoiceModel.BpDetails.Email;
        }

        public void SetupMoreOptionsMenu()
        {
            // An open document also disables credit note and e-invoice, and a closed or approved
            // one disables e-invoice. Open is checked first, so an open approved document gets
            // both disabled. MenuWidth is set to 200 only in those two branches and is left
            // unchanged otherwise.
            var disabledMenus = SetupMoreOptionsMenu(InvoiceModel.Status);

            if (InvoiceModel.SalesDocStatus == DocStatusEnum.GetDocStatusCode(DocStatusEnum.DocumentStatusEnum.OPEN))
            {
                disabledMenus.Add(NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_CREDIT_NOTE);
                disabledMenus.Add(NavigationMenuEnum.MoreOptionsKeyEnum.SEND_E_INVOICE);

                UpdateMenus(disabledMenus);
                MenuWidth = 200;

            }
            else if (InvoiceModel.SalesDocStatus == DocStatusEnum.GetDocStatusCode(DocStatusEnum.DocumentStatusEnum.CLOSED) ||
                InvoiceModel.Status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.APPROVED))
            {
                disabledMenus.Add(NavigationMenuEnum.MoreOptionsKeyEnum.SEND_E_INVOICE);

                UpdateMenus(disabledMenus);
                MenuWidth = 200;
            }
            else
            {
                UpdateMenus(disabledMenus);
            }
        }

        private void SetupBoxItems()
        {
            // A non-empty SalesDocStatus gives three boxes: status, date, and the total labelled
            // Total Amount. Otherwise ShowStatus is set and two boxes show the date and the same
            // total labelled Pre - Payment.
            var hasDocStatus = InvoiceModel != null && InvoiceModel.SalesDocStatus != null && InvoiceModel.SalesDocStatus != "";
            SalesBoxCount = hasDocStatus ? 3 : 2;
            ShowStatus = !hasDocStatus;
            // Only the NULL enum value gives false. A null InvoiceModel yields a null comparison
            // that is not equal to NULL, so the flag becomes true.
            DocStatusCode = InvoiceModel?.DocStatusCode == DocStatusEnum.DocumentStatusEnum.NULL ? false : true;

            if (hasDocStatus)
            {
                FirstBoxItem = SalesDetailBoxItem.DocStatus(InvoiceModel?.SalesDocStatus);
                SecondBoxItem = SalesDetailBoxItem.DocDate(InvoiceModel?.DocDate);
                ThirdBoxItem = SalesDetailBoxItem.TotalAmount(InvoiceModel?.TotalAmount, InvoiceModel?.Currency, "Total Amount");
            }
            else
            {
                FirstBoxItem = SalesDetailBoxItem.DocDate(InvoiceModel?.DocDate);
                SecondBoxItem = SalesDetailBoxItem.TotalAmount(InvoiceModel?.TotalAmount, InvoiceModel?.Currency, "Pre - Payment");
            }
        }

        /// <summary>
        /// Both cancel and delete run the DELETE action, and a busy view model ignores the call.
        /// </summary>
        public async void OnCancelApplication()
        {
            if (IsBusy) return;
            await SubmitRunner(ProcessRequest(DetailActionEnum.DELETE), false);
        }
        public async void OnDeleteApplication()
        {
            if (IsBusy) return;
            await SubmitRunner(ProcessRequest(DetailActionEnum.DELETE), false);
        }

        /// <summary>
        /// Each case needs its own id: delete and submit use DetailId, while approve and reject use
        /// ApprovalId together with the entered Remarks.
        /// </summary>
        protected override async Task<string> ProcessRequest(DetailActionEnum action)
        {
            var message = "";

            switch (action)
            {
                case DetailActionEnum.DELETE:
                    var response = await _invoiceRepository
                        .DeleteApplication(_routeModel.DetailId);

                    // Listeners get a stub carrying only the Id of the deleted invoice. Delete
                    // returns here with response.Data as the message, so it skips the approval
                    // broadcast and the refresh below.
                    MessagingCenter.Send<BaseViewModel, ProformaInvoiceModel>(this, "DeleteProformaInvoiceDetailChanges", new ProformaInvoiceModel() { Id = _routeModel.DetailId });

                    SubmitActions.Invoke(ResourceClient<object>.Success("delete", response.Data));

                    return response.Data;
                case DetailActionEnum.SUBMIT:
                    // The draft is submitted from the current InvoiceModel and its lines as a
                    // sales order request.
                    var orderResponse = await _invoiceRepository
                        .SubmitDraftInvoice(_routeModel.DetailId, new SalesOrderApplicationModel(InvoiceModel)
                    {
                        DocItems = InvoiceModel.DocItems.ToList<SalesOrderItemModel>(),
                    });

                    MessagingCenter.Send<BaseViewModel, ProformaInvoiceModel>(this, "UpdateProformaInvoiceDetailChanges", orderResponse.Data);

                    message = orderResponse.Message;

                    // delay first before loading actual data.
                    await Task.Delay(1000);

                    _dummyStatus = "P";
                    break;
                case DetailActionEnum.APPROVE:
                    var approveResponse = await _invoiceRepository.ApproveApplication(_routeModel.ApprovalId, Remarks);
                    _dummyStatus = "A";
                    message = approveResponse.Message;
                    break;
                case DetailActionEnum.REJECT:
                    var rejectResponse = await _invoiceRepository.RejectApplication(_routeModel.ApprovalId, Remarks);
                    message = rejectResponse.Message;
                    _dummyStatus = "C";
                    break;
            }

            // Only approve and reject reach this broadcast of the ApprovalId; submit skips it, and
            // delete has already returned.
            if (action != DetailActionEnum.SUBMIT)
                MessagingCenter.Send<BaseViewModel, string>(this, "UpdateProformaInvoiceApprovalDetailChanges", _routeModel.ApprovalId);

            IsRefreshing = true;

            return message;
        }
    }
}
