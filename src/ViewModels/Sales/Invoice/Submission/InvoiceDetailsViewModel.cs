/*
 * Drives the detail screen of one invoice. It loads the invoice from the repository, works out
 * which header boxes, menu options and approval or submission controls are visible, and runs
 * delete, submit, approve and reject requests. Assigning InvoiceModel is the hub of the class,
 * because its setter rebuilds the more-options menu and the header boxes, so every load passes
 * through it. After a request, other screens are told of the change through MessagingCenter.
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
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using DaltaLio.Repository.Sales;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using Xamarin.Forms;
using Command = Xamarin.Forms.Command;

namespace DaltaLio.ViewModels.Sales.Invoice.Submission
{
    public class InvoiceDetailsViewModel : SaleDetailViewModel
    {
        private readonly InvoiceRepository _invoiceRepository;
        private InvoiceModel _invoiceModel;
        private bool _showStatus;
        private bool _docStatusCode;

        public ObservableCollection<InvoiceItemModel> OrderedItems { get; set; }

        /// <summary>
        /// The setter rebuilds the menu and the boxes on every assignment, including the one in the
        /// constructor. SetupMoreOptionsMenu reads Status and SalesDocStatus without a null check,
        /// so the assigned model must not be null.
        /// </summary>
        public InvoiceModel InvoiceModel
        {
            get => _invoiceModel;
            set
            {
                SetProperty(ref _invoiceModel, value);
                SetupMoreOptionsMenu();
                SetupBoxItems();
            }
        }

        public bool ShowStatus
        {
            get => _showStatus;
            set => SetProperty(ref _showStatus, value);
        }

        public bool DocStatusCode
        {
            get => _docStatusCode;
            set => SetProperty(ref _docStatusCode, value);
        }

        /// <summary>
        /// Each read of this property builds a new Command that calls SubmitRequest with the SUBMIT
        /// action.
        /// </summary>
        public ICommand SubmitApplicationCommand
            => new Command(async (x) => await SubmitRequest(DetailActionEnum.SUBMIT));

        public InvoiceDetailsViewModel(DetailApprovalRouteModel routeModel)
        {
            _routeModel = routeModel;
            _invoiceRepository = new InvoiceRepository();

            // When Tag is set, it seeds the model from the route, so the menu and boxes are built
            // from it right away.
            if (_routeModel.Tag != null)
                InvoiceModel = (InvoiceModel)_routeModel.Tag;

            OrderedItems = new();

            IsToolbarAvailable = false;
            IsRefreshing = true;
        }

        protected override async Task LoadItemDetails()
        {
            // The toolbar stays hidden while loading and is turned back on only at the end, for
            // the default route with a model present.
            IsToolbarAvailable = false;

            // For workflow, call get item api by doc id
            BaseResponse<InvoiceModel> response = await _invoiceRepository.GetInvoiceById(_routeModel.DetailId);
            InvoiceModel = response.Data;
            InvoiceModel.UserInputDiscount = response.Data.DiscountAmount;
            InvoiceModel.SetupTemporaryBPInfo();

            // The approval progress is shown for any status other than draft.
            IsApprovalProgressShown = InvoiceModel.Status != StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT);
            ApprovalDetailsModel = InvoiceModel.GetApprovalDetails(false);

            OrderedItems.Clear();
            OrderedItems.AddRange(response.Data.DocItems);

            IsMoreOptionsShown = false;
            // Approve and reject controls need both an approval route and IsForCurrentUserApproval
            // to accept the logged-in user id.
            IsForApproval = _routeModel.IsForApproval && InvoiceModel.IsForCurrentUserApproval(_loggedInId);
            // Submission is offered only on the default route while the invoice is still a draft.
            IsForSubmission = _routeModel.IsDefaultRoute && InvoiceModel?.Status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT);
            IsToolbarAvailable = _routeModel.IsDefaultRoute && InvoiceModel != null;
        }

        /// <summary>
        /// Starts from the base options for the approval status and adds more by document status.
        /// An open document gains copy to credit note, cancel and send e-invoice, with a menu width
        /// of 200. A closed or approved document gains only send e-invoice, with width 180.
        /// Otherwise the base list is used and MenuWidth keeps its previous value.
        /// </summary>
        public void SetupMoreOptionsMenu()
        {
            List<NavigationMenuEnum.MoreOptionsKeyEnum> menuOptions = SetupMoreOptionsMenu(InvoiceModel.Status);
            if (InvoiceModel.SalesDocStatus == DocStatusEnum.GetDocStatusCode(DocStatusEnum.DocumentStatusEnum.OPEN))
            {
                menuOptions.Add(NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_CREDIT_NOTE);
                menuOptions.Add(NavigationMenuEnum.MoreOptionsKeyEnum.CANCEL_SALES_INVOICE);
                menuOptions.Add(NavigationMenuEnum.MoreOptionsKeyEnum.SEND_E_INVOICE);
                UpdateMenus(menuOptions);
                MenuWidth = 200;
            }
            else if (InvoiceModel.SalesDocStatus == DocStatusEnum.GetDocStatusCode(DocStatusEnum.DocumentStatusEnum.CLOSED)
                || InvoiceModel.Status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.APPROVED))
            {
                menuOptions.Add(NavigationMenuEnum.MoreOptionsKeyEnum.SEND_E_INVOICE);
                UpdateMenus(menuOptions);
                MenuWidth = 180;
            }
            else
                UpdateMenus(menuOptions);
        }

        /// <summary>
        /// A non-empty SalesDocStatus gives three boxes (status, date, total) and hides the
        /// separate status. Null or an empty string gives two boxes (date, total) and shows it.
        /// DocStatusCode is true unless the model's code equals NULL, and it is also true when
        /// InvoiceModel is null, because the lifted comparison then compares null with a value.
        /// </summary>
        private void SetupBoxItems()
        {
            bool hasDocStatus = InvoiceModel != null && InvoiceModel.SalesDocStatus != null && InvoiceModel.SalesDocStatus != "";

            SalesBoxCount = hasDocStatus ? 3 : 2;
            ShowStatus = !hasDocStatus;
            DocStatusCode = InvoiceModel?.DocStatusCode != DocStatusEnum.DocumentStatusEnum.NULL;
            if (hasDocStatus)
            {
                FirstBoxItem = SalesDetailBoxItem.DocStatus(InvoiceModel?.SalesDocStatus);
                SecondBoxItem = SalesDetailBoxItem.DocDate(InvoiceModel?.DocDate);
                ThirdBoxItem = SalesDetailBoxItem.TotalAmount(InvoiceModel?.TotalAmount, InvoiceModel?.Currency, "Total Amount");
            }
            else
            {
                FirstBoxItem = SalesDetailBoxItem.DocDate(InvoiceModel?.DocDate);
                SecondBoxItem = SalesDetailBoxItem.TotalAmount(InvoiceModel?.TotalAmount, InvoiceModel?.Currency, "Total Amount");
            }
        }

        /// <summary>
        /// Runs the same DELETE request as OnDeleteApplication. The IsBusy check drops the call
        /// while another request is running.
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
        /// DELETE returns straight from the switch with the server's data, so the approval
        /// broadcast and the refresh below run only for SUBMIT, APPROVE and REJECT.
        /// </summary>
        protected override async Task<string> ProcessRequest(DetailActionEnum action)
        {
            var message = "";

            switch (action)
            {
                case DetailActionEnum.DELETE:
                    BaseResponse<string> deleted = await _invoiceRepository.DeleteApplication(_routeModel.DetailId);
                    MessagingCenter.Send<BaseViewModel, InvoiceModel>(this, "DeleteInvoiceDetailChanges", new InvoiceModel { Id = _routeModel.DetailId });
                    SubmitActions(ResourceClient<object>.Success("delete", deleted.Data));
                    return deleted.Data;
                case DetailActionEnum.SUBMIT:
                    // ToList<SalesOrderItemModel> relies on IEnumerable covariance, so
                    // InvoiceItemModel must convert by reference to SalesOrderItemModel.
                    BaseResponse<InvoiceModel> submitted = await _invoiceRepository.SubmitDraftInvoice(
                        _routeModel.DetailId, new SalesOrderApplicationModel(InvoiceModel) { DocItems = InvoiceModel.DocItems.ToList<SalesOrderItemModel>() });
                    MessagingCenter.Send<BaseViewModel, InvoiceModel>(this, "UpdateInvoiceDetailChanges", new InvoiceModel(submitted.Data));
                    message = submitted.Message; break;
                case DetailActionEnum.APPROVE:
                    BaseResponse<InvoiceApprovalModel> data = await _invoiceRepository.ApproveApplication(_routeModel.ApprovalId!, Remarks);
                    message = data.Message; break;
                case DetailActionEnum.REJECT:
                    BaseResponse<InvoiceApprovalModel> rejected = await _invoiceRepository.RejectApplication(_routeModel.ApprovalId!, Remarks);
                    message = rejected.Message; break;
            }

            // After approve or reject, the approval controls are hidden and listeners of
            // UpdateInvoiceApprovalDetailChanges receive the approval id.
            if (action != DetailActionEnum.SUBMIT)
            {
                IsForApproval = false;

                MessagingCenter.Send<BaseViewModel, string>(this, "UpdateInvoiceApprovalDetailChanges", _routeModel.ApprovalId);
            }

            IsRefreshing = true;

            return message;
        }
    }
}
