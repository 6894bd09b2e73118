/*
 * Shows one delivery order's details and runs its actions. The order first comes from the route
 * tag and is replaced by a server load in LoadItemDetails. That load also fills the line list and
 * decides which approval, submission and toolbar controls apply. Every time DeliveryOrderModel is
 * set, the more-options menu and the summary boxes are rebuilt from it. ProcessRequest performs
 * delete, draft submission, approval or rejection and announces the change over MessagingCenter.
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
using DaltaLio.Models.Sales.DeliveryOrder;
using DaltaLio.Models.Sales.DeliveryOrder.Create;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using DaltaLio.Views;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.DeliveryOrder.Submission
{
    public class DeliveryOrderDetailsViewModel : SaleDetailViewModel
    {
        readonly Repository.Sales.DeliveryOrderRepository _deliveryOrderRepository;

        private DeliveryOrderModel _deliveryModel;
        private bool _showStatus;

        #region Properties
        public ObservableCollection<DeliveryOrderItemModel> OrderedItems { get; set; }
        /// <summary>
        /// The value is expected to be non-null, because SetupMoreOptionsMenu reads its Status and
        /// SalesDocStatus.
        /// </summary>
        public DeliveryOrderModel DeliveryOrderModel
        {
            get => _deliveryModel;
            set
            {
                SetProperty(ref _deliveryModel, value);
                SetupMoreOptionsMenu();
                SetupBoxItems();
            }
        }

        public bool ShowStatus
        {
            get => _showStatus;
            set => SetProperty(ref _showStatus, value);
        }

        /// <summary>
        /// Runs the SUBMIT branch of ProcessRequest directly, without the IsBusy check and
        /// SubmitRunner used by the other actions.
        /// </summary>
        public ICommand SubmitApplicationCommand => new Command<object>(async (object x) =>
        {
            await SubmitRequest(DetailActionEnum.SUBMIT);
        });
        #endregion



        /// <summary>
        /// The view starts with the toolbar off and IsRefreshing set to true. OrderedItems is
        /// created after the route tag is applied; the DeliveryOrderModel setter does not use it.
        /// </summary>
        public DeliveryOrderDetailsViewModel(DetailApprovalRouteModel routeModel)
        {
            _routeModel = routeModel;
            _deliveryOrderRepository = new Repository.Sales.DeliveryOrderRepository();

            if (_routeModel.Tag != null)
            {
                DeliveryOrderModel = (DeliveryOrderModel)_routeModel.Tag;
            }

            OrderedItems = new ObservableCollection<DeliveryOrderItemModel>();
            IsToolbarAvailable = false;
            IsRefreshing = true;
        }

        #region Function Override

        /// <summary>
        /// UserInputDiscount is seeded from the server's DiscountAmount, and approval progress is
        /// hidden only for drafts. Approval buttons need an approval route and the current user as
        /// an approver. Submission needs the default route and draft status. The toolbar stays off
        /// during the load and returns only for the default route.
        /// </summary>
        protected override async Task LoadItemDetails()
        {
            IsToolbarAvailable = false;

            BaseResponse<DeliveryOrderModel> item = await _deliveryOrderRepository.GetDeliveryOrderById(_routeModel.DetailId);
            DeliveryOrderModel = item.Data;
            DeliveryOrderModel.UserInputDiscount = item.Data.DiscountAmount;
            DeliveryOrderModel.SetupTemporaryBPInfo();

            IsApprovalProgressShown = DeliveryOrderModel.Status != StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT);
            ApprovalDetailsModel = DeliveryOrderModel.GetApprovalDetails(false);

            OrderedItems.Clear();
            OrderedItems.AddRange(item.Data.DocItems);

            IsMoreOptionsShown = false;
            IsForApproval = _routeModel.IsForApproval && DeliveryOrderModel.IsForCurrentUserApproval(_loggedInId);
            IsForSubmission = _routeModel.IsDefaultRoute && DeliveryOrderModel.Status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT);
            IsToolbarAvailable = _routeModel.IsDefaultRoute && DeliveryOrderModel != null;
        }

        #endregion

        #region Core Functions

        /// <summary>
        /// Open documents also offer copying to a sales invoice and cancelling. MenuWidth is set to
        /// 200 only in that case; otherwise it keeps its previous value.
        /// </summary>
        public void SetupMoreOptionsMenu()
        {
            List<NavigationMenuEnum.MoreOptionsKeyEnum> menus = SetupMoreOptionsMenu(DeliveryOrderModel.Status);

            if (DeliveryOrderModel.SalesDocStatus == DocStatusEnum.GetDocStatusCode(DocStatusEnum.DocumentStatusEnum.OPEN))
            {
                menus.Add(NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_SALES_INVOICE);
                menus.Add(NavigationMenuEnum.MoreOptionsKeyEnum.CANCEL_DELIVERY_ORDER);
                UpdateMenus(menus);
                MenuWidth = 200;
            }
            else
            {
                UpdateMenus(menus);
            }
        }

        /// <summary>
        /// A document whose DocStatusCode is not NULL shows three boxes: status, date and total.
        /// Otherwise it shows two boxes, date and total, and ShowStatus is turned on instead.
        /// </summary>
        private void SetupBoxItems()
        {
            bool hasSAPInfo = DeliveryOrderModel != null && DeliveryOrderModel.DocStatusCode != DocStatusEnum.DocumentStatusEnum.NULL;
            SalesBoxCount = hasSAPInfo ? 3 : 2;
            ShowStatus = !hasSAPInfo;

            if (hasSAPInfo)
            {
                FirstBoxItem = SalesDetailBoxItem.DocStatus(DeliveryOrderModel.SalesDocStatus);
                SecondBoxItem = SalesDetailBoxItem.DocDate(DeliveryOrderModel.DocDate);
                ThirdBoxItem = SalesDetailBoxItem.TotalAmount(DeliveryOrderModel.TotalAmount, DeliveryOrderModel?.Currency);
            }
            else
            {
                FirstBoxItem = SalesDetailBoxItem.DocDate(DeliveryOrderModel?.DocDate);
                SecondBoxItem = SalesDetailBoxItem.TotalAmount(DeliveryOrderModel?.TotalAmount, DeliveryOrderModel?.Currency);
            }
        }

        /// <summary>
        /// Runs the DELETE branch of ProcessRequest through SubmitRunner; a call made while busy is
        /// ignored.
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
        /// Delete returns early with the response data as its message, so it skips the approval
        /// notice and refresh below. Instead it announces the removed id on DeleteDODetailChanges
        /// and reports success itself. Submit sends the current model and its lines as the request.
        /// </summary>
        protected override async Task<string> ProcessRequest(DetailActionEnum action)
        {
            string message = "";

            switch (action)
            {
                case DetailActionEnum.DELETE:
                    var deleteResp = await _deliveryOrderRepository.DeleteApplication(_routeModel.DetailId);
                    MessagingCenter.Send<BaseViewModel, DeliveryOrderModel>(this, "DeleteDODetailChanges", new DeliveryOrderModel { Id = _routeModel.DetailId });
                    SubmitActions.Invoke(ResourceClient<object>.Success("delete", deleteResp.Data));
                    return deleteResp.Data;
                case DetailActionEnum.SUBMIT: //Function for submitting draft
                    BaseResponse<DeliveryOrderModel> resp = await _deliveryOrderRepository.SubmitDraftDeliveryOrder(_routeModel.DetailId, new Models.Sales.SalesOrder.CreateSalesOrder.SalesOrderApplicationModel(DeliveryOrderModel)
                    {
                        DocItems = DeliveryOrderModel.DocItems.ToList<Models.Sales.SalesOrder.SalesOrderItemModel>()
                    });
                    MessagingCenter.Send<BaseViewModel, DeliveryOrderModel>(this, "UpdateDODetailChanges", resp.Data);
                    message = resp.Message;
                    break;
                case DetailActionEnum.APPROVE:
                    message = (await _deliveryOrderRepository.ApproveApplication(_routeModel.ApprovalId, Remarks)).Message;
                    break;
                case DetailActionEnum.REJECT:
                    message = (await _deliveryOrderRepository.RejectApplication(_routeModel.ApprovalId, Remarks)).Message;
                    break;
            }

            // Approve and reject clear the approval buttons and tell the approval list that this
            // approval id changed.
            if (action != DetailActionEnum.SUBMIT)
            {
                IsForApproval = false;
                MessagingCenter.Send<BaseViewModel, string>(this, "UpdateDOApprovalDetailChanges", _routeModel.ApprovalId);
            }
            // Submit, approve and reject all end by setting IsRefreshing to true.
            IsRefreshing = true;
            return message;
        }

        #endregion
    }
}
