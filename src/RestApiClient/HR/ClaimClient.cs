/*
 * Wraps the server's employee claim reimbursement endpoints. It covers claim and batch lists and
 * details, lookup lists for forms, approval actions, and creating, submitting, updating and
 * deleting claims and batches. Each method builds a relative URL from one of the constants below,
 * awaits one of the generic GET, POST, PUT or DELETE helpers inherited from RestClient, and checks
 * the result the same way. A null response or one whose Success flag is false becomes a
 * TypeLoadException carrying the server's Message, or a fixed retry text when nothing came back.
 * Callers therefore get either a successful BaseResponse or an exception, never a failed response
 * object. The class keeps no state of its own beyond these constants, so calls can be made in any
 * order.
 */
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Claim;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace DaltaLio.RestApiClient.HR
{
    /// <summary>
    /// Adds no fields or constructor, so transport details such as base address and headers come
    /// entirely from RestClient.
    /// </summary>
    public class ClaimClient : RestClient
    {
        /// <summary>
        /// The claim collection path, shared with ClaimSubmissionURL and ApplyClaimURL; the HTTP
        /// verb decides the operation. Listing adds "?query", while detail and delete add "/id".
        /// </summary>
        private const string BaseClaimURL = "/ess/reimbursement/employeeclaimapplications";
        /// <summary>
        /// Same path as BatchListURL and CreateBatchURL; GetBatchList uses it with GET and
        /// CreateBatch uses its twin with POST.
        /// </summary>
        private const string BaseBatchURL = "/ess/reimbursement/employeeclaimapplications/batch";
        private const string ClaimSubmissionURL = "/ess/reimbursement/employeeclaimapplications";
        /// <summary>
        /// Already carries a query string, so GetClaimApprovals joins extra parameters with "&amp;"
        /// rather than "?".
        /// </summary>
        private const string ClaimApprovalURL = "/ess/approval/claims/self?modules=EmployeeClaimApplication";
        private const string ClaimSummaryListURL = "/ess/reimbursement/employeeclaimapplications/summary";
        private const string ClinicListURL = "/ess/reimbursement/employeeclaimapplications/clinic";
        private const string IllnessListURL = "/ess/reimbursement/employeeclaimapplications/illness";
        /// <summary>
        /// Sits outside the /ess prefix that every other endpoint here uses.
        /// </summary>
        private const string ClaimReasonListURL = "/Reimbursement/Setup/ClaimReasons";
        /// <summary>
        /// Ends with a slash so the claim type id can be appended directly, e.g. "7" gives
        /// ".../claimtypes/7".
        /// </summary>
        private const string ClaimTypeByIdURL = "/ess/reimbursement/employeeclaimapplications/claimtypes/";
        private const string GenerateBatchCodeURL = "/ess/reimbursement/employeeclaimapplications/batch/generatecode";
        private const string BatchListURL = "/ess/reimbursement/employeeclaimapplications/batch";
        /// <summary>
        /// Filled by string.Format; batch id "42" gives ".../batch/42". GetBatchDetails (GET) and
        /// DeleteBatch (DELETE) both use it.
        /// </summary>
        private const string BatchDetailsURL = "/ess/reimbursement/employeeclaimapplications/batch/{0}";
        private const string PredefinedBenefitItemURL = "/ess/reimbursement/employeeclaimapplications/PredefinedBenefitItem";
        /// <summary>
        /// The three approval templates take the application id in {0} and differ only in the final
        /// verb segment.
        /// </summary>
        private const string EmployeeApprovalApplicationURL = "/ess/approval/{0}/approve";
        private const string EmployeeRejectApplicationURL = "/ess/approval/{0}/reject";
        private const string EmployeePushBackApplicationURL = "/ess/approval/{0}/pushback";
        /// <summary>
        /// Like ClaimApprovalURL it already holds a query string, so further parameters are joined
        /// with "&amp;".
        /// </summary>
        private const string EmployeeUserDefinedURL = "/ess/approval/userDefinedApprovers?module=EmployeeClaimApplication";
        private const string ApplyClaimURL = "/ess/reimbursement/employeeclaimapplications";
        private const string SubmitClaimURL = "/ess/reimbursement/employeeclaimapplications/{0}/submit";
        private const string CreateBatchURL = "/ess/reimbursement/employeeclaimapplications/batch";
        private const string UpdateBatchURL = "/ess/reimbursement/employeeclaimapplications/batch/{0}";

        /// <summary>
        /// Pages through the user's claims. queryParams is appended verbatim after "?", so it must
        /// be an already encoded "key=value&amp;..." string without a leading "?"; an empty string
        /// leaves a trailing "?".
        /// </summary>
        public async Task<BaseResponse<PaginatedListResponse<ClaimModel>>> GetClaimSubmissions(string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<ClaimModel>>>(BaseClaimURL + "?" + queryParams);
            // The same check follows every call in this class: it turns a null or unsuccessful
            // response into an exception, so callers only ever see successful responses.
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<PaginatedListResponse<ClaimApprovalStatusModel>>> GetClaimApprovals(string queryParams)
        {
            // Approval claims for the current user, restricted to the claim module by the fixed
            // query; queryParams such as paging are appended with "&".
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<ClaimApprovalStatusModel>>>(ClaimApprovalURL + "&" + queryParams);
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<ClaimModel>> GetClaimApplicationDetails(string claimId)
        {
            // The id is concatenated without encoding, so it must already be URL-safe.
            var response = await GetGenericAsync<BaseResponse<ClaimModel>>(BaseClaimURL + "/" + claimId);
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<List<ClaimSummaryCategoryModel>>> GetClaimSummaryList()
        {
            // Summary categories come back as a plain list, not a paginated one.
            var response = await GetGenericAsync<BaseResponse<List<ClaimSummaryCategoryModel>>>(ClaimSummaryListURL);
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<List<ClinicModel>>> GetClinicList()
        {
            var response = await GetGenericAsync<BaseResponse<List<ClinicModel>>>(ClinicListURL);
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<List<IllnessModel>>> GetIllnessList()
        {
            var response = await GetGenericAsync<BaseResponse<List<IllnessModel>>>(IllnessListURL);
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<PaginatedListResponse<ClaimReason>>> GetClaimReasonList()
        {
            // Sends no query parameters, so only whatever page the server returns by default is
            // received even though the response is paginated.
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<ClaimReason>>>(ClaimReasonListURL);
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<ClaimSummaryTypeModel>> GetClaimType(string claimTypeId)
        {
            // Concatenates the id directly onto the slash-terminated constant.
            var response = await GetGenericAsync<BaseResponse<ClaimSummaryTypeModel>>(ClaimTypeByIdURL + claimTypeId);
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<List<UserDefineGroupApprover>>> GetUserDefinedApprovers(string queryParams)
        {
            // Fetches the approver groups a user can pick; queryParams follows the built-in module
            // filter after "&".
            var response = await GetGenericAsync<BaseResponse<List<UserDefineGroupApprover>>>(EmployeeUserDefinedURL + "&" + queryParams);
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<string>> GenerateBatchCode()
        {
            // Asks the server for a new batch code with a plain GET; the code is returned as a
            // string payload.
            var response = await GetGenericAsync<BaseResponse<string>>(GenerateBatchCodeURL);
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<PaginatedListResponse<BatchClaimModel>>> GetBatchList(string queryParams)
        {
            // Paginated batch list; queryParams is added after "?" exactly as for
            // GetClaimSubmissions.
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<BatchClaimModel>>>(BaseBatchURL + "?" + queryParams);
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<BatchClaimModel>> GetBatchDetails(string batchId)
        {
            // string.Format puts batchId into the {0} slot of the details template.
            var response = await GetGenericAsync<BaseResponse<BatchClaimModel>>(string.Format(BatchDetailsURL, batchId));
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<List<PredefinedBenefitItem>>> GetPredefinedBenefit(string queryParams)
        {
            // Benefit items depend on the supplied query, appended after "?".
            var response = await GetGenericAsync<BaseResponse<List<PredefinedBenefitItem>>>(PredefinedBenefitItemURL + "?" + queryParams);
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        // Actions
        public async Task<BaseResponse<ClaimModel>> ApproveApplication(string claimApplicationId, string remarks)
        {
            // Approve, reject and push back all send the same one-key body holding the remarks and
            // differ only in the URL template used.
            var data = new Dictionary<string, string> { { "remarks", remarks } };
            // A PUT, not a POST, to the approve endpoint; the updated ClaimModel comes back in the
            // response.
            var response = await PutGenericAsync<BaseResponse<ClaimModel>>(string.Format(EmployeeApprovalApplicationURL, claimApplicationId), data);
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<ClaimModel>> RejectApplication(string claimApplicationId, string remarks)
        {
            var data = new Dictionary<string, string> { { "remarks", remarks } };
            // Same body and verb as approval, routed to the reject template.
            var response = await PutGenericAsync<BaseResponse<ClaimModel>>(string.Format(EmployeeRejectApplicationURL, claimApplicationId), data);
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<ClaimModel>> PushBackApplication(string claimApplicationId, string remarks)
        {
            var data = new Dictionary<string, string> { { "remarks", remarks } };
            // Same body and verb as approval, routed to the pushback template.
            var response = await PutGenericAsync<BaseResponse<ClaimModel>>(string.Format(EmployeePushBackApplicationURL, claimApplicationId), data);
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<List<ClaimModel>>> ApplyClaim(ClaimApplicationRequestDto requestDto)
        {
            // POSTs to the claim collection and expects a list of ClaimModel, so one application
            // request is answered with a list of claims.
            var response = await PostGenericAsync<BaseResponse<List<ClaimModel>>>(ApplyClaimURL, requestDto);
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<ClaimModel>> SubmitClaim(string claimApplicationId, SingleClaimApplicationRequestDto requestDto)
        {
            // Submission is a PUT to "{id}/submit" carrying a single-claim DTO, separate from
            // ApplyClaim's POST of the full application.
            var response = await PutGenericAsync<BaseResponse<ClaimModel>>(string.Format(SubmitClaimURL, claimApplicationId), requestDto);
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<string>> DeleteClaim(string claimId)
        {
            // Uses the same "/id" path as GetClaimApplicationDetails; only the DELETE verb
            // differs.
            var response = await DeleteGenericAsync<BaseResponse<string>>(BaseClaimURL + "/" + claimId);
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<BatchClaimModel>> CreateBatch(BatchClaimModel requestDto)
        {
            // POSTs the whole batch model to the batch collection path and returns the server's
            // version of the batch.
            var response = await PostGenericAsync<BaseResponse<BatchClaimModel>>(CreateBatchURL, requestDto);
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<BatchClaimModel>> UpdateBatch(BatchClaimModel requestDto)
        {
            // The target id comes from requestDto.Id, so requestDto must not be null; a null Id
            // formats as an empty segment, giving ".../batch/".
            var response = await PutGenericAsync<BaseResponse<BatchClaimModel>>(string.Format(UpdateBatchURL, requestDto.Id), requestDto);
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<string>> DeleteBatch(string batchId)
        {
            // Reuses the details template, so deletion addresses the batch at the same URL that
            // GetBatchDetails reads.
            var response = await DeleteGenericAsync<BaseResponse<string>>(string.Format(BatchDetailsURL, batchId));
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }
    }
}
