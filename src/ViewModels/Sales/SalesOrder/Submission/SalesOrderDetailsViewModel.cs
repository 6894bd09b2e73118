/*
 * Detail screen for one sales order, used both by the person who submitted it and by an approver.
 * The constructor stores the order and approval ids and sets IsRefreshing. The LoadItemDetails
 * override fetches the order, and SetupDataFromSOModel then derives labels, approval flags, open
 * quantities, the options menu and the summary boxes. Submit, delete, status-check, approve and
 * reject all go through ProcessRequest. It calls the repository, sends MessagingCenter messages so
 * that list screens can update, and in most cases sets IsRefreshing again.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;


using DaltaLio.Helpers.Enums;
using DaltaLio.Helpers.Utilities;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using DaltaLio.Repository.Sales;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;

using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.SalesOrder.Submission
{
    public class SalesOrderDetailsViewModel : SaleDetailViewModel
	{
		/// <summary>
		/// _salesOrderId is used for order calls such as fetch, delete, submit and status check.
		/// _approvalId is used for approve and reject and for the approval-removal message.
		/// </summary>
		private string _salesOrderId, _approvalId;

		public ObservableCollection<SalesOrderItemModel> SalesItems { get; set; }

		public ObservableCollection<KeyValueItemModel> ApprovalDetails { get; set; }


		/// <summary>
		/// Each read of the property creates a new Command. Every one of them runs SubmitRequest
		/// with SUBMIT.
		/// </summary>
		public ICommand SubmitApplicationCommand => new Command(async x => await SubmitRequest(DetailActionEnum.SUBMIT));


		public SalesOrderRepository salesOrderRepository;

		private string _SOcurrency;
		public string SOCurrency
		{
			get => _SOcurrency;
			set => SetProperty(ref _SOcurrency, value);
		}


		SalesOrderModel _salesOrderModel;

		public SalesOrderModel SalesOrderModel
		{
			get => this._salesOrderModel;
			set => this.SetProperty(ref this._salesOrderModel, value);
		}

		private string _superiorComments;
		public string SuperiorComments
		{
			get => this._superiorComments;
			set => SetProperty(ref this._superiorComments, value);
		}

		string _approvalByDescription = "";
		public string ApprovalByDescription
		{
			get => _approvalByDescription;
			set => SetProperty(ref _approvalByDescription, value);
		}

		string _approvalOnDescription = "";
		public string ApprovalOnDescription
		{
			get => _approvalOnDescription;
			set => SetProperty(ref _approvalOnDescription, value);
		}

		private bool _isSubmitButtonShown;

		public bool IsSubmitButtonShown
		{
			get => this._isSubmitButtonShown;
			set => this.SetProperty(ref this._isSubmitButtonShown, value);
		}

		private bool _showStatus;
		public bool ShowStatus
		{
			get => _showStatus;
			set => SetProperty(ref _showStatus, value);
		}

		public SalesOrderDetailsViewModel(string salesOrderModelId, string approvalId, bool isForApproval)
		{
			this._salesOrderId = salesOrderModelId;
			this._approvalId = approvalId;
			this.IsForApproval = isForApproval;
			this.salesOrderRepository = new SalesOrderRepository();
			this.IsToolbarAvailable = false;
			this.IsRefreshing = true;
		}

		private void SetupDataFromSOModel()
		{

			// Any status other than APPROVED, draft included, gets the "Rejected" labels.
			this.ApprovalOnDescription = this.SalesOrderModel.StatusCode == StatusEnum.ApprovalStatusEnum.APPROVED ? "Approved On" : "Rejected On";
			this.ApprovalByDescription = this.SalesOrderModel.StatusCode == StatusEnum.ApprovalStatusEnum.APPROVED ? "Approved By" : "Rejected By";
			// Can only turn IsForApproval off: it stays true only if it was already true and the
			// current user is an approver of this order.
			this.IsForApproval = this.IsForApproval && this.SalesOrderModel.IsForCurrentUserApproval(SessionManager.GetCurrentUserPersonalId);
			// The submit button appears only outside approval mode and only when Status equals the
			// draft status code.
			this.IsSubmitButtonShown = !this.IsForApproval && this.SalesOrderModel.Status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT);

			// OpenQty is cleared to null for drafts and set to zero for every other status.
			if (SalesOrderModel.StatusCode == StatusEnum.ApprovalStatusEnum.DRAFT)
				SalesOrderModel.DocItems.ForEach(x => x.OpenQty = null);
			else
				SalesOrderModel.DocItems.ForEach(x => x.OpenQty = 0);

			SOCurrency = SalesOrderModel.Currency;
			// SetupMoreOptionsMenu reads Status, StatusCode and DocStatusCode, so SalesOrderModel
			// must already be set.
			SetupMoreOptionsMenu();
			SalesOrderModel.SetupTemporaryBPInfo();
			SetupBoxItems();
		}

		private void SetupBoxItems()
		{
			// Three boxes are used only for an approved order whose DocStatusCode is not NULL;
			// otherwise two boxes show date and total.
			bool isShowedStatus = this.SalesOrderModel != null && this.SalesOrderModel.StatusCode == StatusEnum.ApprovalStatusEnum.APPROVED && this.SalesOrderModel.DocStatusCode != DocStatusEnum.DocumentStatusEnum.NULL;

			this.SalesBoxCount = isShowedStatus ? 3 : 2;
			// ShowStatus is true exactly when the document-status box is absent.
			this.ShowStatus = !isShowedStatus;

			if (isShowedStatus)
			{
				// The status description is upper-cased for the box.
				this.FirstBoxItem = SalesDetailBoxItem.DocStatus(DocStatusEnum.GetDocStatusDescription(SalesOrderModel.DocStatusCode).ToUpper());
				this.SecondBoxItem = SalesDetailBoxItem.DocDate(this.SalesOrderModel?.DocDate);
				this.ThirdBoxItem = SalesDetailBoxItem.TotalAmount(this.SalesOrderModel?.TotalAmount, this.SalesOrderModel?.Currency);
			}
			else
			{
				this.FirstBoxItem = SalesDetailBoxItem.DocDate(this.SalesOrderModel?.DocDate);
				this.SecondBoxItem = SalesDetailBoxItem.TotalAmount(this.SalesOrderModel?.TotalAmount, this.SalesOrderModel?.Currency);
			}
		}

		private void SetupMoreOptionsMenu()
		{
			// More Options
			var optionsList = SetupMoreOptionsMenu(this.SalesOrderModel.Status);

			// Add Options (check: sap operation) for sales order approved items;
			if (this.SalesOrderModel.DocStatusCode == 0 && this.SalesOrderModel.StatusCode == StatusEnum.ApprovalStatusEnum.APPROVED)
			{
				optionsList.Add(NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_SALES_INVOICE);
				optionsList.Add(NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_PROFORMA_INVOICE);
				optionsList.Add(NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_DELIVERY_ORDER);
				optionsList.Add(NavigationMenuEnum.MoreOptionsKeyEnum.CLOSE_SALES_ORDER);

				UpdateMenus(optionsList);
				// The width is set only in this branch; the else branch leaves MenuWidth
				// unchanged.
				this.MenuWidth = 220;
			}
			else
				UpdateMenus(optionsList);
		}

		protected override async Task LoadItemDetails()
		{
			this.IsToolbarAvailable = false;
			// resp.Data is dereferenced on the next lines, so a response without data throws here.
			var resp = await this.salesOrderRepository.GetSalesOrderDetails(this._salesOrderId);

			this.SalesOrderModel = resp.Data;
			//save a temp copy of discount amount input
			this.SalesOrderModel.UserInputDiscount = resp.Data.DiscountAmount;

			this.Remarks = "";

			// Approval progress is shown for every status except draft.
			this.IsApprovalProgressShown = this.SalesOrderModel.Status != StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT);
			this.ApprovalDetailsModel = this.SalesOrderModel.GetApprovalDetails(false);

			// Must run after SalesOrderModel is assigned, because every step inside it reads the
			// model.
			this.SetupDataFromSOModel();

			// For a CardName of "N" and a CardCode of "C1", the header becomes "N\n(BP#C1)". With
			// no BpDetails it is just "N".
			var cardCodeStr = SalesOrderModel == null || SalesOrderModel.BpDetails == null ? "" : "\n(BP#" + SalesOrderModel.BpDetails.CardCode + ")";
			this.HeaderDescription = SalesOrderModel == null ? "" : SalesOrderModel.CardName + cardCodeStr;

			// The toolbar is re-enabled only after every step above has finished without an
			// exception.
			this.IsToolbarAvailable = true;
		}

		#region Methods

		public async void OnDeleteApplication()
		{
			// Ignores the request while another action is running.
			if (IsBusy) return;
			// Unlike the status check, delete passes false as the second argument to SubmitRunner.
			await SubmitRunner(ProcessRequest(DetailActionEnum.DELETE), false);
		}

		public async void OnCheckDocStatus()
		{
			if (IsBusy) return;
			await SubmitRunner(ProcessRequest(DetailActionEnum.CHECK_STATUS));
		}

		protected override async Task<string> ProcessRequest(DetailActionEnum action)
		{
			var message = "";

			switch (action)
			{
				// DELETE returns from inside the switch, so it skips the approve/reject block and
				// the IsRefreshing step at the end.
				case DetailActionEnum.DELETE:
					var respDelete = await this.salesOrderRepository.DeleteSalesOrder(this._salesOrderId);
					// Sends only the id, wrapped in a new model, so that listeners can find the
					// order to remove.
					MessagingCenter.Send<BaseViewModel, SalesOrderModel>(this, "DeleteSODetailChanges", new SalesOrderModel { Id = this._salesOrderId });
					//afterwards, for those from submission - continue with same logic as approval - i.e. update the status
					this.IsForApproval = false;
					SubmitActions(ResourceClient<object>.Success("delete", "Sales Order Deleted"));
					return respDelete.Data;
				case DetailActionEnum.SUBMIT:

					var resp = await this.salesOrderRepository.SubmitDraftSalesOrder(this._salesOrderId, new SalesOrderApplicationModel(SalesOrderModel));

					// Broadcasts a new SalesOrderModel built from the submit response so that list
					// screens can replace their copy.
					MessagingCenter.Send<BaseViewModel, SalesOrderModel>(this, "UpdateSODetailChanges", new SalesOrderModel(resp.Data));

					message = resp.Message;

					break;
				case DetailActionEnum.CHECK_STATUS:

					var respCheckStatus = await this.salesOrderRepository.CheckSalesOrderDocStatus(this._salesOrderId);
					this.IsForApproval = false;
					message = respCheckStatus.Message;

					break;
				case DetailActionEnum.APPROVE:
					message = (await this.salesOrderRepository.ApproveApplication(_approvalId, Remarks)).Message;
					break;
				case DetailActionEnum.REJECT:
					message = (await this.salesOrderRepository.RejectApplication(_approvalId, Remarks)).Message;
					break;
				default:
					break;
			}

			// After an approve or reject, approval mode ends and the approval id is broadcast so
			// that approval lists can drop it.
			if (action == DetailActionEnum.REJECT || action == DetailActionEnum.APPROVE)
			{
				this.IsForApproval = false;
				MessagingCenter.Send<BaseViewModel, string>(this, "DeleteSOApprovalDetailChanges", _approvalId);
			}

			// The same flag the constructor sets before the first load. It is set for every action
			// that reaches this point.
			this.IsRefreshing = true;
			return message;
		}

		#endregion
	}
}
