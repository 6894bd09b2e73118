/*
 * Shows one purchase requisition and runs its delete, submit, approve and reject actions. The
 * constructor can take a preloaded model from the route's Tag. LoadItemDetails, an override of the
 * base class, fetches the record by the route's DetailId, recomputes line and header totals, and
 * sets the approval, submission and toolbar flags. ProcessRequest is handed to the base
 * SubmitRunner and SubmitRequest helpers, and it broadcasts each outcome through MessagingCenter
 * so other screens can refresh. Every assignment of PurchaseRequisitionModel rebuilds the
 * more-options menu from the model's status.
 */
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Enums;
using DaltaLio.Repository.Sales;
using DaltaLio.Models.Sales.PurchaseRequisition;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.RestApiClient;
using DaltaLio.ViewModels.Common;

namespace DaltaLio.ViewModels.Sales.PurchaseRequisition.Submission
{
    public class PurchaseRequisitionDetailsViewModel : SaleDetailViewModel
    {
        readonly PurchaseRequisitionRepository _purchaseRequisitionRepository;
        /// <summary>
        /// Backing field for PurchaseRequisitionModel; the property setter also rebuilds the
        /// more-options menu.
        /// </summary>
        PurchaseRequisitionModel purchaseRequisitonModel;
        public ObservableCollection<PurchaseRequisitionItemModel> PurchaseRequisitionItems { get; set; }
        public PurchaseRequisitionModel PurchaseRequisitionModel
        {
            get => purchaseRequisitonModel;
            set
            {
                SetProperty(ref purchaseRequisitonModel, value);
                // SetupMoreOptionsMenu reads Status, so the assigned model must be non-null. Both
                // the constructor's Tag assignment and LoadItemDetails go through here.
                SetupMoreOptionsMenu();
            }
        }

        public ICommand SubmitApplicationCommand
        {
            // A new Command is built on every read. It passes SUBMIT to the base SubmitRequest.
            get => new Command(async (x) => await SubmitRequest(DetailActionEnum.SUBMIT));
        }

        public PurchaseRequisitionDetailsViewModel(DetailApprovalRouteModel routeModel)
        {
            _routeModel = routeModel;
            _purchaseRequisitionRepository = new PurchaseRequisitionRepository();

            // The Tag, when present, must be a PurchaseRequisitionModel; any other type makes the
            // cast throw InvalidCastException. It gives the page a model and a menu before
            // LoadItemDetails runs.
            if (_routeModel.Tag != null)
            {
                PurchaseRequisitionModel = (PurchaseRequisitionModel)_routeModel.Tag;
            }
            PurchaseRequisitionItems = new ObservableCollection<PurchaseRequisitionItemModel>();
            IsToolbarAvailable = false;

            IsRefreshing = true;

            SalesBoxCount = 0;
        }

        protected async override Task LoadItemDetails()
        {
            IsToolbarAvailable = false;

            // The code reads result.Data straight away, so the repository must return a populated
            // Data.
            var result = await _purchaseRequisitionRepository.GetPurchaseById(_routeModel.DetailId);
            // Line and header totals are recomputed here, overwriting the values that came back.
            // For example, lines of 3 × 12.50 and 2 × 5.00 give 37.50 and 10.00, so TotalAmount is
            // 47.50.
            result.Data.PRItems.ForEach(p => p.ItemTotalPrice = p.Qty * p.UnitPrice);
            result.Data.TotalAmount = result.Data.PRItems.Sum(p => p.ItemTotalPrice);
            // Assigned after the totals are computed, so the bound model and the rebuilt menu see
            // the final values.
            PurchaseRequisitionModel = result.Data;

            // The approval progress is hidden only while the requisition is still a draft.
            IsApprovalProgressShown = PurchaseRequisitionModel.Status != StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT);

            ApprovalDetailsModel = PurchaseRequisitionModel.GetApprovalDetails(false);
            // Clear and AddRange keep the same collection instance, so existing bindings to
            // PurchaseRequisitionItems stay attached.
            PurchaseRequisitionItems.Clear();
            PurchaseRequisitionItems.AddRange(result.Data.PRItems);
            IsMoreOptionsShown = false;

            // Approval controls need both conditions: the route was opened for approval, and the
            // model says the logged-in user is an approver.
            IsForApproval = _routeModel.IsForApproval && PurchaseRequisitionModel.IsForCurrentUserApproval(_loggedInId);
            IsForSubmission = _routeModel.IsDefaultRoute && PurchaseRequisitionModel.IsDisplaySubmitForm;
            IsToolbarAvailable = _routeModel.IsDefaultRoute && PurchaseRequisitionModel != null;
        }

        public async void OnDeleteApplication()
        {
            // The IsBusy guard stops a second delete from starting while one is already running.
            if (IsBusy) return;
            // ProcessRequest starts running as soon as it is called here, before SubmitRunner
            // receives its Task.
            await SubmitRunner(ProcessRequest(DetailActionEnum.DELETE), false);
        }

        protected override async Task<string> ProcessRequest(DetailActionEnum action)
        {
            string message = "";
            switch (action)
            {
                case DetailActionEnum.DELETE:
                    // Delete is keyed by DetailId, while approve and reject are keyed by
                    // ApprovalId.
                    var deleteResponse = await _purchaseRequisitionRepository.DeleteApplication(_routeModel.DetailId);
                    // Broadcasts only the deleted Id so that listeners can drop the record.
                    MessagingCenter.Send<BaseViewModel, PurchaseRequisitionSubmissionModel>(this, "DeletePRDetailChanges", new PurchaseRequisitionSubmissionModel {
                        Id = _routeModel.DetailId
                    });
                    // DELETE reports through SubmitActions itself and returns early. It therefore
                    // skips the approval broadcast and the IsRefreshing reset below.
                    SubmitActions(ResourceClient<object>.Success("delete", deleteResponse.Data));
                    return deleteResponse.Data;
                case DetailActionEnum.SUBMIT:
                    var requestModel = new PurchaseRequisitionApplicationModel(PurchaseRequisitionModel);
                    var submitResponse = await _purchaseRequisitionRepository.SubmitDraftPurchaseRequest(_routeModel.DetailId, requestModel);
                    MessagingCenter.Send<BaseViewModel, PurchaseRequisitionSubmissionModel>(this, "UpdatePRDetailChanges", new PurchaseRequisitionSubmissionModel(submitResponse.Data));
                    message = submitResponse.Message;
                    break;
                case DetailActionEnum.APPROVE:

                    // Approve and reject send the Remarks text entered on the page along with
                    // ApprovalId, and pass back the server's message.
                    message = (await _purchaseRequisitionRepository.ApproveApplication(_routeModel.ApprovalId, Remarks)).Message;
                    break;
                case DetailActionEnum.REJECT:
                    message = (await _purchaseRequisitionRepository.RejectApplication(_routeModel.ApprovalId, Remarks)).Message;
                    break;
            }

            // DELETE has already returned, so this covers APPROVE, REJECT and any unlisted action.
            // Approval lists are told which ApprovalId changed.
            if (action != DetailActionEnum.SUBMIT)
            {
                MessagingCenter.Send<BaseViewModel, string>(this, "UpdatePRApprovalDetailChanges", _routeModel.ApprovalId);
            }
            // Setting IsRefreshing after an action mirrors the constructor's initial setting.
            IsRefreshing = true;
            return message;
        }

        public void SetupMoreOptionsMenu()
        {
            // Draft → EDIT and DELETE; Rejected → DUPLICATE and DELETE; any other status →
            // DUPLICATE only.
            MoreOptionMenus = new ObservableCollection<NavigationMenuModel>();
            var menus = new ObservableCollection<NavigationMenuEnum.MoreOptionsKeyEnum>();

            if(PurchaseRequisitionModel.Status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT))
            {
                menus.Add(NavigationMenuEnum.MoreOptionsKeyEnum.EDIT);
            } else { menus.Add(NavigationMenuEnum.MoreOptionsKeyEnum.DUPLICATE); }

            if (PurchaseRequisitionModel.Status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.REJECTED) || PurchaseRequisitionModel.Status == StatusEnum.GetApprovalStatusCode(StatusEnum.ApprovalStatusEnum.DRAFT))
            {
                menus.Add(NavigationMenuEnum.MoreOptionsKeyEnum.DELETE);
            }

            MoreOptionMenus = new ObservableCollection<NavigationMenuModel>();
            // The menu collection is replaced with the helper's result. Because it is replaced
            // rather than modified, the change notification below is raised explicitly.
            MoreOptionMenus = NavigationMenuHelper.MoreOptionsBuilder(menus);
            MenuWidth = 120;

            OnPropertyChanged(nameof(MoreOptionMenus));
        }
    }
}
