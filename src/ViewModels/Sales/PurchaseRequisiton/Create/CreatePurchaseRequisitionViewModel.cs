/*
 * Builds a purchase requisition for a new application, for editing an existing draft, or as a
 * duplicate of an existing one. OnLoadItem either starts a blank form or fetches the record by id.
 * When duplicating, it clears the document number, the status and the id, so the next save creates
 * a new application. Lines live in PRItems, each tagged with a TempId used to find it when
 * editing, and ComputeTotal re-sums SalesTotalAmount after each change. Saving a draft and
 * submitting both go through ProcessApplication, which chooses create, edit or submit, broadcasts
 * the result through MessagingCenter and reports it via SubmitActions. The page must assign
 * EditItemAction, SubmitActions and GetDataActions before use, because they are invoked without
 * null checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Utilities;
using DaltaLio.Models.Sales.PurchaseRequisition;
using DaltaLio.Models.Sales.SalesOrder;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.ViewModels.Common;
using DaltaLio.RestApiClient;
using DaltaLio.Repository.Sales;

namespace DaltaLio.ViewModels.Sales.PurchaseRequisiton.Create
{
    public class CreatePurchaseRequisitionViewModel : BaseViewModel
    {
        readonly PurchaseRequisitionRepository _purchaseRequistionRepository;
        bool _isForDuplicate;
        /// <summary>
        /// Snapshot of the required date, compared by IsSameDocDueDate and refreshed by
        /// UpdatePrevDate and OnLoadItem.
        /// </summary>
        DateTime? prevRequiredDate;
        PurchaseRequisitionApplicationModel _purchaseApplicationModel;
        DateTime _docDate;
        DateTime _requiredDate;
        string _remarks;
        bool _emptyItems;
        string _loggedInUser;
        decimal _salesTotalAmount;
        ObservableCollection<PurchaseRequisitionItemModel> purchaseRequisitionItems;

        /// <summary>
        /// Set by the page to open the item editor for the tapped line.
        /// </summary>
        public Action<PurchaseRequisitionItemModel> EditItemAction;
        /// <summary>
        /// Receives the Loading, Success and Error states from ProcessApplication.
        /// </summary>
        public Action<ResourceClient<object>> SubmitActions;
        /// <summary>
        /// Receives the Success or Error result of OnLoadItem's fetch.
        /// </summary>
        public Action<ResourceClient<object>> GetDataActions;

        public PurchaseRequisitionApplicationModel PurchaseApplicationModel
        {
            get => _purchaseApplicationModel;
            set => SetProperty(ref _purchaseApplicationModel, value);
        }
        public DateTime DocDate
        {
            get => _docDate;
            set => SetProperty(ref _docDate, value);
        }
        public DateTime RequiredDate
        {
            get => _requiredDate;
            set => SetProperty(ref _requiredDate, value);
        }
        public string Remarks
        {
            get => _remarks;
            set => SetProperty(ref _remarks, value);
        }
        public bool EmptyItems
        {
            get => _emptyItems;
            set => SetProperty(ref _emptyItems, value);
        }
        public string LoggedInUser
        {
            get => _loggedInUser;
            set => SetProperty(ref _loggedInUser, value);
        }
        public decimal SalesTotalAmount
        {
            get => _salesTotalAmount;
            set => SetProperty(ref _salesTotalAmount, value);
        }
        public ObservableCollection<PurchaseRequisitionItemModel> PRItems
        {
            get => purchaseRequisitionItems;
            set
            {
                SetProperty(ref purchaseRequisitionItems, value);
                // EmptyItems follows the count only when the whole collection is replaced. Methods
                // that add or remove lines update it themselves.
                EmptyItems = value.Count == 0;
            }
        }

        public ICommand DeletePRItemCommand
        {
            get => new Command((item) => OnDeletePRItem((PurchaseRequisitionItemModel)item));
        }

        public ICommand EditPRItemCommand
        {
            // Hands the tapped line to the page's EditItemAction; the page later comes back
            // through OnEditPRItem.
            get => new Command((item) => EditItemAction((PurchaseRequisitionItemModel)item));
        }

        public ICommand SaveDraftCommand
        {
            get => new Command(OnSaveDraft);
        }

        public ICommand SubmitCommand
        {
            get => new Command(OnSubmit);
        }

        /// <summary>
        /// An empty id means a new application. ProcessApplication uses it to choose between create
        /// and update. Duplication resets it to empty.
        /// </summary>
        private string _applicationId = "";
        public CreatePurchaseRequisitionViewModel(string applicationId = "", bool forDuplicate = false)
        {
            _purchaseRequistionRepository = new PurchaseRequisitionRepository();
            _applicationId = applicationId;
            _isForDuplicate = forDuplicate;
            SalesTotalAmount = 0M;

            PRItems = new ObservableCollection<PurchaseRequisitionItemModel>();

            var loggedInUser = SessionManager.GetCurrentUser;
            // The user name is set only when a current user exists.
            loggedInUser?.Apply(user =>
            {
                LoggedInUser = user.Name;
            });
        }

        public bool HasItems()
        {
            return PRItems.Count > 0;
        }

        public void OnAddPRItem(SalesOrderItemModel item)
        {
            var lastTempId = PRItems.Count > 0 ? PRItems.Last().TempId + 1 : 0;
            PRItems.Add(new PurchaseRequisitionItemModel(item)
            {
                IsEdit = true,
                TempId = lastTempId
            });
            EmptyItems = false;
            ComputeTotal();
        }

        public void OnAddMultipleSalesItems(List<SalesOrderItemModel> items)
        {
            // IsEmpty is a base property, separate from EmptyItems.
            IsEmpty = false;
            foreach (var item in items)
            {
                var lastTempId = PRItems.Count > 0 ? PRItems.Last().TempId + 1 : 0;
                // The TempId is recomputed inside the loop because the list grows each pass. The
                // quantity is parsed from TempCreateQty, so "3" gives 3 and "0" gives 1;
                // decimal.Parse throws on non-numeric text. Each new line takes the header
                // RequiredDate.
                PRItems.Add(new PurchaseRequisitionItemModel(item)
                {
                    IsEdit = true,
                    TempId = lastTempId,
                    Qty = decimal.Parse(item.TempCreateQty) > 0 ? decimal.Parse(item.TempCreateQty) : 1,
                    RequiredDate = RequiredDate,
                    DelDate = RequiredDate,
                    UnitPrice = item.Price,
                    ItemTotalPrice = item.Price * item.Qty
                });
            }
            EmptyItems = false;
            ComputeTotal();
        }

        public void OnEditPRItem(SalesOrderItemModel item)
        {
            // FindIndex returns -1 when no line has that TempId, and the indexer then throws
            // ArgumentOutOfRangeException. Replacing the line at its index keeps the list order.
            var index = PRItems.ToList().FindIndex((PurchaseRequisitionItemModel p) => p.TempId == item.TempId);
            PRItems[index] = new PurchaseRequisitionItemModel(item)
            {
                IsEdit = true,
                TempId = item.TempId
            };
            ComputeTotal();
        }

        private async void OnDeletePRItem(PurchaseRequisitionItemModel item)
        {
            // The line is removed only when the user confirms the dialog.
            bool answer = await Application.Current.MainPage.DisplayAlert("Delete Purchase Item", "Are you sure you want to delete this item?", "Confirm", "Cancel");
            if (answer)
            {
                PRItems.Remove(item);
                EmptyItems = PRItems.Count == 0;
                ComputeTotal();
            }
        }

        /// <summary>
        /// Copies the header required date into every line's DelDate. Totals do not change, so no
        /// recomputation is needed.
        /// </summary>
        public void OnEditDelDate()
        {
            foreach (PurchaseRequisitionItemModel item in PRItems)
            {
                item.DelDate = RequiredDate;
            }
        }

        void OnSaveDraft()
        {
            ProcessApplication(isDraft: true);
        }

        void OnSubmit()
        {
            ProcessApplication(isDraft: false);
        }

        /// <summary>
        /// Sums the stored line totals, e.g. 37.50 + 10.00 gives 47.50. It does not recompute any
        /// line.
        /// </summary>
        void ComputeTotal()
        {
            SalesTotalAmount = 0;
            foreach (PurchaseRequisitionItemModel item in PRItems)
            {
                SalesTotalAmount += item.ItemTotalPrice;
            }
        }

        /// <summary>
        /// Only the date parts are compared, so 09:00 and 17:00 on the same day match. With no
        /// snapshot the result is false.
        /// </summary>
        public bool IsSameDocDueDate(DateTime date)
        {
            var prevDate = prevRequiredDate?.Date;
            var reqDate = date.Date;

            if (prevDate == null)
            {
                // Handle the case when prevDate is null
                return false;
            }

            return prevDate == reqDate;
        }

        public void UpdatePrevDate()
        {
            prevRequiredDate = RequiredDate;
        }

        public async void OnLoadItem()
        {
            // A null or empty id starts a blank form dated now, and the snapshot starts at the
            // same value.
            if (_applicationId == "" || _applicationId == null)
            {
                PurchaseApplicationModel = new PurchaseRequisitionApplicationModel();
                DocDate = DateTime.Now;
                RequiredDate = DateTime.Now;
                prevRequiredDate = RequiredDate;
                return;
            }

            // Guards against overlapping fetches.
            if (IsFetching)
            {
                return;
            }

            LoadingHelper.Instance.OnShowLoadingAsync();
            IsFetching = true;
            try
            {
                var result = await _purchaseRequistionRepository.GetPurchaseById(_applicationId);
                var purchaseModel = new PurchaseRequisitionApplicationModel(result.Data);
                if (_isForDuplicate)
                {
                    purchaseModel.DocNum = "";
                    purchaseModel.RequestStatus = "";
                    // Clearing the id makes the next save go through ApplyPurchaseRequest and
                    // create a new record.
                    _applicationId = "";
                    purchaseModel.DocDate = DateTime.Now;
                    purchaseModel.DocDueDate = DateTime.Now;
                }
                PurchaseApplicationModel = purchaseModel;
                DocDate = PurchaseApplicationModel.DocDate;
                RequiredDate = PurchaseApplicationModel.DocDueDate;
                Remarks = PurchaseApplicationModel.Comments;
                // The snapshot matches the loaded date, so IsSameDocDueDate reports no change
                // until the user picks another day.
                prevRequiredDate = RequiredDate;

                PRItems.Clear();
                if (PurchaseApplicationModel != null && PurchaseApplicationModel.DocItems.Count > 0)
                {
                    // TempIds are numbered 0 to n-1 in order, which fits the last-plus-one scheme
                    // of OnAddPRItem.
                    var i = 0;
                    foreach (var item in PurchaseApplicationModel.DocItems)
                    {
                        item.IsEdit = true;
                        item.TempId = i;
                        i += 1;
                    }
                }

                // The list was cleared above, so only the fetched lines remain.
                PRItems.AddRange(PurchaseApplicationModel?.DocItems);
                ComputeTotal();

                GetDataActions(ResourceClient<object>.Success(null, ""));
            }
            catch (Exception ex)
            {
                GetDataActions(ResourceClient<object>.Error(ex.Message));
            }
            finally
            {
                // Runs whether the fetch succeeded or failed, so EmptyItems and IsFetching are
                // always reset.
                EmptyItems = PRItems.Count == 0;
                IsFetching = false;
            }
        }

        async void ProcessApplication(bool isDraft)
        {
            // An empty list is rejected before the busy check and before any request is built.
            if (PRItems.Count == 0)
            {
                SubmitActions(ResourceClient<object>.Error("Please select an item to continue."));
                return;
            }

            var reqDto = GetRequestDto(isDraft);

            // A save already in progress makes this call do nothing.
            if (IsBusy)
            {
                return;
            }
            IsBusy = true;
            SubmitActions(ResourceClient<object>.Loading());

            try
            {
                var data = new BaseResponse<PurchaseRequisitionModel>();

                // An empty id creates the application and broadcasts CreatePRDetailChanges whether
                // or not isDraft is set; the flag travels only inside the DTO. An existing id
                // edits the draft or submits it, then broadcasts UpdatePRDetailChanges.
                if (_applicationId == "")
                {
                    data = await _purchaseRequistionRepository.ApplyPurchaseRequest(reqDto);
                    MessagingCenter.Send<BaseViewModel, PurchaseRequisitionSubmissionModel>(this, "CreatePRDetailChanges", new PurchaseRequisitionSubmissionModel(data.Data));
                }
                else
                {
                    if (isDraft)
                    {
                        data = await _purchaseRequistionRepository.EditDraftPurchaseRequest(_applicationId, reqDto);
                    }
                    else
                    {
                        data = await _purchaseRequistionRepository.SubmitDraftPurchaseRequest(_applicationId, reqDto);
                    }

                    MessagingCenter.Send<BaseViewModel, PurchaseRequisitionSubmissionModel>(this, "UpdatePRDetailChanges", new PurchaseRequisitionSubmissionModel(data.Data));
                }

                
                SubmitActions(ResourceClient<object>.Success(data.Data, data.Message));
            }
            catch (Exception ex)
            {
                SubmitActions(ResourceClient<object>.Error(ex.Message));
            }

            // The catch handles every Exception, so IsBusy is reset after both success and
            // failure.
            IsBusy = false;
        }

        /// <summary>
        /// PRItems is copied into a new List, so later changes to the collection leave the DTO
        /// unchanged, although the item objects are shared. Null remarks are sent as "".
        /// </summary>
        PurchaseRequisitionApplicationModel GetRequestDto(bool isDraft)
        {
            return new PurchaseRequisitionApplicationModel
            {
                DocDate = DocDate,
                TotalAmount = SalesTotalAmount,
                DocDueDate = RequiredDate,
                Comments = Remarks ?? "",
                DocItems = new List<PurchaseRequisitionItemModel>(PRItems),
                IsDraft = isDraft
            };
        }
    }
}
