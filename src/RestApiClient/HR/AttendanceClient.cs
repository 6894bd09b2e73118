/*
 * Wraps the attendance, shift-change, overtime, project-timesheet and approval endpoints of a REST
 * service as typed async calls on top of RestClient. Every method follows the same path: build a
 * relative URL from one of the path constants, send it through the inherited GetGenericAsync,
 * PostGenericAsync, PutGenericAsync or DeleteGenericAsync, and read the reply as a BaseResponse of
 * the expected model. A null reply or one with Success false is turned into a thrown
 * System.TypeLoadException, so a returned response has always passed that check. The class holds
 * no state of its own beyond these constant paths.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Attendance;
using Newtonsoft.Json;
using DaltaLio.Models.HR.EmpProjectTimesheet;

namespace DaltaLio.RestApiClient.HR
{
    /// <summary>
    /// Each public method is independent of the others, so they can be called in any order. Callers
    /// that want to handle failures have to catch System.TypeLoadException, because that is the
    /// only exception type these methods throw themselves.
    /// </summary>
    public class AttendanceClient : RestClient
    {
        #region CONSTANTS

        /// <summary>
        /// The paths are relative and are combined with whatever base address RestClient uses.
        /// Constants containing {0} are filled through string.Format, while the plain ones are
        /// extended either with "/" and an id or with "?" and a query string.
        /// </summary>
        const string BaseAttendanceURl = "/ess/attendance";
        const string BaseProjectTimesheetURL = "/Projects";
        const string TimesheetURL = "/ess/attendance/timesheet";
        const string AttendanceIndicatorURL = "/ess/attendance/indicators";
        const string ChangeShiftURL = "/ess/attendance/changeshift";
        const string OvertimeURL = "/ess/attendance/overtime";
        const string AttendanceSubmissionURL = "/ess/attendance/submission";
        const string AttendanceApprovalURL = "/ess/approval/attendance/self";
        const string ProjectListAll = "/Projects/all";
        /// <summary>
        /// This path is used for both fetching and deleting one project timesheet, so changing it
        /// moves both calls.
        /// </summary>
        const string ProjectGetDetails = "/Projects/timesheets/{0}";
        /// <summary>
        /// ProjectAppliedAll and ProjectApply hold the same path, and only the verb tells them
        /// apart: GET lists timesheets, while POST submits a new one.
        /// </summary>
        const string ProjectAppliedAll = "/Projects/timesheets";
        const string ProjectTimeSheetApprovalURL = "/ess/approval/projecttimesheets/self";
        const string ShiftTypeURL = "/ess/attendance/shifts";
        const string ShiftOTChangeSubmit = "/ess/attendance/shifts/submit";
        const string ProjectApply = "/Projects/timesheets";
        const string ChangeShiftCancelURL = "/ess/attendance/changeshift/{0}/cancel";
        const string ProjectTimesheetCancelURL = "/Projects/timesheets/{0}/cancel";
        const string ChangeShiftSubmitURL = "/ess/attendance/changeshift/{0}/submit";
        const string ProjectTimesheetUpdateURL = "/Projects/timesheets/{0}/submit";
        const string OvertimeCancelURL = "/ess/attendance/overtime/{0}/cancel";
        const string OvertimeSubmitURL = "/ess/attendance/overtime/{0}/submit";
        const string EmployeeApprovalApplicationURL = "/ess/approval/{0}/approve";
        const string EmployeeRejectApplicationURL = "/ess/approval/{0}/reject";
        #endregion

        /// <summary>
        /// Appends queryParams after "?" exactly as given, with no encoding, so the caller must
        /// pass an already-formed query. An empty or null value still leaves a trailing "?", for
        /// example "/ess/attendance/timesheet?".
        /// </summary>
        public async Task<BaseResponse<List<EmployeeClockingTransactionModel>>> GetTimeSheet(string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<List<EmployeeClockingTransactionModel>>>($"{TimesheetURL}?{queryParams}");

            // This guard is repeated in every method. A missing body and an explicit failure flag
            // are treated alike, so a caller only ever receives responses whose Success is not
            // false.
            if (response == null || response.Success == false)
            {
                // Uses the server's Message when a body exists. When there is no body it uses a
                // fixed fallback text, because response.Message cannot be read on null.
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Calls the same TimesheetURL as GetTimeSheet and differs only in the model the reply is
        /// read into. The query string the caller passes is therefore the only part of the request
        /// that tells the two apart.
        /// </summary>
        public async Task<BaseResponse<List<AttendanceSummaryModel>>> GetTimeSheetMonthly(string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<List<AttendanceSummaryModel>>>($"{TimesheetURL}?{queryParams}");

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Expects a paginated wrapper rather than a plain list, so any paging values travel inside
        /// queryParams.
        /// </summary>
        public async Task<BaseResponse<PaginatedListResponse<AttendanceModel>>> GetAttendanceSubmissions(string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<AttendanceModel>>>($"{AttendanceSubmissionURL}?{queryParams}");

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Unlike the other list calls, this one takes no query string, so the request carries no
        /// paging or filter values from the caller.
        /// </summary>
        public async Task<BaseResponse<PaginatedListResponse<ProjectTimeSheetModel>>> GetProjectTimeSheetSubmissions()
        {
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<ProjectTimeSheetModel>>>($"{ProjectAppliedAll}");

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Lists approval-status entries from the self-approval attendance path, with filters
        /// passed through unchanged in queryParams.
        /// </summary>
        public async Task<BaseResponse<PaginatedListResponse<AttendanceApprovalStatusModel>>> GetAttendanceApproval(string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<AttendanceApprovalStatusModel>>>($"{AttendanceApprovalURL}?{queryParams}");

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Same shape as GetAttendanceApproval, but it targets the project-timesheet approval path
        /// and reads ProjectTimesheetApprovalModel items.
        /// </summary>
        public async Task<BaseResponse<PaginatedListResponse<ProjectTimesheetApprovalModel>>> GetProjectTimeSheetApproval(string queryParams)
        {
            var response = await GetGenericAsync<BaseResponse<PaginatedListResponse<ProjectTimesheetApprovalModel>>>($"{ProjectTimeSheetApprovalURL}?{queryParams}");

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Takes no parameters and returns the full indicator list the server sends.
        /// </summary>
        public async Task<BaseResponse<List<ClockIndicatorModel>>> GetAttendanceIndicators()
        {
            var response = await GetGenericAsync<BaseResponse<List<ClockIndicatorModel>>>($"{AttendanceIndicatorURL}");

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Fetches the shift types available for selection, again with no parameters.
        /// </summary>
        public async Task<BaseResponse<List<AttendanceShiftTypeModel>>> GetShiftTypes()
        {
            var response = await GetGenericAsync<BaseResponse<List<AttendanceShiftTypeModel>>>($"{ShiftTypeURL}");

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Builds the path by concatenation, so an id of "42" requests
        /// "/ess/attendance/changeshift/42". The id is inserted without escaping.
        /// </summary>
        public async Task<BaseResponse<AttendanceShiftModel>> GetShiftDetails(string attendanceId)
        {
            var response = await GetGenericAsync<BaseResponse<AttendanceShiftModel>>($"{ChangeShiftURL}/{attendanceId}");

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Fills the {0} slot of ProjectGetDetails, so an id of "42" becomes
        /// "/Projects/timesheets/42".
        /// </summary>
        public async Task<BaseResponse<ProjectTimeSheetModel>> GetTimeSheetDetails(string attendanceId)
        {
            var response = await GetGenericAsync<BaseResponse<ProjectTimeSheetModel>>(string.Format(ProjectGetDetails, attendanceId));

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Appends the id to OvertimeURL, so an id of "42" requests "/ess/attendance/overtime/42".
        /// </summary>
        public async Task<BaseResponse<AttendanceOvertimeModel>> GetOvertimeDetails(string attendanceId)
        {
            var response = await GetGenericAsync<BaseResponse<AttendanceOvertimeModel>>($"{OvertimeURL}/{attendanceId}");

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Returns every project the server lists for timesheet entry, without filtering.
        /// </summary>
        public async Task<BaseResponse<List<TimeSheetProjectTypeModel>>> GetProjectList()
        {
            var response = await GetGenericAsync<BaseResponse<List<TimeSheetProjectTypeModel>>>($"{ProjectListAll}");

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Posts the clock-in request to the base attendance path and returns the single clocking
        /// transaction the server reports.
        /// </summary>
        public async Task<BaseResponse<EmployeeClockingTransactionModel>> PostAttendance(ClockInRequestDto requestDto)
        {
            var response = await PostGenericAsync<BaseResponse<EmployeeClockingTransactionModel>>(BaseAttendanceURl, requestDto);

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Creates a change-shift application by posting to the same ChangeShiftURL that
        /// GetShiftDetails and DeleteChangeShiftApplication extend with an id.
        /// </summary>
        public async Task<BaseResponse<AttendanceModel>> ApplyChangeShift(ShiftRequestDto requestDto)
        {
            var response = await PostGenericAsync<BaseResponse<AttendanceModel>>(ChangeShiftURL, requestDto);

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Posts an overtime request list and reads the reply as AttendanceModel rather than
        /// AttendanceOvertimeModel, which is the model the overtime edit and cancel calls return.
        /// </summary>
        public async Task<BaseResponse<AttendanceModel>> ApplyOvertime(OvertimeListRequestDto requestDto)
        {
            var response = await PostGenericAsync<BaseResponse<AttendanceModel>>(OvertimeURL, requestDto);

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Posts to the shifts submit path. DeleteDraftOTChangeShiftApplication deletes under this
        /// same path with an id appended.
        /// </summary>
        public async Task<BaseResponse<OTChangeShiftApiModel>> ApplyOTChangeShift(OTChangeShiftRequestDto requestDto)
        {
            var response = await PostGenericAsync<BaseResponse<OTChangeShiftApiModel>>(ShiftOTChangeSubmit, requestDto);

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Posts a new project timesheet to the same path that GetProjectTimeSheetSubmissions reads
        /// with GET.
        /// </summary>
        public async Task<BaseResponse<AttendanceModel>> ApplyTimesheet(TimesheeteRequestDto requestDto)
        {
            var response = await PostGenericAsync<BaseResponse<AttendanceModel>>(ProjectApply, requestDto);

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<AttendanceShiftModel>> CancelShiftRequest(string attendanceId)
        {
            // Cancelling sends a PUT with a null body, so the id in the path is the only input.
            // For example, "42" becomes "/ess/attendance/changeshift/42/cancel".
            var response = await PutGenericAsync<BaseResponse<AttendanceShiftModel>>(string.Format(ChangeShiftCancelURL, attendanceId), null);

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }
        public async Task<BaseResponse<AttendanceTimeSheetModel>> CancelProjectTimesheetRequest(string attendanceId)
        {
            // Same null-body PUT pattern as CancelShiftRequest, here on
            // "/Projects/timesheets/{id}/cancel".
            var response = await PutGenericAsync<BaseResponse<AttendanceTimeSheetModel>>(string.Format(ProjectTimesheetCancelURL, attendanceId), null);

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        /// <summary>
        /// Resubmits an existing change-shift application. The applicationId fills the path and
        /// requestDto is sent as the PUT body.
        /// </summary>
        public async Task<BaseResponse<AttendanceShiftModel>> EditShiftRequest(string applicationId, ShiftRequestDto requestDto)
        {
            var response = await PutGenericAsync<BaseResponse<AttendanceShiftModel>>(string.Format(ChangeShiftSubmitURL, applicationId), requestDto);

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<AttendanceOvertimeModel>> CancelOvertimeRequest(string attendanceId)
        {
            // Cancels an overtime application with a null-body PUT, for example
            // "/ess/attendance/overtime/42/cancel".
            var response = await PutGenericAsync<BaseResponse<AttendanceOvertimeModel>>(string.Format(OvertimeCancelURL, attendanceId), null);

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<AttendanceOvertimeModel>> EditOvertimeRequest(string applicationId, OvertimeListRequestDto requestDto)
        {
            // Resubmits an overtime application by PUT, with the id in the path and the request
            // list as the body.
            var response = await PutGenericAsync<BaseResponse<AttendanceOvertimeModel>>(string.Format(OvertimeSubmitURL, applicationId), requestDto);

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }
        
public async Task<BaseResponse<ProjectTimeSheetModel>> EditTimesheetRequest(string applicationId, TimesheeteRequestDto requestDto)
        {
            // Unlike the shift and overtime edits, this resubmission uses POST rather than PUT. A
            // verb change here has to match what the server accepts on
            // "/Projects/timesheets/{id}/submit".
            var response = await PostGenericAsync<BaseResponse<ProjectTimeSheetModel>>(string.Format(ProjectTimesheetUpdateURL, applicationId), requestDto);

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<AttendanceModel>> ApproveApplication(string applicationId,string remarks)
        {
            // The body is a one-entry dictionary keyed "remarks". A null remarks value is still
            // sent under that key, rather than the key being dropped.
            var requestDto = new Dictionary<string, string>
            {
                ["remarks"] = remarks
            };
            // The applicationId fills "/ess/approval/{0}/approve", so "42" becomes
            // "/ess/approval/42/approve".
            var response = await PutGenericAsync<BaseResponse<AttendanceModel>>(string.Format(EmployeeApprovalApplicationURL, applicationId), requestDto);

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<AttendanceModel>> RejectApplication(string applicationId, string remarks)
        {
            // Builds the same one-key remarks body as ApproveApplication. Only the target path
            // differs between the two.
            var requestDto = new Dictionary<string, string>
            {
                ["remarks"] = remarks
            };
            // Rejection goes to "/ess/approval/{0}/reject". Apart from this path, the request
            // matches the approve call.
            var response = await PutGenericAsync<BaseResponse<AttendanceModel>>(string.Format(EmployeeRejectApplicationURL, applicationId), requestDto);

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<string>> DeleteChangeShiftApplication(string attendanceId)
        {
            // Deletes by concatenating the id onto ChangeShiftURL, which is the same path
            // GetShiftDetails reads. The reply body is read as a plain string.
            var response = await DeleteGenericAsync<BaseResponse<string>>($"{ChangeShiftURL}/{attendanceId}");

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<string>> DeleteOvertimeApplication(string attendanceId)
        {
            // Deletes at the same "/ess/attendance/overtime/{id}" path that GetOvertimeDetails
            // reads.
            var response = await DeleteGenericAsync<BaseResponse<string>>($"{OvertimeURL}/{attendanceId}");

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<string>> DeleteProjectTimeSheetApplication(string attendanceId)
        {
            // Reuses ProjectGetDetails, so the DELETE goes to the exact path GetTimeSheetDetails
            // fetches, for example "/Projects/timesheets/42".
            var response = await DeleteGenericAsync<BaseResponse<string>>(string.Format(ProjectGetDetails, attendanceId));

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }

        public async Task<BaseResponse<string>> DeleteDraftOTChangeShiftApplication(string attendanceId)
        {
            // Appends the id to the shifts submit path, so "42" becomes
            // "/ess/attendance/shifts/submit/42".
            var response = await DeleteGenericAsync<BaseResponse<string>>($"{ShiftOTChangeSubmit}/{attendanceId}");

            if (response == null || response.Success == false)
            {
                throw new System.TypeLoadException(response != null ? response.Message : "Something went wrong. Please try again.");
            }

            return response;
        }
    }
}
