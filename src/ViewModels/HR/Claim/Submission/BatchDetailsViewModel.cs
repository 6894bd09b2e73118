/*
 * Loads the claims of one batch, whose id the constructor takes, into BatchClaim and Claims, and
 * lets a caller replace or remove the claim being edited. LoadItemDetails is the base class
 * override that fetches the data, with IsFetching keeping two loads from overlapping.
 * UpdateClaimItem works on EditingClaimModelIndex, which callers set before an edit and which is
 * reset to -1 after it. ProcessRequest performs no action and yields an empty message.
 */
using Stormlion.ImageCropper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DaltaLio.Repository.HR;
using System.Collections.ObjectModel;
using DaltaLio.Models.HR.Claim;
using DaltaLio.Models.Dtos;
using Xamarin.Forms;
using DaltaLio.Helpers;
using DaltaLio.Models.HR.Leave;
using DaltaLio.Models.Common;
using DaltaLio.Helpers.Constants;
using DaltaLio.Helpers.Enums;
using DaltaLio.RestApiClient;
using DaltaLio.Views.HR.Claim.Create;

namespace DaltaLio.ViewModels.HR.Claim.Submission
{
    public class BatchDetailsViewModel : Common.DetailViewModel
    {
        #region Observable Variables
        public ObservableCollection<ClaimModel> Claims { get; set; }
        private BatchClaimModel _batchClaim;
        public BatchClaimModel BatchClaim { get => _batchClaim; set => SetProperty(ref _batchClaim, value); }
        private int _editingClaimModelIndex;
        public int EditingClaimModelIndex { get => _editingClaimModelIndex; set => SetProperty(ref _editingClaimModelIndex, value); }
        private ClaimModel _editingClaimModel;
        public ClaimModel EditingClaimModel { get => _editingClaimModel; set => SetProperty(ref _editingClaimModel, value); }
        #endregion
        public ClaimRepository claimRepository;
        public string _batchId = "";

        /// <summary>
        /// IsRefreshing starts true and is cleared only by the finally block of LoadItemDetails.
        /// </summary>
        public BatchDetailsViewModel (string batchId)
        {
            claimRepository = new ClaimRepository();
            Claims = new ObservableCollection<ClaimModel>();
            // -1 means no claim is being edited; UpdateClaimItem does nothing while it holds.
            EditingClaimModelIndex = -1;
            IsRefreshing = true;
            _batchId = batchId;
        }
        protected async override Task LoadItemDetails()
        {
            if (IsFetching)
            {
                return;
            }
            IsFetching = true;
            try
            {
                BaseResponse<BatchClaimModel> batchResponse = await claimRepository.GetBatchDetails(_batchId);
                if (batchResponse == null)
                {
                    return;
                }
                // Clearing first makes a reload replace the list instead of appending to it.
                Claims.Clear();
                foreach (ClaimModel claimModel in batchResponse.Data.ClaimList)
                {
                    // TempAmount falls back to BudgetAmount when Amount is zero or less: Amount 0
                    // with BudgetAmount 150 gives 150, Amount 80 gives 80.
                    claimModel.TempAmount = claimModel.Amount > 0 ? claimModel.Amount : claimModel.BudgetAmount; 
                }
                BatchClaim = batchResponse.Data;
                Claims.AddRange(batchResponse.Data.ClaimList);
                IsEmpty = Claims.Count == 0;
            }
            catch (Exception)
            {
                // Claims may already have been cleared when the failure happens, so IsEmpty
                // reflects whatever the list holds at that point.
                IsEmpty = Claims.Count == 0;
            }
            finally
            {
                IsFetching = false;
                IsRefreshing = false;
            }
        }

        public void UpdateClaimItem(ClaimModel claimModel, bool IsDelete = false)
        {
            // No edit in progress, or an index beyond the current list, makes the call a no-op.
            if (EditingClaimModelIndex == -1 || Claims.Count <= EditingClaimModelIndex)
            {
                return;
            }
            if (IsDelete)
            {
                Claims.RemoveAt(EditingClaimModelIndex);
                EditingClaimModelIndex = -1;
                EditingClaimModel = null;
                IsEmpty = Claims.Count == 0;
                return;
            }
            // Assigning by index swaps the item in place; the edit state is then reset.
            Claims[_editingClaimModelIndex] = claimModel;
            EditingClaimModelIndex = -1;
            EditingClaimModel = null;
        }
        protected override Task<string> ProcessRequest(DetailActionEnum action)
        {
            return Task.FromResult(string.Empty);
        }
    }
}
