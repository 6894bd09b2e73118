/*
 * Wraps the server's purchase-requisition endpoints for listing the caller's submissions and
 * approvals, reading, creating, updating and deleting a requisition, and approving or rejecting an
 * approval entry. Each method builds a relative path from the constant templates, calls the
 * matching GetGenericAsync, PostGenericAsync, PutGenericAsync or DeleteGenericAsync inherited from
 * RestClient, and hands back the parsed BaseResponse only when it is non-null and marked Success.
 * Any other outcome is turned into a System.TypeLoadException, so callers handle failure with a
 * catch rather than by checking Success.
 */
using DaltaLio.Models.Dtos;
using DaltaLio.Models.Sales.PurchaseRequisition;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DaltaLio.RestApiClient.Sales
{
    public class PurchaseRequisitionClient: RestClient
    {
        private const string BasePurchasesURL = "/purchases";
        private const string PurchaseSubmissionURL = "/purchases/submissions";
        /// <summary>
        /// Same template as DeletePurchaseRequisitionURL; the HTTP verb alone decides whether the
        /// requisition is read or deleted.
        /// </summary>
        private const string PurchaseDetailsById = "/purchases/{0}";
        /// <summary>
        /// Lists approval entries for the current user; no id is inserted here.
        /// </summary>
        private const string PurchaseApprovalURL = "/ess/approval/purchases/self";
        private const string DeletePurchaseRequisitionURL = "/purchases/{0}";
        /// <summary>
        /// {0} takes the approval entry's id, not the requisition id, and the same path shape is
        /// used by the quotation approvals.
        /// </summary>
        private const string PurchaseApprovalApplicationURL = "/ess/approval/{0}/approve";
        private const string PurchaseRejectApplicationURL = "/ess/approval/{0}/reject";

        /// <summary>
        /// queryParams is appended after "?" exactly as given, with no encoding, so
        /// "page=1&amp;size=10" yields "/purchases/submissions?page=1&amp;size=10" and an empty
        /// string leaves a bare trailing "?".
        /// </summary>
        public async Task<BaseResponse<PaginatedListResponse<PurchaseRequisitionSubmissionModel>>> GetPurchases(string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<PurchaseRequisitionSubmissionModel>>>(PurchaseSubmissionURL + "?" + queryParams);
            // A null result and an unsuccessful one are both treated as failure, so a returned
            // response always has Success set.
            if (response == null || !response.Success)
            {
                // Prefers the server's Message; the fixed retry text is used only when nothing was
                // parsed at all.
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        public async Task<BaseResponse<PaginatedListResponse<PurchaseRequisitionApprovalModel>>> GetPurchaseApprovals(string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<PurchaseRequisitionApprovalModel>>>(PurchaseApprovalURL + "?" + queryParams);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        /// <summary>
        /// purchaseId is formatted into "/purchases/{0}" without encoding, so it must already be
        /// path-safe.
        /// </summary>
        public async Task<BaseResponse<PurchaseRequisitionModel>> GetPurchasesById(string purchaseId)
        {
            var response = await GetGenericAsync<BaseResponse<PurchaseRequisitionModel>>(string.Format(PurchaseDetailsById, purchaseId));
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        /// <summary>
        /// POSTs the new requisition to the base "/purchases" path and returns the stored model
        /// from the response.
        /// </summary>
        public async Task<BaseResponse<PurchaseRequisitionModel>> ApplyPurchaseRequest(PurchaseRequisitionApplicationModel requestDto)
        {
            var response = await PostGenericAsync<BaseResponse<PurchaseRequisitionModel>>(BasePurchasesURL, requestDto);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        /// <summary>
        /// Builds "/purchases/{applicationId}" by concatenating the base path with "/{0}" and sends
        /// a PUT.
        /// </summary>
        public async Task<BaseResponse<PurchaseRequisitionModel>> EditDraftPurchase(string applicationId, PurchaseRequisitionApplicationModel requestDto)
        {
            var response = await PutGenericAsync<BaseResponse<PurchaseRequisitionModel>>(string.Format(BasePurchasesURL + "/{0}", applicationId), requestDto);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        /// <summary>
        /// Sends the same verb, path and body type as EditDraftPurchase, so any difference between
        /// saving and submitting can only come from the contents of requestDto.
        /// </summary>
        public async Task<BaseResponse<PurchaseRequisitionModel>> SubmitDraftPurchase(string applicationId, PurchaseRequisitionApplicationModel requestDto)
        {
            var response = await PutGenericAsync<BaseResponse<PurchaseRequisitionModel>>(string.Format(BasePurchasesURL + "/{0}", applicationId), requestDto);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }
        /// <summary>
        /// Wraps remarks in a one-key dictionary under "remarks" and PUTs it to
        /// "/ess/approval/{approvalId}/approve"; a null remarks is stored as a null value, not left
        /// out.
        /// </summary>
        public async Task<BaseResponse<PurchaseRequisitionApprovalModel>> ApproveApplication(string approvalId, string remarks)
        {
            Dictionary<string, string> requestDto = new Dictionary<string, string>()
            {
                {"remarks", remarks},
            };

            var response = await PutGenericAsync<BaseResponse<PurchaseRequisitionApprovalModel>>(string.Format(PurchaseApprovalApplicationURL, approvalId), requestDto);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        /// <summary>
        /// Mirrors ApproveApplication with the same "remarks" body; only the final path segment,
        /// "reject", differs.
        /// </summary>
        public async Task<BaseResponse<PurchaseRequisitionApprovalModel>> RejectApplication(string approvalId, string remarks)
        {
            Dictionary<string, string> requestDto = new Dictionary<string, string>()
            {
                {"remarks", remarks},
            };

            var response = await PutGenericAsync<BaseResponse<PurchaseRequisitionApprovalModel>>(string.Format(PurchaseRejectApplicationURL, approvalId), requestDto);
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }

        /// <summary>
        /// DELETEs "/purchases/{applicationId}"; the response carries a string payload rather than
        /// a model.
        /// </summary>
        public async Task<BaseResponse<string>> DeletePurchaseRequisition(string applicationId)
        {
            var response = await DeleteGenericAsync<BaseResponse<string>>(string.Format(DeletePurchaseRequisitionURL, applicationId));
            if (response == null || !response.Success)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }
            return response;
        }
    }
}
