/*
 * Shows one credit note and carries out the actions on it. The constructor may seed the model from
 * the route tag and sets IsRefreshing. LoadItemDetails fetches the note by DetailId, fills the
 * item list and derives the approval, submission and toolbar flags. Each assignment to
 * CreditNoteModel rebuilds the options menu and the summary boxes. ProcessRequest sends delete,
 * submit, approve or reject to the repository, broadcasts the change through MessagingCenter and
 * sets IsRefreshing again.
 */
using DaltaLio.Models.Sales.CreditNote.Create;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Common;
using DaltaLio.Models.Sales;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Sales.SalesOrder.CreateSalesOrder;
using DaltaLio.Repository.Sales;
using DaltaLio.ViewModels.Common;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.Sales.CreditNote.Submission
{
    public class CreditNoteDetailsViewModel : SaleDetailViewModel
    {
        private readonly CreditNoteRepository _creditRepository;
        public ObservableCollection<CreditNoteItemModel> OrderedItems { get; set; }
        private CreditNoteModel _creditNoteModel;

        /// <summary>
        /// Each assignment, whether from the route tag or from a fetch, rebuilds the menu and the
        /// boxes, so they always reflect the model last set.
        /// </summary>
        public CreditNoteModel CreditNoteModel
        {
            get { return _creditNoteModel; }
            set
            {
                SetProperty(ref _creditNoteModel, value);
                SetupMoreOptionsMenu();
                SetupBoxItems();
            }
        }

        private bool _showStatus;

        public bool ShowStatus
        {
            get { return _showStatus; }
            set
            {
                SetProperty(ref _showStatus, value);
            }
        }

        /// <summary>
        /// The getter creates a new Command on every read; running it goes through SubmitRequest
        /// with the SUBMIT action.
        /// </summary>
        public ICommand SubmitApplicationCommand => new Command(async (x) => await SubmitRequest(DetailActionEnum.SUBMIT));

        public CreditNoteDetailsViewModel(DetailApprovalRouteModel routeModel)
        {
            _routeModel = routeModel;
            _creditRepository = new CreditNoteRepository();

            // When present, the tag must be a CreditNoteModel; a tag of another type makes the
            // cast throw InvalidCastException.
            if (_routeModel.Tag != null)
            {
                CreditNoteModel = (CreditNoteModel)_routeModel.Tag;
            }

            OrderedItems = new ObservableCollection<CreditNoteItemModel>();

            IsToolbarAvailable = false;
            IsRefreshing = true;
        }



        protected async override Task LoadItemDetails()
        {
            IsToolbarAvailable = false;
            var cn = await _creditRepository.GetCreditNoteById(_routeModel.DetailId);

            CreditNoteModel = cn.Data;
            // Seeds the editable discount with the stored discount amount, so the input starts at
            // the saved value.
            CreditNoteModel.UserInputDiscount = cn.Data.DiscountAmount;

            CreditNoteModel.SetupTemporaryBPInfo();

            // The approval progress is shown for every status except draft.
            IsApprovalProgressShown = CreditNoteModel.Status != StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT);
            ApprovalDetailsModel = CreditNoteModel.GetApprovalDetails(false);
            // Clearing before adding stops a repeated load from appending a second copy of the
            // same items.
            OrderedItems.Clear();
            OrderedItems.AddRange(cn.Data.DocItems);

            IsMoreOptionsShown = false;
            // Approval controls need both a route opened for approval and the current user being
            // an approver on this note.
            IsForApproval = _routeModel.IsForApproval && CreditNoteModel.IsForCurrentUserApproval(_loggedInId);
            IsForSubmission = _routeModel.IsDefaultRoute && CreditNoteModel.Status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT);
            IsToolbarAvailable = _routeModel.IsDefaultRoute && CreditNoteModel != null;
        }

        /// <summary>
        /// Starts from the base menu keys for the current status. Open documents get two extra
        /// entries and a width of 200. For other statuses MenuWidth is left as it was.
        /// </summary>
        public void SetupMoreOptionsMenu()
        {
            var keys = SetupMoreOptionsMenu(CreditNoteModel.Status);

            if (CreditNoteModel.SalesDocStatus == DocStatusEnum.GetDocStatusCode(DocStatusEnum.DocumentStatusEnum.OPEN))
            {
                keys.Add(NavigationMenuEnum.MoreOptionsKeyEnum.COPY_TO_SALES_INVOICE);
                keys.Add(NavigationMenuEnum.MoreOptionsKeyEnum.CANCEL_DELIVERY_ORDER);

                UpdateMenus(keys);

                MenuWidth = 200;
                return;
            }

            UpdateMenus(keys);
        }

        private void SetupBoxItems()
        {
            // Any DocStatusCode other than NULL counts as submitted. Submitted notes get three
            // boxes (doc status, date, total). Otherwise there are two boxes and ShowStatus is
            // true. For example, a NULL code gives SalesBoxCount 2.
            bool _isSalesOrderSubmitted = CreditNoteModel != null && !(CreditNoteModel.DocStatusCode == DocStatusEnum.DocumentStatusEnum.NULL);
            SalesBoxCount = (_isSalesOrderSubmitted ? 3 : 2);
            ShowStatus = !_isSalesOrderSubmitted;

            if (_isSalesOrderSubmitted)
            {
                FirstBoxItem = SalesDetailBoxItem.DocStatus(CreditNoteModel.SalesDocStatus);
                SecondBoxItem = SalesDetailBoxItem.DocDate(CreditNoteModel.DocDate);
                ThirdBoxItem = SalesDetailBoxItem.TotalAmount(CreditNoteModel.TotalAmount, CreditNoteModel?.Currency, "Total Amount");
            }
            else
            {
                FirstBoxItem = SalesDetailBoxItem.DocDate(CreditNoteModel?.DocDate);
                SecondBoxItem = SalesDetailBoxItem.TotalAmount(CreditNoteModel?.TotalAmount, CreditNoteModel?.Currency, "Total Amount");
            }
        }

        /// <summary>
        /// Both the cancel and delete handlers issue the DELETE action; the IsBusy check ignores a
        /// call made while another request is running.
        /// </summary>
        public async void OnCancelApplication() { if (IsBusy) return; await SubmitRunner(ProcessRequest(DetailActionEnum.DELETE), false); }
        public async void OnDeleteApplication() { if (IsBusy) return; await SubmitRunner(ProcessRequest(DetailActionEnum.DELETE), false); }
        protected override async Task<string> ProcessRequest(DetailActionEnum action)
        {
            var _responseMessage = "";

            switch (action)
            {
                case DetailActionEnum.DELETE:
                    var deleteResponse = await _creditRepository.DeleteApplication(_routeModel.DetailId);
                    // Broadcasts a new model that carries only the Id. DELETE then returns early,
                    // so it skips the approval broadcast and the refresh below.
                    MessagingCenter.Send<BaseViewModel, CreditNoteModel>(this, "DeleteCNDetailChanges", new CreditNoteModel { Id = _routeModel.DetailId });
                    SubmitActions.Invoke(RestApiClient.ResourceClient<object>.Success("delete", deleteResponse.Data));
                    return deleteResponse.Data;

                case DetailActionEnum.SUBMIT:
                    // The items are passed as a List<SalesOrderItemModel>, and the broadcast
                    // carries the note returned by the server.
                    var response = await _creditRepository.SubmitDraftCreditNote(_routeModel.DetailId, new SalesOrderApplicationModel(CreditNoteModel) { DocItems = CreditNoteModel.DocItems.ToList<SalesOrderItemModel>() });
                    MessagingCenter.Send<BaseViewModel, CreditNoteModel>(this, "UpdateCNDetailChanges", response.Data);
                    _responseMessage = response.Message;
                    break;

                case DetailActionEnum.APPROVE:
                    // Approve and reject go by ApprovalId rather than DetailId and send the
                    // entered Remarks.
                    _responseMessage = (await _creditRepository.ApproveApplication(_routeModel.ApprovalId, Remarks)).Message;
                    break;

                case DetailActionEnum.REJECT:
                    _responseMessage = (await _creditRepository.RejectApplication(_routeModel.ApprovalId, Remarks)).Message;
                    break;
            }

            // Runs for approve, reject and any action the switch does not list, and an unlisted
            // action leaves the message empty.
            if (action != DetailActionEnum.SUBMIT)
            {
                IsForApproval = false;
                MessagingCenter.Send<BaseViewModel, string>(this, "UpdateCNApprovalDetailChanges", _routeModel.ApprovalId);
            }

            IsRefreshing = true;

            return _responseMessage;
        }

    }
}
