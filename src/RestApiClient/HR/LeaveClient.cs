/*
 * Handles employee leave and in-lieu leave. It reads lists, lookups, balances and computed
 * durations, and it creates, submits, cancels, deletes, approves and rejects applications through
 * the GET, POST, PUT and DELETE helpers inherited from RestClient. Most methods share one guard: a
 * null response raises TypeLoadException with a fixed retry message, and a response whose Success
 * is false raises ApiErrorException wrapping the whole response. The two delete methods instead
 * fold both cases into a TypeLoadException that carries the server's Message. Any method that
 * returns normally hands back a non-null, successful response.
 */
using DaltaLio.Helpers;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Claim;
using DaltaLio.Models.HR.Leave;
using static DaltaLio.Models.HR.Leave.LeaveApplicationDtos;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DaltaLio.RestApiClient.HR
{
    public class LeaveClient : RestClient
    {
        /// <summary>
        /// This is the same path as EmployeeLeaveSubmissionURL. A GET with a query lists
        /// applications, while a POST to the identical path creates one.
        /// </summary>
        private const string BaseEmployeeAplicationsURl = "/ess/absence/employeeleaveapplications";
        /// <summary>
        /// Serves both the detail GET and the DELETE by appending "/{id}". The leaveinlieu path
        /// below is used the same way for in-lieu applications.
        /// </summary>
        private const string EmployeeLeaveDetailsURL = "/ess/absence/employeeleaveapplications/leave";
        private const string EmployeeLeaveLiueDetailsURL = "/ess/absence/employeeleaveapplications/leaveinlieu";
        private const string EmployeeLeaveSummaryURL = "/ess/absence/employeeleaveapplications/summary";
        private const string EmployeeLeaveTypesURL = "/ess/absence/employeeleaveapplications/leavetypes";
        private const string EmployeeLeaveReasonsURL = "/ess/absence/employeeleaveapplications/leavereasons";
        private const string EmployeeReliefURL = "/ess/absence/employeeleaveapplications/relief";
        private const string EmployeeLeaveClinicURL = "/ess/absence/employeeleaveapplications/clinic";
        private const string EmployeeLeaveIllnessURL = "/ess/absence/employeeleaveapplications/illness";
        private const string EmployeeLeaveApprovalURL = "/ess/approval/leaves/self";
        private const string EmployeeLeaveLieuBalanceURL = "/ess/absence/employeeleaveapplications/inlieubalance";
        private const string EmployeeDayOffsURL = "/ess/absence/employeeleaveapplications/dayOffs";
        private const string EmployeeHolidaysURL = "/ess/absence/employeeleaveapplications/holidays";
        /// <summary>
        /// Queried with caller-built parameters and answered with a single decimal, so the duration
        /// is computed by the server rather than by this client.
        /// </summary>
        private const string ApplyLeaveDurationURL = "/ess/absence/employeeleaveapplications/duration";
        private const string EmployeeLeaveLiueSubmissionURL = "/ess/absence/employeeleaveapplications/inlieu";
        private const string EmployeeLeaveSubmissionURL = "/ess/absence/employeeleaveapplications";

        /// <summary>
        /// Templates with {0} are filled by string.Format with the application id, inserted as
        /// given. For example, "17" gives "/ess/absence/employeeleaveapplications/17/cancel".
        /// </summary>
        private const string EmployeeLeaveCancelSubmissionURL = "/ess/absence/employeeleaveapplications/{0}/cancel";
        private const string EmployeeLeaveSubmitDraftSubmissionURL = "/ess/absence/employeeleaveapplications/{0}/submit";

        private const string EmployeeLeaveLieuCancelSubmissionURL = "/ess/absence/employeeleaveapplications/inlieu/{0}/cancel";
        private const string EmployeeLeaveLieuSubmitSubmissionURL = "/ess/absence/employeeleaveapplications/inlieu/{0}/submit";

        /// <summary>
        /// These paths are keyed only by the application id and carry no leave or in-lieu segment.
        /// </summary>
        private const string EmployeeApprovalApplicationURL = "/ess/approval/{0}/approve";
        private const string EmployeeRejectApplicationURL = "/ess/approval/{0}/reject";

        public async Task<BaseResponse<PaginatedListResponse<LeaveModel>>> GetLeaveSubmissions(string queryParams)
        {
            // queryParams goes in exactly as given after '?', so paging and filters must already
            // be encoded. An empty string yields a trailing '?'.
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<LeaveModel>>>(BaseEmployeeAplicationsURl + $"?{queryParams}");

            // A null result carries no message, so only the fixed text is available here.
            // Server-reported failures are handled separately by the Success check below.
            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                // Wrapping the full response rather than just its Message lets callers inspect
                // whatever error details BaseResponse carries.
                throw new ApiErrorException<PaginatedListResponse<LeaveModel>>(response);
            }

            return response;
        }

        public async Task<BaseResponse<PaginatedListResponse<LeaveApprovalStatusModel>>> GetLeaveApprovals(string queryParams)
        {
            // Both module filters are appended after the caller's parameters, so "page=1" becomes
            // "?page=1&modules=EmployeeLeaveApplication&modules=EmployeeLeaveInLieuApplication".
            // An empty queryParams leaves "?&modules=…".
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<LeaveApprovalStatusModel>>>(EmployeeLeaveApprovalURL + $"?{queryParams}" + "&modules=EmployeeLeaveApplication&modules=EmployeeLeaveInLieuApplication");

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<PaginatedListResponse<LeaveApprovalStatusModel>>(response);
            }

            return response;
        }

        public async Task<BaseResponse<PaginatedListResponse<LeaveSummaryTypeModel>>> GetLeaveSummary(string queryParams)
        {
            // Returns the same LeaveSummaryTypeModel that GetLeaveTypes lists, but here it is
            // wrapped in a paginated page and filtered by the caller's query.
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<LeaveSummaryTypeModel>>>(EmployeeLeaveSummaryURL + $"?{queryParams}");

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<PaginatedListResponse<LeaveSummaryTypeModel>>(response);
            }

            return response;
        }

        public async Task<BaseResponse<LeaveModel>> GetLeaveApplicationDetails(string leaveModelId)
        {
            var response = await GetGenericAsync<BaseResponse<LeaveModel>>(EmployeeLeaveDetailsURL + $"/{leaveModelId}");

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<LeaveModel>(response);
            }

            return response;
        }

        public async Task<BaseResponse<LeaveLiueModel>> GetLeaveLieuApplicationDetails(string leaveId)
        {
            // Reads in-lieu details as LeaveLiueModel from the leaveinlieu path, the same path
            // that DeleteLeaveLieuApplication targets.
            var response = await GetGenericAsync<BaseResponse<LeaveLiueModel>>(EmployeeLeaveLiueDetailsURL + $"/{leaveId}");

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<LeaveLiueModel>(response);
            }

            return response;
        }

        public async Task<BaseResponse<List<LeaveSummaryTypeModel>>> GetLeaveTypes()
        {
            var response = await GetGenericAsync<BaseResponse<List<LeaveSummaryTypeModel>>>(EmployeeLeaveTypesURL);

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<List<LeaveSummaryTypeModel>>(response);
            }

            return response;
        }

        public async Task<BaseResponse<List<LeaveReasonModel>>> GetLeaveReasons(string leaveTypeCode)
        {
            // Only the exact empty string drops the filter, and "AL" gives "?leaveTypeCode=AL". A
            // null fails the equality test, and because concatenating null adds nothing, it
            // produces "?leaveTypeCode=" with no value.
            var queryParam = leaveTypeCode == "" ? "" : "?leaveTypeCode=" + leaveTypeCode;

            var response = await GetGenericAsync<BaseResponse<List<LeaveReasonModel>>>(EmployeeLeaveReasonsURL + queryParam);

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<List<LeaveReasonModel>>(response);
            }

            return response;
        }

        public async Task<BaseResponse<List<ClinicModel>>> GetLeaveClinics()
        {
            var response = await GetGenericAsync<BaseResponse<List<ClinicModel>>>(EmployeeLeaveClinicURL);

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<List<ClinicModel>>(response);
            }

            return response;
        }

        public async Task<BaseResponse<List<IllnessModel>>> GetLeaveIllnesses()
        {
            var response = await GetGenericAsync<BaseResponse<List<IllnessModel>>>(EmployeeLeaveIllnessURL);

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<List<IllnessModel>>(response);
            }

            return response;
        }

        public async Task<BaseResponse<LeaveLieuBalanceModel>> GetLieuBalance()
        {
            var response = await GetGenericAsync<BaseResponse<LeaveLieuBalanceModel>>(EmployeeLeaveLieuBalanceURL);

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<LeaveLieuBalanceModel>(response);
            }

            return response;
        }

        public async Task<BaseResponse<List<EmployeeDetailsModel>>> GetEmployeeReliefs()
        {
            var response = await GetGenericAsync<BaseResponse<List<EmployeeDetailsModel>>>(EmployeeReliefURL);

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<List<EmployeeDetailsModel>>(response);
            }

            return response;
        }

        public async Task<BaseResponse<List<DateTime>>> GetEmployeeDayOffs(string queryParams)
        {
            // Day-offs and holidays come back as bare DateTime lists from two sibling endpoints
            // that handle the query string identically.
            var response = await GetGenericAsync<BaseResponse<List<DateTime>>>(EmployeeDayOffsURL + $"?{queryParams}");

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<List<DateTime>>(response);
            }

            return response;
        }

        public async Task<BaseResponse<List<DateTime>>> GetEmployeeHolidays(string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<List<DateTime>>>(EmployeeHolidaysURL + $"?{queryParams}");

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<List<DateTime>>(response);
            }

            return response;
        }

        public async Task<BaseResponse<decimal>> GetLeaveDuration(string queryParams)
        {
            // The decimal comes back in Data. ApiErrorException<decimal> wraps the response when
            // the server cannot compute a duration for the given parameters.
            var response = await GetGenericAsync<BaseResponse<decimal>>(ApplyLeaveDurationURL + $"?{queryParams}");

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<decimal>(response);
            }

            return response;
        }
        public async Task<BaseResponse<LeaveModel>> ApplyLeave(LeaveApplicationRequestDto requestDto)
        {
            // Posts to the base applications path, the same one that GetLeaveSubmissions reads
            // with GET.
            var response = await PostGenericAsync<BaseResponse<LeaveModel>>(EmployeeLeaveSubmissionURL, requestDto);

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<LeaveModel>(response);
            }

            return response;
        }

        public async Task<BaseResponse<LeaveModel>> ApplyLeaveLieu(LeaveLieuApplicationRequestDto requestDto)
        {
            // The in-lieu POST is read back as LeaveModel, whereas the in-lieu detail, cancel and
            // submit calls deserialise LeaveLiueModel.
            var response = await PostGenericAsync<BaseResponse<LeaveModel>>(EmployeeLeaveLiueSubmissionURL, requestDto);

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<LeaveModel>(response);
            }

            return response;
        }

        public async Task<BaseResponse<LeaveModel>> CancelLeaveApplication(string leaveApplicationId)
        {
            // Cancel sends a PUT with a null body, so the id in the path is its only input.
            var response = await PutGenericAsync<BaseResponse<LeaveModel>>(string.Format(EmployeeLeaveCancelSubmissionURL, leaveApplicationId), null);

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<LeaveModel>(response);
            }

            return response;
        }

        public async Task<BaseResponse<LeaveModel>> SubmitLeaveApplication(string leaveApplicationId, LeaveApplicationRequestDto requestDto)
        {
            // Submitting an existing application by id sends the full request DTO in the PUT body,
            // unlike cancel, which sends none.
            var response = await PutGenericAsync<BaseResponse<LeaveModel>>(string.Format(EmployeeLeaveSubmitDraftSubmissionURL, leaveApplicationId), requestDto);

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<LeaveModel>(response);
            }

            return response;
        }

        public async Task<BaseResponse<LeaveLiueModel>> CancelLeaveLieuApplication(string leaveApplicationId)
        {
            // Uses the inlieu-specific cancel template and a null body, and reads the result as
            // LeaveLiueModel rather than LeaveModel.
            var response = await PutGenericAsync<BaseResponse<LeaveLiueModel>>(string.Format(EmployeeLeaveLieuCancelSubmissionURL, leaveApplicationId), null);

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<LeaveLiueModel>(response);
            }

            return response;
        }

        public async Task<BaseResponse<LeaveLiueModel>> SubmitLeaveLieuApplication(string leaveApplicationId, LeaveLieuApplicationRequestDto requestDto)
        {
            var response = await PutGenericAsync<BaseResponse<LeaveLiueModel>>(string.Format(EmployeeLeaveLieuSubmitSubmissionURL, leaveApplicationId), requestDto);

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<LeaveLiueModel>(response);
            }

            return response;
        }

        public async Task<BaseResponse<string>> DeleteLeaveApplication(string leaveModelId)
        {
            var response = await DeleteGenericAsync<BaseResponse<string>>(EmployeeLeaveDetailsURL + $"/{leaveModelId}");

            // Unlike the other LeaveClient methods, a server-reported failure here surfaces as
            // TypeLoadException with the server's Message, not as ApiErrorException. Callers that
            // catch only ApiErrorException will not see it.
            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<string>> DeleteLeaveLieuApplication(string leaveId)
        {
            // Targets the leaveinlieu detail path with the id appended, so "5" yields
            // ".../leaveinlieu/5".
            var response = await DeleteGenericAsync<BaseResponse<string>>(EmployeeLeaveLiueDetailsURL + $"/{leaveId}");

            if (response == null || !response.Success)
            {
                throw new TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<LeaveLiueModel>> ApproveApplication(string leaveApplicationId, string remarks)
        {
            // The remarks travel as a one-entry dictionary body keyed "remarks". A null remarks is
            // simply stored as that entry's value.
            var dataDictionary = new Dictionary<string, string>
                        { { "remarks", remarks } };
            // The approval result is read as LeaveLiueModel, whichever kind of application the id
            // refers to.
            var response = await PutGenericAsync<BaseResponse<LeaveLiueModel>>(string.Format(EmployeeApprovalApplicationURL, leaveApplicationId), dataDictionary);

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<LeaveLiueModel>(response);
            }

            return response;
        }

        public async Task<BaseResponse<LeaveLiueModel>> RejectApplication(string leaveApplicationId, string remarks)
        {
            var dataDictionary = new Dictionary<string, string>
                        { { "remarks", remarks } };
            // Builds the same remarks body as ApproveApplication and differs only in the reject
            // path template.
            var response = await PutGenericAsync<BaseResponse<LeaveLiueModel>>(string.Format(EmployeeRejectApplicationURL, leaveApplicationId), dataDictionary);

            if (response == null)
            {
                throw new TypeLoadException("Something went wrong. Please try again.");
            }

            if (!response.Success)
            {
                throw new ApiErrorException<LeaveLiueModel>(response);
            }

            return response;
        }
    }
}
