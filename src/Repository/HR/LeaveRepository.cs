/*
 * Passes leave requests (lists, details, lookups, calendar data, applications and approval
 * actions) to one LeaveClient made in the constructor. The paginated reads for submissions,
 * approvals and summary return only the client response's Data, and the other methods return the
 * client's BaseResponse. When Constants.DEMO_GRADE is true, the list reads, leave types, reasons,
 * lieu balance and relief staff return built-in data, and every action that changes data returns
 * an empty model or string without calling the client. Detail reads, clinics, illnesses, day-offs,
 * holidays and duration always go to the client.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Common;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Claim;
using DaltaLio.Models.HR.Leave;
using static DaltaLio.Models.HR.Leave.LeaveApplicationDtos;
using DaltaLio.RestApiClient.HR;

namespace DaltaLio.Repository.HR
{
    public class LeaveRepository
    {
        /// <summary>
        /// This is the only state. It is set once and used by every method.
        /// </summary>
        private readonly LeaveClient leaveClient;

        /// <summary>
        /// Each repository builds its own LeaveClient, and no instance is shared between
        /// repositories.
        /// </summary>
        public LeaveRepository()
        {
            leaveClient = new LeaveClient();
        }

        public async Task<PaginatedListResponse<LeaveModel>> GetLeaveSubmissions(string queryParams)
        {
            // In demo mode queryParams is ignored and seven fixed records come back.
            if (Constants.DEMO_GRADE)
            {
                // The three trailing arguments are all 10 and are passed to the
                // PaginatedListResponse constructor unchanged, whatever the list length. Start and
                // end dates each come from DateTime.Now when the list is built, so they follow the
                // call time.
                return new PaginatedListResponse<LeaveModel>(new List<LeaveModel>()
                {
                    new LeaveModel()
                    {
                        // The records use ApprovalStatus codes "P", "X", "A" and "C" across leave
                        // types "LEAVE_IN_LIEU", "AL", "SL" and "ML". LeaveName is set separately
                        // from LeaveType.
                        LeaveType = "LEAVE_IN_LIEU",
                        LeaveName = "Leave in Lieu",
                        ApprovalStatus = "P",
                        LeaveStartDate = DateTime.Now,
                        LeaveEndDate = DateTime.Now,
                    },
                    new LeaveModel()
                    {
                        LeaveType = "LEAVE_IN_LIEU",
                        ApprovalStatus = "X",
                        LeaveName = "Leave in Lieu",
                        LeaveStartDate = DateTime.Now,
                        LeaveEndDate = DateTime.Now,
                    },
                    new LeaveModel()
                    {
                        LeaveType = "AL",
                        LeaveName = "Annual Leave",
                        ApprovalStatus = "P",
                        LeaveStartDate = DateTime.Now,
                        LeaveEndDate = DateTime.Now,
                    },
                    new LeaveModel()
                    {
                        LeaveType = "SL",
                        LeaveName = "Sick Leave",
                        ApprovalStatus = "A",
                        LeaveStartDate = DateTime.Now,
                        LeaveEndDate = DateTime.Now,
                    },
                    new LeaveModel()
                    {
                        LeaveType = "ML",
                        LeaveName = "Maternity Leave",
                        ApprovalStatus = "A",
                        LeaveStartDate = DateTime.Now,
                        LeaveEndDate = DateTime.Now,
                    },
                    new LeaveModel()
                    {
                        LeaveType = "SL",
                        LeaveName = "Maternity Leave",
                        ApprovalStatus = "C",
                        LeaveStartDate = DateTime.Now,
                        LeaveEndDate = DateTime.Now,
                    },
                    new LeaveModel()
                    {
                        LeaveType = "AL",
                        LeaveName = "Annual Leave",
                        ApprovalStatus = "X",
                        LeaveStartDate = DateTime.Now,
                        LeaveEndDate = DateTime.Now,
                    },
                }, 10, 10, 10);
            }
            // Outside demo mode only the Data page of the client's response is returned, and the
            // envelope is dropped.
            return (await leaveClient.GetLeaveSubmissions(queryParams)).Data;
        }

        public async Task<PaginatedListResponse<LeaveApprovalStatusModel>> GetLeaveApprovals(string queryParams)
        {
            if (Constants.DEMO_GRADE)
            {
                // There are four demo approval entries. Each fills both LeaveDetails and
                // EmployeeDetails for the same employee, covering types "AL" and "SL" with
                // statuses "P" and "A".
                return new PaginatedListResponse<LeaveApprovalStatusModel>(new List<LeaveApprovalStatusModel>
                {
                    new LeaveApprovalStatusModel()
                    {
                        // Each demo LeaveDetails carries the same figures: Entitlement 20, Balance
                        // 10 and Duration 1.
                        LeaveDetails = new LeaveModel()
                        {
                            LeaveType = "AL",
                            ApprovalStatus = "P",
                            EmployeeName = "Sam Rivera",
                            Balance = 10,
                            Duration = 1,
                            Entitlement = 20,
                            Reason = "Personal Reason",
                            ReliefStaff =  "Jordan Blake - 1230",
                            AdditionalComment = "Take to the hospital",
                        },
                        EmployeeDetails = new EmployeeDetailsModel()
                        {
                            Name = "Sam Rivera",
                            Code = "SG-123"
                        },
                    },
                    new LeaveApprovalStatusModel()
                    {
                        LeaveDetails = new LeaveModel()
                        {
                            LeaveType = "SL",
                            ApprovalStatus = "P",
                            EmployeeName = "Sam Rivera",
                            Balance = 10,
                            Duration = 1,
                            Entitlement = 20,
                            Reason = "Personal Reason",
                            ReliefStaff =  "Jordan Blake - 1230",
                            AdditionalComment = "Take to the hospital",
                        },
                        EmployeeDetails = new EmployeeDetailsModel()
                        {
                            Name = "Sam Rivera",
                            Code = "SG-123"
                        },
                    },
                    new LeaveApprovalStatusModel()
                    {
                        LeaveDetails = new LeaveModel()
                        {
                            LeaveType = "SL",
                            ApprovalStatus = "A",
                            EmployeeName = "Sam Rivera",
                            Balance = 10,
                            Duration = 1,
                            Entitlement = 20,
                            Reason = "Personal Reason",
                            ReliefStaff =  "Jordan Blake - 1230",
                            AdditionalComment = "Take to the hospital",
                        },
                        EmployeeDetails = new EmployeeDetailsModel()
                        {
                            Name = "Sam Rivera",
                            Code = "SG-123"
                        },
                    },
                    new LeaveApprovalStatusModel()
                    {
                        LeaveDetails = new LeaveModel()
                        {
                            LeaveType = "AL",
                            ApprovalStatus = "A",
                            EmployeeName = "Sam Rivera",
                            Balance = 10,
                            Duration = 1,
                            Entitlement = 20,
                            Reason = "Personal Reason",
                            ReliefStaff =  "Jordan Blake - 1230",
                            AdditionalComment = "Take to the hospital",
                        },
                        EmployeeDetails = new EmployeeDetailsModel()
                        {
                            Name = "Sam Rivera",
                            Code = "SG-123"
                        },
                    }
                }, 10, 10, 10);
            }
            // Like submissions, the real approval list is unwrapped to its Data page.
            return (await leaveClient.GetLeaveApprovals(queryParams)).Data;
        }

        public async Task<PaginatedListResponse<LeaveSummaryTypeModel>> GetLeaveSummary(string queryParams)
        {
            if (Constants.DEMO_GRADE)
            {
                // There are two demo summary rows, with Entitlement 10 and Balance 4, and
                // Entitlement 20 and Balance 4. LeaveType is left unset on both.
                return new PaginatedListResponse<LeaveSummaryTypeModel>(new List<LeaveSummaryTypeModel>()
                {
                    new()
                    {
                        LeaveName = "Annual Leave",
                        Entitlement = 10,
                        Balance = 4,
                    },
                    new()
                    {
                        LeaveName = "Maternity Leave",
                        Entitlement = 20,
                        Balance = 4
                    }
                }, 10, 10, 10);
            }
            // The summary query string is forwarded untouched, and only the page is returned.
            return (await leaveClient.GetLeaveSummary(queryParams)).Data;
        }

        public async Task<BaseResponse<LeaveModel>> GetLeaveApplicationDetails(string leaveId)
        {
            // There is no demo guard, so leave details always come from the client, even in demo
            // mode.
            return await leaveClient.GetLeaveApplicationDetails(leaveId);
        }
        
        public async Task<BaseResponse<LeaveLiueModel>> GetLeaveLieuApplicationDetails(string leaveId)
        {
            // Lieu details use their own client call and return LeaveLiueModel rather than
            // LeaveModel.
            return await leaveClient.GetLeaveLieuApplicationDetails(leaveId);
        }

        public async Task<BaseResponse<List<LeaveSummaryTypeModel>>> GetLeaveTypes()
        {
            // The demo leave type list has one entry, type "AL" with Balance 18. Entitlement is
            // not set.
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<List<LeaveSummaryTypeModel>>.Empty(new List<LeaveSummaryTypeModel>()
                {
                    new()
                    {
                        LeaveType = "AL",
                        LeaveName = "Annual Leave",
                        Balance = 18,
                    }
                });
            }
            // Outside demo mode the client's full list of leave types is returned in its envelope.
            return await leaveClient.GetLeaveTypes();
        }

        public async Task<BaseResponse<List<LeaveReasonModel>>> GetLeaveReasons(string leaveTypeCode)
        {
            // leaveTypeCode is ignored in demo mode, so any code gets the same two reasons.
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<List<LeaveReasonModel>>.Empty(new List<LeaveReasonModel>()
                {
                    new LeaveReasonModel()
                    {
                        Name = "Family Outing",
                    },
                    new LeaveReasonModel()
                    {
                        Name = "Off to Duty"
                    }
                });
            }
            
            // The leave type code is passed to the client so it can return reasons for that type.
            return await leaveClient.GetLeaveReasons(leaveTypeCode);
        }
        
        public async Task<BaseResponse<List<ClinicModel>>> GetLeaveClinics()
        {
            // This forwards to the leave client's clinic list. It is separate from the claim
            // side's clinic lookup.
            return await leaveClient.GetLeaveClinics();
        }

        
        public async Task<BaseResponse<List<IllnessModel>>> GetLeaveIllness()
        {
            // The repository's GetLeaveIllness calls the client's GetLeaveIllnesses.
            return await leaveClient.GetLeaveIllnesses();
        }

        public async Task<BaseResponse<List<DateTime>>> GetLeaveDayOffs(string queryParams)
        {
            // This calls the client's GetEmployeeDayOffs. The result is a list of dates taken from
            // the query string's filters.
            return await leaveClient.GetEmployeeDayOffs(queryParams);
        }
        
        public async Task<BaseResponse<List<DateTime>>> GetLeaveHolidays(string queryParams)
        {
            // Holidays come back as a plain list of dates. Nothing here sorts or removes
            // duplicates.
            return await leaveClient.GetEmployeeHolidays(queryParams);
        }
        
        public async Task<BaseResponse<decimal>> GetLeaveDuration(string queryParams)
        {
            // The duration is a decimal worked out by the client call from the query string. The
            // repository does no date arithmetic of its own.
            return await leaveClient.GetLeaveDuration(queryParams);
        }
        
        public async Task<BaseResponse<LeaveLieuBalanceModel>> GetLieuBalance()
        {
            if (Constants.DEMO_GRADE)
            {
                // In demo mode this passes null rather than a model, so a caller reading the
                // payload must allow for null.
                return BaseResponse<LeaveLieuBalanceModel>.Empty(null);
            }
            return await leaveClient.GetLieuBalance();
        }

        public async Task<BaseResponse<List<EmployeeDetailsModel>>> GetEmployeeReliefs()
        {
            if (Constants.DEMO_GRADE)
            {
                // The relief staff lookup in demo mode also passes null, not an empty list, so
                // callers must check before enumerating.
                return BaseResponse<List<EmployeeDetailsModel>>.Empty(null);
            }
            return await leaveClient.GetEmployeeReliefs();
        }

        public async Task<BaseResponse<LeaveModel>> ApplyLeave(LeaveApplicationRequestDto requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                // In demo mode a blank LeaveModel comes back, and the request is never sent.
                return BaseResponse<LeaveModel>.Empty(new LeaveModel());
            }
            return await leaveClient.ApplyLeave(requestDto);
        }

        public async Task<BaseResponse<LeaveModel>> ApplyLeaveLieu(LeaveLieuApplicationRequestDto requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                // Lieu applications have their own client call and DTO, but in demo mode they
                // return a blank LeaveModel like a normal application.
                return BaseResponse<LeaveModel>.Empty(new LeaveModel());
            }
            return await leaveClient.ApplyLeaveLieu(requestDto);
        }
        
        public async Task<BaseResponse<LeaveModel>> CancelLeaveApplication(string leaveApplicationId)
        {
            if (Constants.DEMO_GRADE)
            {
                // In demo mode cancelling does nothing remote and returns an empty LeaveModel.
                return BaseResponse<LeaveModel>.Empty(new LeaveModel());
            }
            return await leaveClient.CancelLeaveApplication(leaveApplicationId);
        }

        public async Task<BaseResponse<LeaveModel>> SubmitLeaveApplication(string leaveApplicationId, LeaveApplicationRequestDto requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                // The demo return comes before requestDto is used, so no part of the DTO is
                // checked in demo mode.
                return BaseResponse<LeaveModel>.Empty(new LeaveModel());
            }
            // Both the id and the full DTO go to the client for submission.
            return await leaveClient.SubmitLeaveApplication(leaveApplicationId, requestDto);
        }
        
        public async Task<BaseResponse<LeaveLiueModel>> CancelLeaveLieuApplication(string leaveApplicationId)
        {
            if (Constants.DEMO_GRADE)
            {
                // In demo mode lieu cancellation returns an empty LeaveLiueModel.
                return BaseResponse<LeaveLiueModel>.Empty(new LeaveLiueModel());
            }
            return await leaveClient.CancelLeaveLieuApplication(leaveApplicationId);
        }

        public async Task<BaseResponse<LeaveLiueModel>> SubmitLeaveLieuApplication(string leaveApplicationId, LeaveLieuApplicationRequestDto requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                // Lieu submission in demo mode returns an empty LeaveLiueModel without contacting
                // the client.
                return BaseResponse<LeaveLiueModel>.Empty(new LeaveLiueModel());
            }
            return await leaveClient.SubmitLeaveLieuApplication(leaveApplicationId, requestDto);
        }

        public async Task<BaseResponse<string>> DeleteDraftLeave( string leaveModelId)
        {
            if (Constants.DEMO_GRADE)
            {
                // In demo mode draft deletion returns an empty-string payload.
                return BaseResponse<String>.Empty("");
            }
            // DeleteDraftLeave calls the client's DeleteLeaveApplication with the same id.
            return await leaveClient.DeleteLeaveApplication(leaveModelId);
        }
        
        public async Task<BaseResponse<string>> DeleteDraftLeaveInLeiu( string leaveModelId)
        {
            if (Constants.DEMO_GRADE)
            {
                // Lieu draft deletion follows the same demo pattern as normal draft deletion.
                return BaseResponse<String>.Empty("");
            }
            // This calls the client's DeleteLeaveLieuApplication.
            return await leaveClient.DeleteLeaveLieuApplication(leaveModelId);
        }

        
        public async Task<BaseResponse<LeaveLiueModel>> ApproveApplication(string leaveApplicationId, string remarks)
        {
            // In demo mode approval ignores the id and remarks and returns a blank LeaveLiueModel.
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<LeaveLiueModel>.Empty(new LeaveLiueModel());
            }
            return await leaveClient.ApproveApplication( leaveApplicationId,  remarks);
        }
       
        /// <summary>
        /// Rejection returns the same LeaveLiueModel payload type as approval.
        /// </summary>
        public async Task<BaseResponse<LeaveLiueModel>> RejectApplication(string leaveApplicationId, string remarks)
        {
            if (Constants.DEMO_GRADE)
            {
                // Rejection in demo mode returns an empty LeaveLiueModel without a client call.
                return BaseResponse<LeaveLiueModel>.Empty(new LeaveLiueModel());
            }
            return await leaveClient.RejectApplication( leaveApplicationId,  remarks);
        }
    }
}
