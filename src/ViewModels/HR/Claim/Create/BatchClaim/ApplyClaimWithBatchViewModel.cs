/*
 * Edits one claim batch: it loads the batch's claims from the server, tracks the claim being
 * edited, and submits the claims entered in the accordion views as a draft or a final application,
 * or deletes an existing draft. A non-empty claimApplicationId marks an existing draft. With an
 * id, ProcessApplyClaim resubmits that application; without one it creates new claims. Each
 * outcome is reported through SubmitActions and announced on MessagingCenter for subscribers.
 * EditingClaimModelIndex and EditingClaimModel track which entry of Claims is being edited until
 * UpdateClaimItem writes the result back.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Claim;
using DaltaLio.Repository.HR;
using DaltaLio.RestApiClient;
using DaltaLio.Views.HR.Claim.Create;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.HR.Claim.Create.BatchClaim
{
    public class ApplyClaimWithBatchViewModel : ViewModels.Common.BaseViewModel
    {
        private readonly ClaimRepository _claimRepository;
        /// <summary>
        /// The view must assign this before any submit or delete, because it is invoked without a
        /// null check.
        /// </summary>
        public Action<ResourceClient<object>> SubmitActions;
        /// <summary>
        /// Null or empty for a new batch application; otherwise the id of the draft to resubmit or
        /// delete.
        /// </summary>
        private string _claimApplicationId;
        /// <summary>
        /// Filled by the view. GetRequestDto builds one claim request from each accordion view's
        /// view model, in list order.
        /// </summary>
        public List<ApplyClaimAccordionView> accordionViews;

        private ObservableCollection<ClaimModel> _claims;
        public ICommand DeleteDraftCommand => new Command(OnDeleteDraftClaim);
        public ICommand SaveDraftCommand => new Command(OnSaveDraft);
        public ICommand SubmitBatchCommand => new Command(OnSubmitClaim);
        public ObservableCollection<ClaimModel> Claims
        {
            get => _claims;
            set => SetProperty(ref _claims, value);
        }


        private bool _isDraft;
        public bool IsDraft
        {
            get => _isDraft;
            set => SetProperty(ref _isDraft, value);
        }


        private int _editingClaimModelIndex;
        public int EditingClaimModelIndex
        {
            get => _editingClaimModelIndex;
            set => SetProperty(ref _editingClaimModelIndex, value);
        }


        private ClaimModel _editingClaimModel;
        public ClaimModel EditingClaimModel
        {
            get => _editingClaimModel;
            set => SetProperty(ref _editingClaimModel, value);
        }

        private BatchClaimModel _batchModel;
        public BatchClaimModel BatchModel
        {
            get => _batchModel;
            set => SetProperty(ref _batchModel, value);
        }
        /// <summary>
        /// Replaces the batch, then clears and reloads its claims from the server using the new
        /// batch's Id.
        /// </summary>
        public void UpdateBatch(BatchClaimModel batchItem)
        {
            BatchModel = batchItem;

            Claims.Clear();
            OnLoadItem();
        }

        public ApplyClaimWithBatchViewModel(BatchClaimModel batchModel, string claimApplicationId = null)
        {
            _claimApplicationId = claimApplicationId;
            Claims = new ObservableCollection<ClaimModel>();
            // IsDraft is true only for a non-null, non-empty id.
            IsDraft = claimApplicationId != null && claimApplicationId.Length > 0;
            _claimRepository = new ClaimRepository();
            accordionViews = new List<ApplyClaimAccordionView>();
            BatchModel = batchModel;
        }

        public async void OnLoadItem()
        {
            IsFetching = true;

            try
            {
                var response = await _claimRepository.GetBatchDetails(BatchModel.Id.ToString());

                // A null response leaves Claims and BatchModel as they were, and finally still
                // clears the flags.
                if (response == null)
                {
                    return;
                }
                Claims.Clear();
                foreach (var claim in response.Data.ClaimList)
                {
                    // Shows Amount when it is positive, otherwise BudgetAmount. For example, an
                    // Amount of 0 with a BudgetAmount of 150 gives 150.
                    claim.TempAmount = claim.Amount > 0 ? claim.Amount : claim.BudgetAmount;
                }
                // BatchModel is replaced by the server copy, whose Id is used by later requests
                // and by GetRequestDto.
                BatchModel = response.Data;
                Claims.AddRange(response.Data.ClaimList);

                IsEmpty = Claims.Count == 0;
            }
            catch (Exception ex)
            {
                IsEmpty = Claims.Count == 0;
            }
            finally
            {
                IsFetching = false;
                IsRefreshing = false;
            }
        }

        private void OnSaveDraft()
        {
            ProcessApplyClaim(true);
        }

        private void OnSubmitClaim()
        {
            ProcessApplyClaim(false);
        }


        private async void ProcessApplyClaim(bool isDraft)
        {
            // The request is built from the accordion views before the IsBusy check.
            ClaimApplicationRequestDto requestDto = GetRequestDto(isDraft);
            if (IsBusy) return;
            IsBusy = true;
            SubmitActions(ResourceClient<object>.Loading());
            try
            {
                // Any non-null id, including an empty string, takes the resubmit path. Only null
                // creates new claims.
                if (_claimApplicationId != null)
                {
                    BaseResponse<ClaimModel> response = await _claimRepository.
                        SubmitClaimApplication(_claimApplicationId, requestDto);
                    // Change messages go out only when the server reports success, but
                    // SubmitActions reports Success in both cases, with the server's message.
                    if (response.Success)
                    {
                        MessagingCenter.Send<ViewModels.Common.BaseViewModel>(this, "SubmitClaimDetailChanges");
                        MessagingCenter.Send(this,
                            "UpdateClaimDetailChanges", response.Data);
                    }
                    SubmitActions(
                        ResourceClient<object>.Success(response.Data, response.Message));

                }
                else
                {
                    BaseResponse<List<ClaimModel>> response = await _claimRepository.ApplyClaim(requestDto);
                    var claimModels = response.Data;
                    // With one created claim, its name is copied from the first request detail
                    // before CreateClaimChanges is sent. With several, the whole list goes out on
                    // CreateMultipleClaimChanges. With none, no message is sent and the result is
                    // null.
                    if (claimModels.Count == 1)
                    {
                        claimModels[0].ClaimName = requestDto.ClaimDetails[0].ClaimName;
                        MessagingCenter.Send<ViewModels.Common.BaseViewModel>(this, "CreateClaimChanges");
                    }
                    else if (claimModels.Count > 1)
                    {
                        MessagingCenter.Send<ViewModels.Common.BaseViewModel, List<ClaimModel>>(this, "CreateMultipleClaimChanges", response.Data);
                    }
                    ClaimModel result = claimModels.Count > 0 ? claimModels[0] : null;
                    SubmitActions(
                        ResourceClient<object>.Success(result, response.Message));
                }

            }
            catch (Exception ex)
            {
                SubmitActions(ResourceClient<object>.Error(ex.Message));
            }
            IsBusy = false;
        }

        /// <summary>
        /// Each request carries the accordion's claim model, the chosen claim type, the draft flag,
        /// the current batch Id and the approvers chosen in that accordion. The draft flag is also
        /// set on the outer request.
        /// </summary>
        private ClaimApplicationRequestDto GetRequestDto(bool isDraft)
        {
            var singleClaimReqs = new List<SingleClaimApplicationRequestDto>();
            foreach (var accordionView in this.accordionViews)
            {
                var claimReq = new SingleClaimApplicationRequestDto(accordionView.vm.ClaimModelObj,
                    isDraft, accordionView.vm.SelectedClaimType, _batchModel.Id);
                claimReq.Approvers = accordionView.vm.GetSelectedUserApprovers();
                singleClaimReqs.Add(claimReq);
            }
            var requestDto = new ClaimApplicationRequestDto()
            {
                ClaimDetails = singleClaimReqs,
                IsDraft = isDraft
            };
            return requestDto;

        }

        public async void OnDeleteDraftClaim()
        {
            // There is nothing to delete until a draft exists.
            if (_claimApplicationId == null || _claimApplicationId == "")
            {
                return;
            }
            // Confirmation is asked before the busy check, and Cancel returns without changing any
            // state.
            bool confirm = await Application.Current.MainPage.
                    DisplayAlert(StringConstants.DELETE_DRAFT_POPUP_TITLE, 
                    StringConstants.DELETE_APPLICATION_CONFIRMATION, "OK", "Cancel");
            if (!confirm) return;
            if (IsBusy) return;
            SubmitActions(ResourceClient<object>.Loading());
            IsBusy = true;
            try
            {
                BaseResponse<string> response = await _claimRepository.DeleteClaimApplication(_claimApplicationId);
                if (response.Success)
                {
                    MessagingCenter.Send(this, "DeleteClaimDetailChanges", response.Data);
                }
                // The string "delete" is passed as the result data, whereas the submit paths pass
                // a claim.
                SubmitActions(
                    ResourceClient<object>.Success("delete", response.Message));

            }
            catch (Exception ex)
            {
                SubmitActions(
                    ResourceClient<object>.Error(ex.Message));
            }
            IsBusy = false;
        }

        /// <summary>
        /// Acts only when EditingClaimModelIndex is not -1 and lies inside Claims. With IsDelete
        /// the entry is removed; otherwise it is replaced by claimModel. In both cases edit
        /// tracking is reset to -1 and null.
        /// </summary>
        public void UpdateClaimItem(ClaimModel claimModel, bool IsDelete = false)
        {
            if (EditingClaimModelIndex != -1 && Claims.Count > EditingClaimModelIndex)
            {
                if (IsDelete)
                {
                    Claims.RemoveAt(EditingClaimModelIndex);
                    EditingClaimModelIndex = -1;
                    EditingClaimModel = null;
                    IsEmpty = Claims.Count == 0;
                }
                else
                {
                    Claims[_editingClaimModelIndex] = claimModel;
                    EditingClaimModelIndex = -1;
                    EditingClaimModel = null;
                }
                
            }
        }

    }
}
