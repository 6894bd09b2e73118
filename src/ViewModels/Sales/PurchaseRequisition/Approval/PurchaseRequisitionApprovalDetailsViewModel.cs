/*
 * Backs a detail screen for one purchase requisition approval: the requisition, its line items and
 * approval details, with approve and reject actions that take remarks. LoadItemCommand fetches the
 * requisition, works out whether the current user may approve it, and refills PRItems. The approve
 * and reject commands both go through ProcessRequest. ProcessRequest reports loading, success or
 * error through the SubmitActions callback and sends the approval Id on the
 * UpdatePRApprovalDetailChanges message. IsFetching guards loading and IsBusy guards submission,
 * so a repeated tap while one is running is ignored.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Utilities;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.PurchaseRequisition;
using DaltaLio.Repository.Sales;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.PurchaseRequisition.Approval
{
    public class PurchaseRequisitionApprovalDetailsViewModel : BaseViewModel
    {
        private readonly PurchaseRequisitionRepository _purchaseRequisitionRepository;
        /// <summary>
        /// The approval record given to the constructor; its Id is what approve, reject and the
        /// broadcast message use.
        /// </summary>
        private readonly PurchaseRequisitionApprovalModel purchaseApprovalModel;
        private PurchaseRequisitionModel purchaseRequisitonModel;
        private ApprovalDetailsModel approvalDetailsModel;
        
        public System.Action<ResourceClient<object>> SubmitActions;

        public ObservableCollection<PurchaseRequisitionItemModel> PRItems { get; set; }
        public ObservableCollection<NavigationMenuModel> MoreOptionMenus { get; set; }
        public PurchaseRequisitionModel PurchaseRequisitionModel { get => purchaseRequisitonModel; set => SetProperty(ref purchaseRequisitonModel, value); }

        public string Remarks { get => remarks; set => SetProperty(ref remarks, value); }
        public bool IsForApproval { get => isForApproval; set => SetProperty(ref isForApproval, value); }

        public ApprovalDetailsModel ApprovalDetailsModel { get => approvalDetailsModel; set => SetProperty(ref approvalDetailsModel, value); }

        public ICommand ShowHideMoreOptions { get; }
        public ICommand LoadItemCommand { get; }
        /// <summary>
        /// Each read of these two properties builds a new Command instance.
        /// </summary>
        public ICommand RejectApplicationCommand { get => new Command(OnRejectApplicationCommand); }
        public ICommand ApproveApplicationCommand { get => new Command(OnApproveApplicationCommand); }

        private string remarks = "";
        private bool isForApproval = true;

        public PurchaseRequisitionApprovalDetailsViewModel(PurchaseRequisitionApprovalModel approvalModel)
        {
            _purchaseRequisitionRepository = new PurchaseRequisitionRepository();
            purchaseApprovalModel = approvalModel;
            PurchaseRequisitionModel = approvalModel.PRDetails;

            PRItems = new ObservableCollection<PurchaseRequisitionItemModel>();

            LoadItemCommand = new Command(OnLoadItem);
            IsRefreshing = true;
        }

        /// <summary>
        /// async void, so callers cannot await it. On success it replaces PurchaseRequisitionModel,
        /// derives ApprovalDetailsModel, and sets IsForApproval from the current user's personal Id
        /// via SessionManager. Exceptions are swallowed, and because the flag resets follow the
        /// catch, IsRefreshing and IsFetching are cleared either way.
        /// </summary>
        private async void OnLoadItem()
        {
            if (IsFetching)
            {
                return;
            }

            IsFetching = true;

            try
            {
                BaseResponse<PurchaseRequisitionModel> result = await _purchaseRequisitionRepository.GetPurchaseById("");

                PurchaseRequisitionModel = result.Data;
                ApprovalDetailsModel = PurchaseRequisitionModel.GetApprovalDetails(false);
                IsForApproval = PurchaseRequisitionModel.IsForCurrentUserApproval(SessionManager.GetCurrentUserPersonalId);
                // Clearing before AddRange makes PRItems mirror the fetched requisition, not
                // accumulate across loads.
                PRItems.Clear();
                PRItems.AddRange(result.Data.PRItems);
            }
            catch (Exception e)
            {

            }

            IsRefreshing = false;
            IsFetching = false;
        }

        private void OnRejectApplicationCommand()
        {
            ProcessRequest(false);
        }

        private void OnApproveApplicationCommand()
        {
            ProcessRequest(true);
        }

        /// <summary>
        /// SubmitActions must be assigned before approve or reject runs, because it is invoked
        /// before the try block.
        /// </summary>
        private async void ProcessRequest(bool isApproved)
        {
            if (IsBusy) { return; }

            IsBusy = true;
            string message = "";

            SubmitActions.Invoke(ResourceClient<object>.Loading());
            try
            {
                if (isApproved)
                {
                    message = (await _purchaseRequisitionRepository.ApproveApplication(purchaseApprovalModel.Id, Remarks)).Message;
                }
                else
                {
                    message = (await _purchaseRequisitionRepository.RejectApplication(purchaseApprovalModel.Id, Remarks)).Message;
                }

                // Only after the repository call succeeds is IsRefreshing set and the approval Id
                // broadcast; success is then reported with the server message.
                IsRefreshing = true;
                MessagingCenter.Send<BaseViewModel, string>(this, "UpdatePRApprovalDetailChanges", purchaseApprovalModel.Id);
                SubmitActions.Invoke(ResourceClient<object>.Success(null, message));
            }
            catch (Exception e)
            {
                // A repository failure becomes an error result carrying the exception message.
                // IsBusy is cleared afterwards in both paths.
                SubmitActions.Invoke(ResourceClient<object>.Error(e.Message));
            }

            IsBusy = false;
        }
    }
}
