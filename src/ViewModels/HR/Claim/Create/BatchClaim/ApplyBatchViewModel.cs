/*
 * Backs the form for creating or editing a claim batch. A batch id of -1 means a new batch:
 * loading then asks the server for a generated code, while any other id loads that batch's code,
 * name, remarks and budget. Submitting checks the name, builds a BatchClaimModel with the
 * signed-in person's id, and calls UpdateBatch or CreateBatch depending on that id. Results go
 * back through the SubmitActions callback, which must be assigned before loading or submitting,
 * and MessagingCenter messages tell other subscribers about the change.
 */
using DaltaLio.Helpers;
using DaltaLio.Helpers.Utilities;
using DaltaLio.Models.HR.Claim;
using DaltaLio.Repository.HR;
using DaltaLio.ViewModels.Common;
using DaltaLio.RestApiClient;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace DaltaLio.ViewModels.HR.Claim.Create.BatchClaim
{
    public class ApplyBatchViewModel : BaseViewModel
    {
        #region Commands
        /// <summary>
        /// Each read builds a new Command around OnSubmitBatch.
        /// </summary>
        public ICommand SubmitBatchCommand => new Command(OnSubmitBatch);
        #endregion

        #region Variables
        private readonly ClaimRepository _claimRepository;
        /// <summary>
        /// Stays "" when GetCurrentUserPersonalId is null, because the ?. call then skips Apply;
        /// GetRequestDto sends this value as EmployeeId.
        /// </summary>
        protected string _loggedInId = "";
        /// <summary>
        /// -1, the constructor default, marks a new batch; every branch in this class compares
        /// against it.
        /// </summary>
        private int _batchApplicationId;
        public Action<ResourceClient<dynamic>> SubmitActions;
        private string _batchCode = "";
        private string _batchName = "";
        private decimal _budgetAmount;
        /// <summary>
        /// Starts at the time the view model is built; loading an existing batch does not change
        /// it.
        /// </summary>
        private DateTime _applicationDate = DateTime.Now;
        private string _remarks = "";
        public string BatchCode
        {
            get => _batchCode;
            set => SetProperty(ref _batchCode, value);
        }
        public string BatchName
        {
            get => _batchName;
            set => SetProperty(ref _batchName, value);
        }
        public decimal BudgetAmount
        {
            get => _budgetAmount;
            set => SetProperty(ref _budgetAmount, value);
        }

        public DateTime ApplicationDate
        {
            get => _applicationDate;
            set => SetProperty(ref _applicationDate, value);
        }
        public string Remarks
        {
            get => _remarks;
            set => SetProperty(ref _remarks, value);
        }
        #endregion

        #region ViewModel Constructor
        public ApplyBatchViewModel(int batchApplicationId = -1)
        {
            _batchApplicationId = batchApplicationId;
            _claimRepository = new ClaimRepository();

            SessionManager.GetCurrentUserPersonalId?.Apply((personalId) =>
            {
                _loggedInId = personalId;
            });
        }
        #endregion

        #region LoadItems
        /// <summary>
        /// Reports Loading and sets IsFetching, then fills fields from the server; exceptions are
        /// swallowed, and the finally block always reports Success with "SendApplyAccordion" and
        /// clears IsFetching, whatever happened.
        /// </summary>
        public async void OnLoadItems()
        {
            SubmitActions(ResourceClient<dynamic>.Loading());
            IsFetching = true;
            try
            {
                if (_batchApplicationId != -1)
                {
                    var batchResponse = await _claimRepository.GetBatchDetails(_batchApplicationId.ToString());
                    // Only a non-null response fills the fields; otherwise they keep their current
                    // values, "" and 0 at the start.
                    if (batchResponse != null)
                    {
                        BatchCode = batchResponse.Data.Code;
                        BatchName = batchResponse.Data.Name;
                        Remarks = batchResponse.Data.Remarks;
                        BudgetAmount = batchResponse.Data.BudgetAmount;
                    }
                }
                else
                {
                    var codeResponse = await _claimRepository.GenerateBatchCode();
                    if (codeResponse != null)
                    {
                        BatchCode = codeResponse.Data;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                SubmitActions(ResourceClient<dynamic>.Success(null, "SendApplyAccordion"));
                IsFetching = false;
            }

        }
        #endregion

        #region MethodCalls
        /// <summary>
        /// Same order as the claim form: name check, request build, busy guard, Loading; IsBusy is
        /// cleared after the try/catch on both outcomes.
        /// </summary>
        private async void OnSubmitBatch()
        {
            if (!RequiredFieldsNotEmpty())
                return;

            BatchClaimModel batchClaimModel = GetRequestDto();

            if (IsBusy == true)
                return;
            IsBusy = true;

            SubmitActions(ResourceClient<dynamic>.Loading());

            try
            {
                if (_batchApplicationId != -1)
                {
                    var response = await _claimRepository.UpdateBatch(requestDto: batchClaimModel);

                    if (response.Success == true)
                    {
                        // Both messages are sent with ApplyBatchViewModel as the sender type, so
                        // only subscribers on that type receive them; the second carries the
                        // updated batch.
                        MessagingCenter.Send(this, "SubmitBatchDetailChanges");

                        MessagingCenter.Send(this, "UpdateBatchDetailChanges", response.Data);
                    }

                    // Reported as Success even when response.Success is false, with the server
                    // message.
                    SubmitActions(ResourceClient<dynamic>.Success(response.Data, response.Message));
                }
                else
                {
                    var response = await _claimRepository.CreateBatch(batchClaimModel);
                    BatchClaimModel batchClaim = response.Data;

                    // Sent as BaseViewModel so subscribers registered on the base type receive it,
                    // with the created batch for lists that add it.
                    MessagingCenter.Send(this as BaseViewModel, "CreateBatchChanges", new System.Collections.Generic.List<BatchClaimModel> { batchClaim });

                    // The create path returns a null payload, unlike the update path, which
                    // returns the updated batch.
                    SubmitActions(ResourceClient<dynamic>.Success(null, response.Message));
                }
            }
            catch (Exception e)
            {
                SubmitActions(ResourceClient<dynamic>.Error(e.Message));
            }

            IsBusy = false;
        }

        /// <summary>
        /// Copies the form fields into a new model; Id is set only for an existing batch, so a new
        /// batch keeps the model's default Id.
        /// </summary>
        private BatchClaimModel GetRequestDto()
        {
            BatchClaimModel batchClaimModel = new BatchClaimModel()
            {
                BudgetAmount = BudgetAmount,
                Code = BatchCode,
                Name = BatchName,
                Remarks = Remarks,
                ApplicationDate = ApplicationDate,
                EmployeeId = _loggedInId
            };

            if(_batchApplicationId != -1)
            {
                batchClaimModel.Id = _batchApplicationId;
            }

            return batchClaimModel;
        }

        /// <summary>
        /// BatchName is the only required field: an empty code or a budget of 0 passes, while a
        /// null or "" name is rejected.
        /// </summary>
        private bool RequiredFieldsNotEmpty()
        {
            if (BatchName == null || BatchName == "")
            {
                SubmitActions(ResourceClient<dynamic>.Error("Please input a batch name"));
                return false;
            }

            return true;
        }
        #endregion
    }
}
