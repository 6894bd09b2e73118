/*
 * Wraps AttendanceClient so screens for clocking, timesheets, shift changes, overtime and
 * approvals can get their data either from the remote API or from built-in sample records. Most
 * methods read the static Constants.DEMO_GRADE flag at the start of each call. When the flag is
 * true they build their result in memory and return it without touching the client; otherwise they
 * await the matching client call. GetAttendanceSubmissions and GetProjectTimeSheetSubmissions
 * instead always call the client first and, in demo mode, insert sample rows into the real page.
 * Because the flag is static and read on every call, a change to it anywhere affects every later
 * call on every instance.
 */
using DaltaLio.Helpers.Constants;
using DaltaLio.Models.Dtos;
using DaltaLio.Models.HR.Attendance;
using DaltaLio.Models.HR.EmpProjectTimesheet;
using DaltaLio.RestApiClient.HR;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DaltaLio.Repository.HR
{
    /// <summary>
    /// Holds no state of its own besides the client. Single-record and plain-list methods return
    /// the whole BaseResponse, while the paged-list methods return only its Data.
    /// </summary>
    public class AttendanceRepository
    {
        /// <summary>
        /// Assigned once in the constructor and then shared by every method; being readonly, it is
        /// never replaced afterwards.
        /// </summary>
        private readonly AttendanceClient attendanceClient;

        /// <summary>
        /// Creates its own client directly, so a different client cannot be supplied through this
        /// class.
        /// </summary>
        public AttendanceRepository()
        {
            attendanceClient = new AttendanceClient();
        }

        /// <summary>
        /// In demo mode returns a list holding exactly one record whose properties are all
        /// defaults; otherwise queryParams is forwarded to the client unchanged and its reply is
        /// returned as is.
        /// </summary>
        public async Task<BaseResponse<List<EmployeeClockingTransactionModel>>> GetTimeSheet(string queryParams)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<List<EmployeeClockingTransactionModel>>.Empty(new List<EmployeeClockingTransactionModel> { new EmployeeClockingTransactionModel() });
            }
            else
                return await attendanceClient.GetTimeSheet(queryParams);
        }

        /// <summary>
        /// Mirrors GetTimeSheet for the monthly summary: one default AttendanceSummaryModel in demo
        /// mode, otherwise the result of the client's GetTimeSheetMonthly passed straight through.
        /// </summary>
        public async Task<BaseResponse<List<AttendanceSummaryModel>>> GetTimeSheetMontly(string queryParams)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<List<AttendanceSummaryModel>>.Empty(new List<AttendanceSummaryModel> { new AttendanceSummaryModel() });
            }
            else
                return await attendanceClient.GetTimeSheetMonthly(queryParams);
        }

        /// <summary>
        /// The client is called before the flag is checked, so even a demo run needs the API to
        /// answer. Only response.Data is returned; the BaseResponse wrapper around it is dropped.
        /// </summary>
        public async Task<PaginatedListResponse<AttendanceModel>> GetAttendanceSubmissions(string queryParams)
        {
            var response = await attendanceClient.GetAttendanceSubmissions(queryParams);
            // Samples are added only when the real page already has at least one row, so an empty
            // page stays empty even in demo mode. Reading Results here needs the client to have
            // returned non-null Data.
            if (Constants.DEMO_GRADE && response.Data.Results.Count > 0)
            {
                // Two hard-coded rows with distinct ids. Both use the current time as
                // ApplicationDate, their CreateDate values are two days and one day back, and
                // their durations are 8.25 h (8 h 15 min) and 6.75 h (6 h 45 min).
                AttendanceModel attendanceModel = new AttendanceModel
                {
                    Id = "2822",
                    AttendanceName = "Project Time Sheet",
                    ApplicationDate = DateTime.Now,
                    CreateDate = DateTime.Now.AddDays(-2),
                    IsPendingCancellation = false,
                    Status = "P",
                    Duration = TimeSpan.FromHours(8.25)
                };
                AttendanceModel attendanceModel1 = new AttendanceModel
                {
                    Id = "2823",
                    AttendanceName = "Project Time Sheet",
                    ApplicationDate = DateTime.Now,
                    CreateDate = DateTime.Now.AddDays(-1),
                    IsPendingCancellation = false,
                    Status = "X",
                    Duration = TimeSpan.FromHours(6.75)

                };

                // Inserting at index 0 and then at 1 puts the first sample on top and the second
                // right below it, pushing the real rows down. For example, a page of 3 real rows
                // comes back with 5: sample, sample, then the original three in their order. The
                // list is changed in place on the client's own response object.
                response.Data.Results.Insert(0, attendanceModel);
                response.Data.Results.Insert(1, attendanceModel1);
            }
            return response.Data;
        }

        public async Task<PaginatedListResponse<ProjectTimeSheetModel>> GetProjectTimeSheetSubmissions()
        {
            var response = await attendanceClient.GetProjectTimeSheetSubmissions();
            // Follows the same rule as attendance submissions: the client is always called, and
            // samples are added only to a non-empty page.
            if (Constants.DEMO_GRADE && response.Data.Results.Count > 0)
            {
                // These samples reuse the ids and status letters of the attendance samples but set
                // no Duration, so that property keeps its default value.
                ProjectTimeSheetModel attendanceModel =
                    new ProjectTimeSheetModel
                    {
                        Id = "2822",
                        AttendanceName = "Project Time Sheet",
                        ApplicationDate = DateTime.Now,
                        CreateDate = DateTime.Now.AddDays(-2),
                        IsPendingCancellation = false,
                        Status = "P"
                    };
                ProjectTimeSheetModel attendanceModel1 =
                    new ProjectTimeSheetModel
                    {
                        Id = "2823",
                        AttendanceName = "Project Time Sheet",
                        ApplicationDate = DateTime.Now,
                        CreateDate = DateTime.Now.AddDays(-1),
                        IsPendingCancellation = false,
                        Status = "X"

                    };

                // Puts both samples ahead of the real rows, with the first at index 0.
                response.Data.Results.Insert(0, attendanceModel);
                response.Data.Results.Insert(1, attendanceModel1);
            }
            return response.Data;
        }
        /// <summary>
        /// In demo mode the client is never called, so queryParams is ignored.
        /// </summary>
        public async Task<PaginatedListResponse<AttendanceApprovalStatusModel>> GetAttendanceApproval(string queryParams)
        {
            if (Constants.DEMO_GRADE)
            {
                // Each sample gets a fresh Guid string as its Id, so the ids differ on every call
                // and cannot be used to find the same record again. The three trailing constructor
                // arguments are fixed at 10, whatever the size of the two-item list.
                return new PaginatedListResponse<AttendanceApprovalStatusModel>(new List<AttendanceApprovalStatusModel>
                {
                    new AttendanceApprovalStatusModel{Id=Guid.NewGuid().ToString(), AttendanceDetails=new AttendanceSubmissionModel{AttendanceName="Change Shift Request", Status="P", ApplicationDate=DateTime.Now } },
                    new AttendanceApprovalStatusModel{Id=Guid.NewGuid().ToString(), AttendanceDetails=new AttendanceSubmissionModel{AttendanceName="Overtime Request", Status="P", ApplicationDate=DateTime.Now  } },
                }, 10, 10, 10);
            }
            // Like the other paged methods, this returns only Data, so any wrapper-level fields of
            // the client's response are not passed to the caller.
            var response = await attendanceClient.GetAttendanceApproval(queryParams);
            return response.Data;
        }
        public async Task<PaginatedListResponse<ProjectTimesheetApprovalModel>> GetProjectTimeSheetApproval(string queryParams)
        {
            if (Constants.DEMO_GRADE)
            {
                // A new Random is made on each call. Next(1, 20) excludes the upper bound, so each
                // id falls between 1 and 19. The two ids are drawn independently and can therefore
                // be equal.
                Random rnd = new Random();
                // Both samples carry an empty details object, not null, so their members can be
                // read without a null check.
                return new PaginatedListResponse<ProjectTimesheetApprovalModel>(new List<ProjectTimesheetApprovalModel>
                {
                    new ProjectTimesheetApprovalModel{id=rnd.Next(1, 20), projectTimesheetDetails= new ProjectTimesheetApprovalModel.ProjectTimesheetDetails()},
                    new ProjectTimesheetApprovalModel{id=rnd.Next(1, 20), projectTimesheetDetails= new ProjectTimesheetApprovalModel.ProjectTimesheetDetails()},
                }, 10, 10, 10);
            }
            var response = await attendanceClient.GetProjectTimeSheetApproval(queryParams);
            return response.Data;
        }


        /// <summary>
        /// Demo mode returns four enabled indicators whose Code and Description hold the same text;
        /// otherwise the client's list is returned unchanged.
        /// </summary>
        public async Task<BaseResponse<List<ClockIndicatorModel>>> GetAttendanceIndicator()
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<List<ClockIndicatorModel>>.Empty(new List<ClockIndicatorModel>
                {
                    new ClockIndicatorModel { Code = "Clock In", Description = "Clock In", IsEnabled =  true},
                    new ClockIndicatorModel { Code = "Break Start", Description = "Break Start", IsEnabled =  true},
                    new ClockIndicatorModel { Code = "Break Out", Description = "Break Out", IsEnabled =  true},
                    new ClockIndicatorModel { Code = "Clock Out", Description = "Clock Out", IsEnabled =  true},
                });
            }
            return await attendanceClient.GetAttendanceIndicators();
        }

        /// <summary>
        /// Three sample shift types with ids PH-1 to PH-3; the real path forwards the client's
        /// reply as is.
        /// </summary>
        public async Task<BaseResponse<List<AttendanceShiftTypeModel>>> GetShiftTypes()
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<List<AttendanceShiftTypeModel>>.Empty(new List<AttendanceShiftTypeModel>
                {
                    new AttendanceShiftTypeModel{ShiftId="PH-1", Name="OFFICE 0800 - 1700" },
                    new AttendanceShiftTypeModel{ShiftId="PH-2", Name="OFFICE 0700 - 1700" },
                    new AttendanceShiftTypeModel{ShiftId="PH-3", Name="OFFICE 0600 - 1700" }
                });
            }
            return await attendanceClient.GetShiftTypes();
        }

        /// <summary>
        /// Fetches the details of a single shift request from the client, keyed by attendanceId.
        /// </summary>
        public async Task<BaseResponse<AttendanceShiftModel>> GetShiftDetails(string attendanceId)
        {
            Constants.DEMO_GRADE = false;
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<AttendanceShiftModel>.Empty(null);
            }
            return await attendanceClient.GetShiftDetails(attendanceId);
        }

        /// <summary>
        /// Demo mode builds one fully populated timesheet with three project items and a two-step
        /// approval chain, ignoring attendanceId. Otherwise attendanceId is sent to the client.
        /// </summary>
        public async Task<BaseResponse<ProjectTimeSheetModel>> GetTimeSheetDetails(string attendanceId)
        {
            if (Constants.DEMO_GRADE)
            {
                // Captured once so every item below is placed relative to the same instant.
                DateTime currentDate = DateTime.Now;

                // Duration is a fixed 12.5 hours and is not computed from the items. The item
                // windows below last 3 h, 2 h 30 min and 1 h 20 min, which add up to 6 h 50 min.
                return BaseResponse<ProjectTimeSheetModel>.Empty(new ProjectTimeSheetModel()
                {
                    Id = "2824",
                    EmployeeId = "SG-I017",
                    EmployeeName = "ALEX DEMO EMPLOYEE",
                    Position = "Executive I",
                    AttendanceName = "Project Time Sheet",
                    Duration = TimeSpan.FromHours(12.50),
                    Status = "P",
                    CreateDate = currentDate,
                    CreatedBy = 3,
                    IsPendingCancellation = false,
                    Items = new List<TimesheetItemModel>
                    {
                        new TimesheetItemModel
                        {
                            // Item windows are counted back from currentDate: from 5 h to 2 h ago,
                            // from 6 h to 3 h 30 min ago, and from 3 h to 1 h 40 min ago. Each
                            // item also gets a fresh Guid string.
                            GuId = Guid.NewGuid().ToString(),
                            FromDateTime = currentDate.AddHours(-5),
                            ToDateTime = currentDate.AddHours(-2),
                            ProjectId = 11,
                            ProjectName = "ZtZOG-RepQN"
                        },
                        new TimesheetItemModel
                        {
                            GuId = Guid.NewGuid().ToString(),
                            FromDateTime = currentDate.AddHours(-6),
                            ToDateTime = currentDate.AddHours(-3).AddMinutes(-30),
                            ProjectId = 12,
                            ProjectName = "HtJW-KtRFOZ"
                        },
                        new TimesheetItemModel
                        {
                            GuId = Guid.NewGuid().ToString(),
                            FromDateTime = currentDate.AddHours(-3),
                            ToDateTime = currentDate.AddHours(-1).AddMinutes(-40),
                            ProjectId = 13,
                            ProjectName = "VwAbjqa-kGS"
                        },
                    },
                    ApprovalStatusList = new List<AttendanceApprovalStatusModel>
                    {
                        new AttendanceApprovalStatusModel
                        {
                            // Two approval entries for the same document, at steps 1 and 2, each
                            // with its own status letter and approver details. Their DocId equals,
                            // as a number, the timesheet Id set above.
                            Id = "15361",
                            AppId = 9784,
                            DocId = 2824,
                            Module = "ProjectTimeSheetApplication",
                            ApproverId = 1034,
                            OwnerId = 3,
                            CurrStep = 1,
                            Status = "P",
                            CreatedDate = DateTime.Now,
                            Sent = false,
                            EmployeeDetails = new Models.Common.EmployeeDetailsModel
                            {
                                Code = "SG-A041",
                                PersonalId = "SG-A041",
                                Name = "BRIAN SAMPLE APPROVER",
                                Position = "Assistant Manager",
                                PersonalEmail = "approver.one@company.example"
                            }
                        },
                        new AttendanceApprovalStatusModel
                        {
                            Id = "15360",
                            AppId = 9784,
                            DocId = 2824,
                            Module = "ProjectTimeSheetApplication",
                            ApproverId = 2,
                            OwnerId = 3,
                            CurrStep = 2,
                            Status = "H",
                            CreatedDate = DateTime.Now,
                            Sent = false,
                            EmployeeDetails = new Models.Common.EmployeeDetailsModel
                            {
                                Code = "SG-C053",
                                PersonalId = "SG-C053",
                                Name = "CHRIS TEST MANAGER",
                                Position = "Manager I",
                                PersonalEmail = "approver.two@company.example"
                            }
                        }
                    },
                    CancellationStatusList = new List<AttendanceApprovalStatusModel>()
                });
            }
            // The non-demo path passes attendanceId straight to the client.
            return await attendanceClient.GetTimeSheetDetails(attendanceId);
        }

        /// <summary>
        /// In demo mode null is passed to BaseResponse.Empty, so no overtime details are built or
        /// fetched.
        /// </summary>
        public async Task<BaseResponse<AttendanceOvertimeModel>> GetOvertimeDetails(string attendanceId)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<AttendanceOvertimeModel>.Empty(null);
            }
            return await attendanceClient.GetOvertimeDetails(attendanceId);
        }

        /// <summary>
        /// Five sample projects whose codes run from 10 to 14, stored as strings; the real path
        /// returns the client's list.
        /// </summary>
        public async Task<BaseResponse<List<TimeSheetProjectTypeModel>>> GetProjectList()
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<List<TimeSheetProjectTypeModel>>.Empty(new List<TimeSheetProjectTypeModel>
                {
                    new TimeSheetProjectTypeModel{ Code="10", Name="Proj. Vincent" },
                    new TimeSheetProjectTypeModel{ Code="11", Name="Proj. Gunnar" },
                    new TimeSheetProjectTypeModel{ Code="12", Name="Proj. Quinn" },
                    new TimeSheetProjectTypeModel{ Code="13", Name="Proj. Cody" },
                    new TimeSheetProjectTypeModel{ Code="14", Name="Proj. Emilio" },
                });
            }
            return await attendanceClient.GetProjectList();
        }

        /// <summary>
        /// Sends the clocking request to the client. In demo mode nothing is sent, and null is
        /// wrapped in place of a transaction.
        /// </summary>
        public async Task<BaseResponse<EmployeeClockingTransactionModel>> PostAttendance(ClockInRequestDto requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<EmployeeClockingTransactionModel>.Empty(null);
            }
            return await attendanceClient.PostAttendance(requestDto);
        }

        /// <summary>
        /// In demo mode nothing is sent, and null is wrapped in place of a result.
        /// </summary>
        public async Task<BaseResponse<AttendanceModel>> ApplyChangeShift(ShiftRequestDto requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<AttendanceModel>.Empty(null);
            }
            // The reply's Data is changed in place before it is returned: ApplicationDate takes
            // the value of ShiftDate, and AttendanceName is set to a fixed label. Both assignments
            // need response.Data to be non-null.
            var response = await attendanceClient.ApplyChangeShift(requestDto);
            response.Data.ApplicationDate = response.Data.ShiftDate;
            response.Data.AttendanceName = "Change Shift Request";
            return response;
        }

        public async Task<BaseResponse<AttendanceModel>> ApplyOvertime(OvertimeListRequestDto requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<AttendanceModel>.Empty(null);
            }
            // Only AttendanceName is overwritten here; ApplicationDate keeps whatever value the
            // client set.
            var response = await attendanceClient.ApplyOvertime(requestDto);
            response.Data.AttendanceName = "Overtime Request";
            return response;
        }

        /// <summary>
        /// Passes the combined request to the client without changing any field of the reply; demo
        /// mode sends nothing and wraps null.
        /// </summary>
        public async Task<BaseResponse<OTChangeShiftApiModel>> ApplyOTChangeShift(OTChangeShiftRequestDto requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<OTChangeShiftApiModel>.Empty(null);
            }
            return await attendanceClient.ApplyOTChangeShift(requestDto);
        }

        /// <summary>
        /// The demo result has a name, a 12.5-hour duration and status P, but no id, dates or
        /// items.
        /// </summary>
        public async Task<BaseResponse<AttendanceModel>> ApplyTimesheet(TimesheeteRequestDto requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<AttendanceModel>.Empty(new AttendanceModel
                {
                    AttendanceName = "Project Time Sheet",
                    Duration = TimeSpan.FromHours(12.5),
                    Status = "P"
                });
            }
            // The real path labels its result "Time Sheet", while the demo sample uses "Project
            // Time Sheet", so the displayed name differs between the two modes.
            var response = await attendanceClient.ApplyTimesheet(requestDto);
            response.Data.AttendanceName = "Time Sheet";
            return response;
        }

        /// <summary>
        /// Forwards the cancel request to the client; in demo mode nothing is cancelled and null is
        /// wrapped.
        /// </summary>
        public async Task<BaseResponse<AttendanceShiftModel>> CancelShiftRequest(string attendanceId)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<AttendanceShiftModel>.Empty(null);
            }
            return await attendanceClient.CancelShiftRequest(attendanceId);
        }

        /// <summary>
        /// Demo mode returns the sample timesheet from GetTimeSheetDetails with these differences:
        /// the type is AttendanceTimeSheetModel, the Id is 2822, the status is C, and the items sit
        /// under TimeSheetList instead of Items.
        /// </summary>
        public async Task<BaseResponse<AttendanceTimeSheetModel>> CancelProjectTimesheetRequest(string attendanceId)
        {
            if (Constants.DEMO_GRADE)
            {
                AttendanceTimeSheetModel attendanceTimeSheetModel = new AttendanceTimeSheetModel
                {
                    Id = "2822",
                    EmployeeId = "SG-I017",
                    EmployeeName = "ALEX DEMO EMPLOYEE",
                    Position = "Executive I",
                    AttendanceName = "Project Time Sheet",
                    Duration = TimeSpan.FromHours(12.5),
                    Status = "C",
                    CreateDate = DateTime.Now,
                    CreatedBy = 3,
                    IsPendingCancellation = false,
                    TimeSheetList = new List<TimesheetItemModel>
                    {
                        new TimesheetItemModel
                        {
                            // Unlike GetTimeSheetDetails, each time here calls DateTime.Now
                            // separately, so the base instant can differ by a few ticks between
                            // fields. The offsets are the same: 5 h to 2 h, 6 h to 3 h 30 min, and
                            // 3 h to 1 h 40 min back.
                            GuId=Guid.NewGuid().ToString(),
                            FromDateTime=DateTime.Now.AddHours(-5),
                            ToDateTime = DateTime.Now.AddHours(-2),
                            ProjectId=11,
                            ProjectName="ZtZOG-RepQN"
                        },
                        new TimesheetItemModel
                        {
                            GuId=Guid.NewGuid().ToString(),
                            FromDateTime=DateTime.Now.AddHours(-6),
                            ToDateTime = DateTime.Now.AddHours(-3).AddMinutes(-30),
                            ProjectId=12,
                            ProjectName="HtJW-KtRFOZ"
                        },
                        new TimesheetItemModel
                        {
                            GuId=Guid.NewGuid().ToString(),
                            FromDateTime = DateTime.Now.AddHours(-3),
                            ToDateTime = DateTime.Now.AddHours(-1).AddMinutes(-40),
                            ProjectId=13,
                            ProjectName="VwAbjqa-kGS"
                        }
                    },
                    ApprovalStatusList = new List<AttendanceApprovalStatusModel>
                    {
                        new AttendanceApprovalStatusModel
                        {
                            // The approval entries are identical to those in GetTimeSheetDetails,
                            // DocId included.
                            Id = "15361",
                            AppId = 9784,
                            DocId = 2824,
                            Module = "ProjectTimeSheetApplication",
                            ApproverId = 1034,
                            OwnerId = 3,
                            CurrStep = 1,
                            Status = "P",
                            CreatedDate = DateTime.Now,
                            Sent = false,
                            EmployeeDetails = new Models.Common.EmployeeDetailsModel
                            {
                                Code = "SG-A041",
                                PersonalId = "SG-A041",
                                Name = "BRIAN SAMPLE APPROVER",
                                Position = "Assistant Manager",
                                PersonalEmail = "approver.one@company.example"
                            }
                        },
                        new AttendanceApprovalStatusModel
                        {
                            Id = "15360",
                            AppId = 9784,
                            DocId = 2824,
                            Module = "ProjectTimeSheetApplication",
                            ApproverId = 2,
                            OwnerId = 3,
                            CurrStep = 2,
                            Status = "H",
                            CreatedDate = DateTime.Now,
                            Sent = false,
                            EmployeeDetails = new Models.Common.EmployeeDetailsModel
                            {
                                Code = "SG-C053",
                                PersonalId = "SG-C053",
                                Name = "CHRIS TEST MANAGER",
                                Position = "Manager I",
                                PersonalEmail = "approver.two@company.example"
                            }
                        }
                    },
                    CancellationStatusList = new List<AttendanceApprovalStatusModel>()
                };
                return BaseResponse<AttendanceTimeSheetModel>.Empty(attendanceTimeSheetModel);
            }
            // The non-demo path forwards attendanceId to the client's timesheet cancel call.
            return await attendanceClient.CancelProjectTimesheetRequest(attendanceId);
        }

        /// <summary>
        /// Sends the edited body for applicationId to the client; in demo mode nothing changes and
        /// null is wrapped.
        /// </summary>
        public async Task<BaseResponse<AttendanceShiftModel>> EditShiftRequest(string applicationId, ShiftRequestDto requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<AttendanceShiftModel>.Empty(null);
            }
            return await attendanceClient.EditShiftRequest(applicationId, requestDto);
        }

        /// <summary>
        /// Forwards the overtime cancel request; in demo mode null is wrapped and nothing is sent.
        /// </summary>
        public async Task<BaseResponse<AttendanceOvertimeModel>> CancelOvertimeRequest(string attendanceId)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<AttendanceOvertimeModel>.Empty(null);
            }
            return await attendanceClient.CancelOvertimeRequest(attendanceId);
        }

        /// <summary>
        /// Sends the edited overtime body for applicationId to the client; in demo mode null is
        /// wrapped.
        /// </summary>
        public async Task<BaseResponse<AttendanceOvertimeModel>> EditOvertimeRequest(string applicationId, OvertimeListRequestDto requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<AttendanceOvertimeModel>.Empty(null);
            }
            return await attendanceClient.EditOvertimeRequest(applicationId, requestDto);
        }

        /// <summary>
        /// The demo sample for an edited timesheet has status X, a fixed 12.5-hour duration, and
        /// three items with project ids but no project names.
        /// </summary>
        public async Task<BaseResponse<ProjectTimeSheetModel>> EditTimesheetRequest(string applicationId, TimesheeteRequestDto requestDto)
        {
            if (Constants.DEMO_GRADE)
            {
                // Captured once so all three items share the same base time, with the same offsets
                // as in GetTimeSheetDetails.
                DateTime currentDate = DateTime.Now;
                return BaseResponse<ProjectTimeSheetModel>.Empty(new ProjectTimeSheetModel
                {
                    AttendanceName = "Project Time Sheet",
                    Duration = TimeSpan.FromHours(12.5),
                    Status = "X",
                    Items = new List<TimesheetItemModel>
                    {
                        new TimesheetItemModel
                        {
                            GuId=Guid.NewGuid().ToString(),
                            FromDateTime=currentDate.AddHours(-5),
                            ToDateTime = currentDate.AddHours(-2),
                            ProjectId=11
                        },
                        new TimesheetItemModel
                        {
                            GuId=Guid.NewGuid().ToString(),
                            FromDateTime=currentDate.AddHours(-6),
                            ToDateTime = currentDate.AddHours(-3).AddMinutes(-30),
                            ProjectId=12
                        },
                        new TimesheetItemModel
                        {
                            GuId=Guid.NewGuid().ToString(),
                            FromDateTime = currentDate.AddHours(-3),
                            ToDateTime = currentDate.AddHours(-1).AddMinutes(-40),
                            ProjectId=13
                        }
                    }
                });
            }
            // The real path passes applicationId and the body through unchanged.
            return await attendanceClient.EditTimesheetRequest(applicationId, requestDto);
        }

        /// <summary>
        /// Each DeleteDraft method forwards its id to its own client delete call. In demo mode it
        /// returns at once and deletes nothing.
        /// </summary>
        public async Task<BaseResponse<string>> DeleteDraftOvertime(string overtimeModelId)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<string>.Empty("");
            }
            return await attendanceClient.DeleteOvertimeApplication(overtimeModelId);
        }

        /// <summary>
        /// Forwards changeShiftModelId to the client's change-shift delete call.
        /// </summary>
        public async Task<BaseResponse<string>> DeleteDraftChangeShift(string changeShiftModelId)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<string>.Empty("");
            }
            return await attendanceClient.DeleteChangeShiftApplication(changeShiftModelId);
        }

        /// <summary>
        /// Forwards timeSheetModelId to the client's project timesheet delete call.
        /// </summary>
        public async Task<BaseResponse<string>> DeleteDraftProjectTimeSheet(string timeSheetModelId)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<string>.Empty("");
            }
            return await attendanceClient.DeleteProjectTimeSheetApplication(timeSheetModelId);
        }

        /// <summary>
        /// Forwards shiftModelId to the client's OT change-shift draft delete call.
        /// </summary>
        public async Task<BaseResponse<string>> DeleteDraftOTChangeShift(string shiftModelId)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<string>.Empty("");
            }
            return await attendanceClient.DeleteDraftOTChangeShiftApplication(shiftModelId);
        }

        /// <summary>
        /// Demo mode passes a new default AttendanceModel to Empty without calling the client, so
        /// remarks are used only on the real path.
        /// </summary>
        public async Task<BaseResponse<AttendanceModel>> ApproveApplication(string applicationId, string remarks)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<AttendanceModel>.Empty(new AttendanceModel());
            }
            return await attendanceClient.ApproveApplication(applicationId, remarks);
        }

        /// <summary>
        /// Mirrors ApproveApplication but sends applicationId and remarks to the client's reject
        /// call instead.
        /// </summary>
        public async Task<BaseResponse<AttendanceModel>> RejectApplication(string applicationId, string remarks)
        {
            if (Constants.DEMO_GRADE)
            {
                return BaseResponse<AttendanceModel>.Empty(new AttendanceModel());
            }
            return await attendanceClient.RejectApplication(applicationId, remarks);
        }
    }
}
