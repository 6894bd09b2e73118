// Stand-in for the DaltaLio company backend: HR routes (leave, claims and claim batches, attendance
// with clocking, shift change, overtime and project timesheets, payroll), computed from the store.
using System.Globalization;
using System.Text.Json.Nodes;

namespace DaltaLio.Server
{
    /// <summary>
    /// Maps HTTP routes for leave and leave in lieu, claims and claim batches, attendance
    /// (clocking, shift changes, overtime, project timesheets) and payroll, all answered from
    /// tables in the call's store. Most document routes hand a Kind to Docs for list, create, get,
    /// delete, submit and cancel. Balances, batches, punches and pay are computed on each call.
    /// Leave and claim balances are an entitlement on the user less the approved amounts for the
    /// year. Payout builds one month's pay from the user's earnings, the percentage rates, tax and
    /// approved claims, and the payslip, yearly statutory lists and EA form each reuse it month by
    /// month.
    /// </summary>
    public static class RoutesHr
    {
        private const string L = "/ess/absence/employeeleaveapplications";
        private const string C = "/ess/reimbursement/employeeclaimapplications";
        private const string A = "/ess/attendance";
        private const string LieuType = "LEAVE_IN_LIEU";

        public static void Map(WebApplication app)
        {
            Kind leave = Docs.K("leave"), lieu = Docs.K("lieu"), claim = Docs.K("claim");
            Kind shift = Docs.K("changeshift"), overtime = Docs.K("overtime"), timesheet = Docs.K("timesheet");

            app.Get(L, c => Docs.List(c, leave, lieu));
            app.Post(L, c => Docs.Create(c, leave));
            app.Get(L + "/leave/{id}", c => Docs.Get(c, leave));
            app.Delete(L + "/leave/{id}", c => Docs.Delete(c, leave));
            app.Put(L + "/{id}/submit", c => Docs.Update(c, leave));
            app.Put(L + "/{id}/cancel", c => Docs.Cancel(c, leave));
            app.Post(L + "/inlieu", c => Docs.Create(c, lieu));
            app.Get(L + "/leaveinlieu/{id}", c => Docs.Get(c, lieu));
            app.Delete(L + "/leaveinlieu/{id}", c => Docs.Delete(c, lieu));
            app.Put(L + "/inlieu/{id}/submit", c => Docs.Update(c, lieu));
            app.Put(L + "/inlieu/{id}/cancel", c => Docs.Cancel(c, lieu));
            app.Get(L + "/summary", c => Api.Page(c, LeaveTypes(c).Select(t => Summary(c, c.User, t))));
            app.Get(L + "/leavetypes", c => LeaveTypes(c).Select(t => Summary(c, c.User, t)).ToList());
            app.Get(L + "/leavereasons", c => c.Store.T("leaveReasons").Where(r => string.IsNullOrEmpty(c.Q("leaveTypeCode")) ||
                string.IsNullOrEmpty(J.S(r, "LeaveTypeCode")) || J.Is(r, "LeaveTypeCode", c.Q("leaveTypeCode"))).ToList());
            app.Get(L + "/clinic", c => c.Store.T("clinics"));
            app.Get(L + "/illness", c => c.Store.T("illnesses"));
            app.Get(L + "/relief", c => c.Store.T("users").Where(u => J.I(u, "Id") != c.Uid).Select(c.Store.Employee).ToList());
            app.Get(L + "/inlieubalance", c => J.Obj(("leaveInLieuBalance", LieuBalance(c, c.Uid))));
            app.Get(L + "/dayOffs", c => Days(c).Where(d => d.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday).ToList());
            app.Get(L + "/holidays", c => Days(c).Where(d => Holiday(c, d) != null).ToList());
            app.Get(L + "/duration", c =>
            {
                var type = LeaveType(c, c.Q("leaveTypeCode"));
                var from = c.QDate("startDate") ?? throw new ApiError(400, "startDate is required.");
                return Duration(c, from, c.QDate("endDate") ?? from, string.Equals(c.Q("isHalfDay"), "true", StringComparison.OrdinalIgnoreCase), type);
            });

            app.Get(C, c => Docs.List(c, claim));
            app.Post(C, ApplyClaims);
            app.Get(C + "/{id}", c => Docs.Get(c, claim));
            app.Delete(C + "/{id}", c => Docs.Delete(c, claim));
            app.Put(C + "/{id}/submit", c => Docs.Update(c, claim));
            app.Get(C + "/summary", ClaimSummary);
            app.Get(C + "/clinic", c => c.Store.T("clinics"));
            app.Get(C + "/illness", c => c.Store.T("illnesses"));
            app.Get(C + "/claimtypes/{id}", c => ClaimSummaryType(c, ClaimType(c, c.Route("id")) ??
                throw new ApiError(404, "Claim type " + c.Route("id") + " was not found.")));
            app.Get(C + "/PredefinedBenefitItem", c => Api.Filter(c, c.Store.T("predefinedBenefits"), null, null).ToList());
            app.Get("/Reimbursement/Setup/ClaimReasons", c => Api.Page(c, Api.Filter(c, c.Store.T("claimReasons"), null, null)));
            app.Get("/ess/approval/userDefinedApprovers", c => c.Store.T("approverGroups")
                .Where(g => J.Arr(g, "ClaimTypes").Count == 0 || J.Arr(g, "ClaimTypes").Any(t => t.ToString() == c.Q("moduleType")))
                .Select(g => J.Obj(("Title", J.S(g, "Title")), ("Code", J.S(g, "Code")), ("PickerKey", J.S(g, "Code")),
                    ("ApproverList", J.Arr(g, "Approvers").Select(code => c.Store.UserByCode(code.ToString())).Where(u => u != null)
                        .Select(u => J.Obj(("Code", J.S(u, "Code")), ("Name", J.S(u, "Name"))))))).ToList());
            app.Get(C + "/batch", c => Api.Page(c, Api.Filter(c, c.Store.T("batches").Where(b => Docs.Owner(b) == c.Uid), "ApplicationDate", null)
                .OrderByDescending(b => J.I(b, "Id")).Select(b => Batch(c, b))));
            app.Get(C + "/batch/generatecode", c => $"BC{DateTime.Today:yyMM}-{c.Store.Next("batchcode"):000}");
            app.Get(C + "/batch/{id}", c => Batch(c, OwnBatch(c)));
            app.Post(C + "/batch", c => SaveBatch(c, null));
            app.Put(C + "/batch/{id}", c => SaveBatch(c, OwnBatch(c)));
            app.Delete(C + "/batch/{id}", DeleteBatch);

            app.Post(A, Clock);
            app.Get(A + "/indicators", c => Indicators(c));
            app.Get(A + "/timesheet", c => string.Equals(c.Q("type"), "monthly", StringComparison.OrdinalIgnoreCase) ? Monthly(c) : (object)Punches(c, c.QDate("date") ?? DateTime.Today));
            app.Get(A + "/shifts", c => c.Store.T("shifts"));
            app.Get(A + "/submission", c => Docs.List(c, shift, overtime, timesheet));
            app.Post(A + "/changeshift", c => Docs.Create(c, shift));
            app.Get(A + "/changeshift/{id}", c => Docs.Get(c, shift));
            app.Delete(A + "/changeshift/{id}", c => Docs.Delete(c, shift));
            app.Put(A + "/changeshift/{id}/submit", c => Docs.Update(c, shift));
            app.Put(A + "/changeshift/{id}/cancel", c => Docs.Cancel(c, shift));
            app.Post(A + "/overtime", c => Docs.Create(c, overtime));
            app.Get(A + "/overtime/{id}", c => Docs.Get(c, overtime));
            app.Delete(A + "/overtime/{id}", c => Docs.Delete(c, overtime));
            app.Put(A + "/overtime/{id}/submit", c => Docs.Update(c, overtime));
            app.Put(A + "/overtime/{id}/cancel", c => Docs.Cancel(c, overtime));
            app.Post(A + "/shifts/submit", ApplyOtShift);
            app.Delete(A + "/shifts/submit/{id}", DeleteOtShift);
            app.Get("/Projects/all", c => c.Store.T("projects"));
            app.Get("/Projects/timesheets", c => Docs.List(c, timesheet));
            app.Post("/Projects/timesheets", c => Docs.Create(c, timesheet));
            app.Get("/Projects/timesheets/{id}", c => Docs.Get(c, timesheet));
            app.Delete("/Projects/timesheets/{id}", c => Docs.Delete(c, timesheet));
            app.Post("/Projects/timesheets/{id}/submit", c => Docs.Update(c, timesheet));
            app.Put("/Projects/timesheets/{id}/cancel", c => Docs.Cancel(c, timesheet));

            app.Get("/ess/payroll/payout", c => Payout(c, c.QInt("year"), c.QInt("month")));
            app.Get("/ess/payroll/payslip/download", Payslip);
            app.Get("/ess/payroll/ytd", c => Statutory(c, c.QInt("year", DateTime.Today.Year)));
            app.Get("/ess/payroll/eaform/download", EaForm);
        }

        // ---- Leave ----

        private static IEnumerable<JsonObject> LeaveTypes(Call c) => c.Store.T("leaveTypes");

        private static JsonObject LeaveType(Call c, string code) => c.Store.T("leaveTypes").FirstOrDefault(t => J.Is(t, "Code", code));

        private static JsonObject Holiday(Call c, DateTime d) => c.Store.T("holidays").FirstOrDefault(h => J.Dt(h, "Date")?.Date == d.Date);

        private static IEnumerable<DateTime> Days(Call c)
        {
            var from = (c.QDate("startDate") ?? new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1)).Date;
            var to = (c.QDate("endDate") ?? from.AddMonths(1).AddDays(-1)).Date;
            for (var d = from; d <= to; d = d.AddDays(1))
            {
                yield return d;
            }
        }

        private static decimal Duration(Call c, DateTime from, DateTime to, bool halfDay, JsonObject type)
        {
            Api.Refuse(to.Date < from.Date, "The leave end date is before its start date.");
            decimal days = 0;
            for (var d = from.Date; d <= to.Date; d = d.AddDays(1))
            {
                var weekend = d.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday;
                if ((!weekend || J.B(type, "IncludeWeekend")) && (Holiday(c, d) == null || J.B(type, "IncludeHoliday")))
                {
                    days++;
                }
            }
            return halfDay && days > 0 ? days - 0.5m : days;
        }

        private static decimal LieuDays(string replacementDay)
        {
            if (decimal.TryParse(replacementDay, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) && d > 0)
            {
                return d;
            }
            return replacementDay != null && replacementDay.Contains("half", StringComparison.OrdinalIgnoreCase) ? 0.5m : 1m;
        }

        private static decimal Days(Call c, int uid, string type, string status, int year, JsonObject except = null) =>
            c.Store.T("leave").Where(r => Docs.Owner(r) == uid && r != except && J.Is(r, "LeaveType", type) && J.Is(r, "ApprovalStatus", status) &&
                (J.Dt(r, "LeaveStartDate") ?? DateTime.Today).Year == year).Sum(r => J.D(r, "Duration"));

        private static decimal LieuEarned(Call c, int uid) =>
            c.Store.T("lieu").Where(r => Docs.Owner(r) == uid && J.Is(r, "ApprovalStatus", Docs.Approved)).Sum(r => J.D(r, "Duration"));

        private static decimal LieuBalance(Call c, int uid)
        {
            var type = c.Store.T("leaveTypes").FirstOrDefault(t => J.B(t, "UsesLieu"));
            return LieuEarned(c, uid) - (type == null ? 0 : Days(c, uid, J.S(type, "Code"), Docs.Approved, DateTime.Today.Year));
        }

        // LeaveSummaryTypeModel: the seed entitlement (for the type that UsesLieu, the leave-in-lieu earned),
        // Taken = approved days in the year, Balance = entitlement less taken.
        public static JsonObject Summary(Call c, JsonObject user, JsonObject type, int year = 0)
        {
            year = year == 0 ? DateTime.Today.Year : year;
            var code = J.S(type, "Code");
            var uid = J.I(user, "Id");
            var entitlement = J.B(type, "UsesLieu") ? LieuEarned(c, uid) : J.D(J.At(user, "Leave"), code);
            var taken = Days(c, uid, code, Docs.Approved, year);
            var balance = entitlement - taken;
            var row = J.Clean(type);
            J.Set(row, ("LeaveType", code), ("LeaveName", J.S(type, "Name")), ("Entitlement", entitlement), ("Taken", taken),
                ("Pending", Days(c, uid, code, Docs.Pending, year)), ("Balance", balance),
                ("BalanceProgress", entitlement > 0 ? J.Round(balance / entitlement * 100) : 0));
            return row;
        }

        public static void PrepareLeave(Call c, JsonObject rec, Kind k)
        {
            var type = LeaveType(c, J.S(rec, "LeaveType")) ?? throw new ApiError(400, "Please choose a leave type.");
            rec["LeaveName"] = J.S(type, "Name");
            var from = J.Dt(rec, "LeaveStartDate");
            var to = J.Dt(rec, "LeaveEndDate") ?? from;
            if (from == null)
            {
                if (!J.B(rec, "IsDraft"))
                {
                    throw new ApiError(400, "Please choose the leave dates.");
                }
                return;
            }
            Api.Refuse(J.B(rec, "HalfDay") && !J.B(type, "AllowHalfDay"), J.S(type, "Name") + " cannot be taken as a half day.");
            var duration = Duration(c, from.Value, to.Value, J.B(rec, "HalfDay"), type);
            Api.Refuse(duration <= 0, "The chosen dates have no working day.");
            rec["LeaveEndDate"] = J.Fmt(to.Value);
            rec["Duration"] = duration;
            if (J.B(rec, "IsDraft"))
            {
                return;
            }
            var uid = Docs.Owner(rec);
            var clash = c.Store.T("leave").FirstOrDefault(r => r != rec && Docs.Owner(r) == uid &&
                (J.Is(r, "ApprovalStatus", Docs.Pending) || J.Is(r, "ApprovalStatus", Docs.Approved)) &&
                J.Dt(r, "LeaveStartDate")?.Date <= to.Value.Date && (J.Dt(r, "LeaveEndDate") ?? J.Dt(r, "LeaveStartDate"))?.Date >= from.Value.Date);
            if (clash != null)
            {
                throw new ApiError(400, "You already have leave from " + J.Dt(clash, "LeaveStartDate")?.ToString("d MMM yyyy", CultureInfo.InvariantCulture) + ".");
            }
            var summary = Summary(c, c.Store.UserById(uid), type, from.Value.Year);
            var left = J.D(summary, "Balance") - Days(c, uid, J.S(type, "Code"), Docs.Pending, from.Value.Year, rec);
            Api.Refuse(!J.B(type, "AllowNegative") && duration > left, $"Not enough {J.S(type, "Name")} balance: {left:0.#} day(s) left, {duration:0.#} asked.");
        }

        public static void PrepareLieu(Call c, JsonObject rec, Kind k)
        {
            rec["LeaveType"] = LieuType;
            rec["LeaveName"] = "Leave in Lieu";
            var worked = J.Dt(rec, "WorkingDate");
            Api.Refuse(worked == null && !J.B(rec, "IsDraft"), "Please choose the day you worked.");
            if (worked != null)
            {
                rec["LeaveStartDate"] = J.Fmt(worked.Value.Date);
                rec["LeaveEndDate"] = J.Fmt(worked.Value.Date);
            }
            rec["Duration"] = LieuDays(J.S(rec, "ReplacementDay"));
        }

        public static void DecorateLeave(Call c, JsonObject v, Kind k)
        {
            var user = c.Store.UserByCode(J.S(v, "EmployeeId"));
            if (J.Is(v, "LeaveType", LieuType))
            {
                v["InLieuBalance"] = LieuBalance(c, J.I(user, "Id")).ToString(CultureInfo.InvariantCulture);
                return;
            }
            var type = LeaveType(c, J.S(v, "LeaveType"));
            if (type != null && user != null)
            {
                var summary = Summary(c, user, type, (J.Dt(v, "LeaveStartDate") ?? DateTime.Today).Year);
                J.Set(v, ("Entitlement", J.D(summary, "Entitlement")), ("Balance", J.D(summary, "Balance")),
                    ("BalanceProgress", J.D(summary, "BalanceProgress")));
            }
        }

        // ---- Claims ----

        private static JsonObject ClaimType(Call c, string code) =>
            c.Store.T("claimTypes").FirstOrDefault(t => J.Is(t, "ClaimType", code) || J.Is(t, "Code", code) || J.S(t, "Id") == code);

        // An advance claim asks for its budget amount; a normal one for its receipt amount.
        private static decimal ClaimAmount(JsonObject r) => J.D(r, J.Is(r, "DisburseType", "Advance") ? "BudgetAmount" : "Amount");

        private static decimal Claimed(Call c, int uid, string type) =>
            c.Store.T("claim").Where(r => Docs.Owner(r) == uid && J.Is(r, "ClaimType", type) && J.Is(r, "ApprovalStatus", Docs.Approved) &&
                (J.Dt(r, "ClaimDate") ?? DateTime.Today).Year == DateTime.Today.Year).Sum(ClaimAmount);

        private static JsonObject ClaimSummaryType(Call c, JsonObject type)
        {
            var code = J.S(type, "ClaimType");
            var entitlement = J.D(J.At(c.User, "Claim"), code);
            var taken = Claimed(c, c.Uid, code);
            var row = J.Clean(type);
            J.Set(row, ("Entitlement", entitlement), ("Taken", taken), ("ConsumeAmount", taken), ("Balance", entitlement - taken),
                ("BalanceProgress", entitlement > 0 ? J.Round((entitlement - taken) / entitlement * 100) : 0));
            return row;
        }

        private static object ClaimSummary(Call c) => c.Store.T("claimCategories").Select(cat => J.Obj(("Id", J.I(cat, "Id")),
            ("CategoryName", J.S(cat, "CategoryName")), ("FilterKey", J.S(cat, "Code")), ("FilterTitle", J.S(cat, "CategoryName")),
            ("ClaimTypeList", c.Store.T("claimTypes").Where(t => J.Is(t, "ClaimCategory", J.S(cat, "Code"))).Select(t => ClaimSummaryType(c, t))))).ToList();

        // POST claims: each entry of ClaimDetails becomes its own claim; all or none are kept.
        private static object ApplyClaims(Call c)
        {
            var details = J.Objs(c.Body, "ClaimDetails").ToList();
            if (details.Count == 0)
            {
                throw new ApiError(400, "Please add at least one claim.");
            }
            var kind = Docs.K("claim");
            var saved = new List<JsonObject>();
            try
            {
                foreach (var detail in details)
                {
                    var body = (JsonObject)detail.DeepClone();
                    body["IsDraft"] = J.B(c.Body, "IsDraft") || J.B(detail, "IsDraft");
                    saved.Add(Docs.Insert(c, kind, body));
                }
            }
            catch
            {
                foreach (var rec in saved)
                {
                    c.Store.T("claim").Remove(rec);
                    c.Store.T("approvals").RemoveAll(a => J.Is(a, "Kind", "claim") && J.S(a, "DocId") == J.S(rec, "Id"));
                }
                throw;
            }
            return new Reply(saved.Select(r => Docs.View(c, kind, r)).ToList(), saved.Count + " claim(s) " +
                (J.Is(saved[0], "ApprovalStatus", Docs.Draft) ? "saved as draft." : "submitted."));
        }

        public static void PrepareClaim(Call c, JsonObject rec, Kind k)
        {
            var type = ClaimType(c, J.S(rec, "ClaimType")) ?? throw new ApiError(400, "Please choose a claim type.");
            // The category goes by its name, as the form sends it, and ahead of ClaimName, from which the app builds its title.
            var category = J.S(c.Store.T("claimCategories").FirstOrDefault(x => J.Is(x, "Code", J.S(type, "ClaimCategory"))), "CategoryName");
            rec.Remove("ClaimName");
            J.Set(rec, ("ClaimType", J.S(type, "ClaimType")), ("ClaimCategory", category), ("ClaimCategoryName", category), ("ClaimName", J.S(type, "ClaimName")));
            rec["ReceiptCurrency"] ??= J.S(c.Store.Settings, "Currency");
            if (J.Dt(rec, "ClaimDate") == null)
            {
                rec["ClaimDate"] = J.Fmt(DateTime.Today);
            }
            rec["TempAmount"] = J.D(rec, "Amount");
            var batch = c.Store.Find("batches", J.S(rec, "EmployeeClaimBatchControlId"));
            if (batch != null)
            {
                J.Set(rec, ("BatchCode", J.S(batch, "Code")), ("ClaimBatchCode", J.S(batch, "Code")), ("BatchName", J.S(batch, "Name")));
            }
            var project = c.Store.T("projects").FirstOrDefault(p => J.Is(p, "Code", J.S(rec, "Project")));
            if (project != null)
            {
                rec["ProjectCode"] = J.S(project, "Code");
                rec["ProjectName"] = J.S(project, "Name");
            }
            if (J.B(rec, "IsDraft"))
            {
                return;
            }
            var amount = ClaimAmount(rec);
            if (amount <= 0)
            {
                throw new ApiError(400, "Please enter the claim amount.");
            }
            var entitlement = J.D(J.At(c.Store.UserById(Docs.Owner(rec)), "Claim"), J.S(type, "ClaimType"));
            var left = entitlement - Claimed(c, Docs.Owner(rec), J.S(type, "ClaimType"));
            Api.Refuse(entitlement > 0 && !J.B(type, "AllowNegative") && amount > left, $"The amount exceeds the {J.S(type, "ClaimName")} balance of {left:0.00}.");
        }

        public static void DecorateClaim(Call c, JsonObject v, Kind k)
        {
            v["TempAmount"] = J.D(v, "Amount");
            v["DepartureTimeSpan"] ??= "00:00:00";
        }

        private static JsonObject OwnBatch(Call c)
        {
            var batch = c.Store.Find("batches", c.Route("id"));
            return batch != null && Docs.Owner(batch) == c.Uid ? batch : throw new ApiError(404, "Claim batch " + c.Route("id") + " was not found.");
        }

        private static JsonObject Batch(Call c, JsonObject batch)
        {
            var v = J.Clean(batch);
            var user = c.Store.UserById(Docs.Owner(batch));
            J.Set(v, ("EmployeeId", J.S(user, "Code")), ("EmployeeName", J.S(user, "Name")), ("Position", J.S(user, "Position")));
            var claims = c.Store.T("claim").Where(r => J.S(r, "EmployeeClaimBatchControlId") == J.S(batch, "Id")).ToList();
            v["ClaimList"] = new JsonArray(claims.Select(r => (JsonNode)Docs.View(c, Docs.K("claim"), r)).ToArray());
            v["ClaimedAmount"] = claims.Where(r => !J.Is(r, "ApprovalStatus", Docs.Cancelled) && !J.Is(r, "ApprovalStatus", Docs.Rejected)).Sum(ClaimAmount);
            return v;
        }

        private static object SaveBatch(Call c, JsonObject batch)
        {
            var body = c.BodyObj;
            Api.Refuse(string.IsNullOrWhiteSpace(J.S(body, "Name")) && batch == null, "Please name the batch.");
            if (batch == null)
            {
                batch = c.Store.Add("batches", J.Obj(("_owner", c.Uid), ("ApplicationDate", DateTime.Now)));
            }
            J.Merge(batch, body, "Id", "ApplicationDate", "ClaimList");
            if (string.IsNullOrWhiteSpace(J.S(batch, "Code")))
            {
                batch["Code"] = $"BC{DateTime.Today:yyMM}-{c.Store.Next("batchcode"):000}";
            }
            return new Reply(Batch(c, batch), "Claim batch saved.");
        }

        private static object DeleteBatch(Call c)
        {
            var batch = OwnBatch(c);
            if (c.Store.T("claim").Any(r => J.S(r, "EmployeeClaimBatchControlId") == J.S(batch, "Id") && !J.Is(r, "ApprovalStatus", Docs.Draft)))
            {
                throw new ApiError(400, "This batch has submitted claims and cannot be deleted.");
            }
            c.Store.T("claim").RemoveAll(r => J.S(r, "EmployeeClaimBatchControlId") == J.S(batch, "Id"));
            c.Store.T("batches").Remove(batch);
            return new Reply(J.S(batch, "Id"), "Claim batch deleted.");
        }

        // ---- Attendance ----

        private static JsonObject Shift(Call c, string nameOrId) =>
            c.Store.T("shifts").FirstOrDefault(s => J.Is(s, "ShiftId", nameOrId) || J.Is(s, "shiftName", nameOrId));

        // The day types the app offers (AttendanceShiftDayTypeModel).
        private static readonly Dictionary<string, string> DayTypes = new()
        {
            ["OD"] = "Off Day", ["PH"] = "Public Holiday", ["RD"] = "Rest Day", ["WH"] = "Working Day"
        };

        private static DateTime On(DateTime day, JsonObject shift, string field) => day.Date + (J.Dt(shift, field)?.TimeOfDay ?? TimeSpan.Zero);

        public static void PrepareShift(Call c, JsonObject rec, Kind k)
        {
            rec["AttendanceName"] = "ChangeShiftApplication";
            var day = J.Dt(rec, "ShiftDate");
            var shift = Shift(c, J.S(rec, "ShiftName"));
            Api.Refuse(!J.B(rec, "IsDraft") && (day == null || shift == null), "Please choose the shift and its date.");
            if (shift != null && day != null)
            {
                J.Set(rec, ("ShiftName", J.S(shift, "ShiftId")), ("ShiftDescription", J.S(shift, "shiftName")), ("DayName", DayTypes.GetValueOrDefault(J.S(rec, "Day") ?? "")),
                    ("ShiftSpecification", J.S(shift, "DayType")), ("StartWorkTime", J.Fmt(On(day.Value, shift, "StartWorkTime"))),
                    ("EndWorkTime", J.Fmt(On(day.Value, shift, "EndWorkTime"))), ("LateOutOTTime", J.Fmt(On(day.Value, shift, "OtTime"))),
                    ("ChangeShiftType", "C"));
            }
        }

        public static void PrepareOvertime(Call c, JsonObject rec, Kind k)
        {
            rec["AttendanceName"] = "OvertimeApplication";
            if (J.At(rec, "OvertimeDetails") is JsonArray details)
            {
                rec["OvertimeList"] = details.DeepClone();
                rec.Remove("OvertimeDetails");
            }
            var items = J.Objs(rec, "OvertimeList").ToList();
            if (!J.B(rec, "IsDraft") && (items.Count == 0 || items.Any(i => J.Dt(i, "ShiftDate") == null || Shift(c, J.S(i, "ShiftCode")) == null)))
            {
                throw new ApiError(400, "Please add the overtime days with their shifts.");
            }
            // Each day takes its shift's figures; the shift id is kept as ShiftName, as the app reads it back.
            foreach (var i in items.Where(i => Shift(c, J.S(i, "ShiftCode")) != null && J.Dt(i, "ShiftDate") != null))
            {
                var shift = Shift(c, J.S(i, "ShiftCode"));
                var day = J.Dt(i, "ShiftDate").Value;
                J.Set(i, ("ShiftCode", J.S(shift, "ShiftId")), ("ShiftName", J.S(shift, "ShiftId")), ("ShiftDescription", J.S(shift, "shiftName")),
                    ("Day", J.S(shift, "DayType")), ("ShiftSpecification", J.S(shift, "DayType")), ("RequiredInHour", J.D(shift, "RequiredInHour")),
                    ("EarlyInOTTime", J.Fmt(On(day, shift, "StartWorkTime"))), ("LateOutOTTime", J.Fmt(On(day, shift, "OtTime"))));
            }
            var first = items.Select(i => J.Dt(i, "ShiftDate")).Where(d => d != null).DefaultIfEmpty(null).Min();
            if (first != null)
            {
                rec["ShiftDate"] = J.Fmt(first.Value.Date);
            }
            rec["Duration"] = TimeSpan.FromHours((double)items.Sum(i => J.D(i, "OtHour"))).ToString("c");
        }

        public static void PrepareTimesheet(Call c, JsonObject rec, Kind k)
        {
            rec["AttendanceName"] = "ProjectTimesheetApplication";
            if (J.At(rec, "ProjectItems") is JsonArray items)
            {
                rec["Items"] = items.DeepClone();
                rec.Remove("ProjectItems");
            }
            var lines = J.Objs(rec, "Items").ToList();
            if (!J.B(rec, "IsDraft") && lines.Count == 0)
            {
                throw new ApiError(400, "Please add the projects you worked on.");
            }
            foreach (var line in lines)
            {
                var project = c.Store.T("projects").FirstOrDefault(p => J.S(p, "Id") == J.S(line, "ProjectId"));
                line["ProjectName"] = J.S(project, "Name") ?? J.S(line, "ProjectName");
                var from = J.Dt(line, "FromDateTime");
                var to = J.Dt(line, "ToDateTime");
                Api.Refuse(from != null && to != null && to < from, "A timesheet line ends before it starts.");
                if (J.D(line, "Duration") <= 0 && from != null && to != null)
                {
                    line["Duration"] = Math.Round((to.Value - from.Value).TotalHours, 2);
                }
            }
            var hours = lines.Sum(l => J.D(l, "Duration"));
            rec["TotalDuration"] = hours;
            rec["Duration"] = TimeSpan.FromHours((double)hours).ToString("c");
            var start = lines.Select(l => J.Dt(l, "FromDateTime")).Where(d => d != null).DefaultIfEmpty(J.Dt(rec, "FromDateTime")).Min();
            if (start != null)
            {
                rec["FromDateTime"] ??= J.Fmt(start.Value);
                rec["ShiftDate"] = J.Fmt(start.Value.Date);
            }
            rec["ToDateTime"] ??= J.Fmt(lines.Select(l => J.Dt(l, "ToDateTime")).Where(d => d != null).DefaultIfEmpty(start).Max() ?? DateTime.Now);
        }

        public static void DecorateAttendance(Call c, JsonObject v, Kind k)
        {
            v["ApprovalStatus"] = J.S(v, "Status");
            var day = J.Dt(v, "ShiftDate") ?? J.Dt(v, "ApplicationDate");
            v["DayName"] ??= day?.ToString("dddd", CultureInfo.InvariantCulture);
        }

        // POST /ess/attendance/shifts/submit: each line becomes a change-shift request (when it changes the
        // shift) and an overtime request (when it asks for OT hours).
        private static object ApplyOtShift(Call c)
        {
            var body = c.BodyObj;
            var draft = J.B(body, "IsDraft");
            var rec = c.Store.Add("otshift", J.Obj(("_owner", c.Uid), ("ApplicationDate", DateTime.Now), ("Code", $"OTS-{c.Store.Next("otshift"):0000}"),
                ("FromDate", J.S(body, "FromDate")), ("ToDate", J.S(body, "ToDate")), ("Remarks", J.S(body, "Remarks")), ("IsDraft", draft),
                ("Status", draft ? Docs.Draft : Docs.Pending)));
            var employees = new JsonArray();
            var sheets = (JsonArray)J.Arr(body, "Timesheet").DeepClone();
            foreach (var sheet in sheets.OfType<JsonObject>())
            {
                var user = c.Store.UserByCode(J.S(sheet, "EmployeeId")) ?? c.User;
                var call = new Call { Http = c.Http, Store = c.Store, User = user, Token = c.Token, Body = body };
                sheet["EmployeeId"] = J.S(user, "Code");
                employees.Add(J.S(user, "Code"));
                foreach (var line in J.Objs(sheet, "Timesheet"))
                {
                    if (J.B(line, "HasChangeShiftApplication"))
                    {
                        var doc = Docs.Insert(call, Docs.K("changeshift"), J.Obj(("ShiftDate", J.S(line, "ShiftDate")), ("Day", J.S(line, "DayType")),
                            ("ShiftName", J.S(line, "ShiftCode") ?? J.S(line, "ShiftName")), ("Reason", J.S(line, "Reason")),
                            ("AdditionalComment", J.S(line, "AdditionalComment")), ("IsDraft", draft)));
                        J.Set(line, ("ChangeShiftApplicationId", J.I(doc, "Id")), ("ChangeShiftStatus", J.S(doc, "Status")),
                            ("HasChangeShiftApplication", true));
                    }
                    if (J.D(line, "PreApproveOTHours") > 0)
                    {
                        var doc = Docs.Insert(call, Docs.K("overtime"), J.Obj(("IsDraft", draft), ("OvertimeDetails", new JsonArray(J.Obj(
                            ("ShiftDate", J.S(line, "ShiftDate")), ("ShiftCode", J.S(line, "ShiftCode")), ("ShiftName", J.S(line, "ShiftName")),
                            ("OtHour", J.D(line, "PreApproveOTHours")), ("Reason", J.S(line, "Reason")))))));
                        J.Set(line, ("OvertimeApplicationId", J.I(doc, "Id")), ("OvertimeStatus", J.S(doc, "Status")),
                            ("HasOvertimeApplication", true));
                    }
                }
            }
            rec["Employees"] = employees;
            rec["Timesheet"] = sheets;
            return new Reply(J.Clean(rec), draft ? "Saved as draft." : "Submitted.");
        }

        private static object DeleteOtShift(Call c)
        {
            var rec = c.Store.Find("otshift", c.Route("id"));
            if (rec == null || Docs.Owner(rec) != c.Uid)
            {
                throw new ApiError(404, "Request " + c.Route("id") + " was not found.");
            }
            foreach (var line in J.Objs(rec, "Timesheet").SelectMany(s => J.Objs(s, "Timesheet")))
            {
                c.Store.T("changeshift").RemoveAll(r => J.S(r, "Id") == J.S(line, "ChangeShiftApplicationId") && J.Is(r, "Status", Docs.Draft));
                c.Store.T("overtime").RemoveAll(r => J.S(r, "Id") == J.S(line, "OvertimeApplicationId") && J.Is(r, "Status", Docs.Draft));
            }
            c.Store.T("otshift").Remove(rec);
            return new Reply(J.S(rec, "Id"), "Request deleted.");
        }

        private static List<JsonObject> PunchesOf(Call c, DateTime day) => c.Store.T("punches")
            .Where(p => J.Is(p, "EmployeeId", J.S(c.User, "Code")) && J.Dt(p, "AttendanceDateTime")?.Date == day.Date)
            .OrderBy(p => J.Dt(p, "AttendanceDateTime")).ToList();

        private static List<JsonObject> Punches(Call c, DateTime day) => PunchesOf(c, day).Select(J.Clean).ToList();

        // The clock indicators, each enabled when it may follow today's last punch (its After list).
        private static List<JsonObject> Indicators(Call c)
        {
            var last = J.S(PunchesOf(c, DateTime.Today).LastOrDefault(), "Indicator") ?? "";
            return c.Store.T("indicators").Select(i =>
            {
                var v = J.Clean(i);
                v["IsEnabled"] = J.Arr(i, "After").Any(a => a.ToString() == last);
                v.Remove("After");
                return v;
            }).ToList();
        }

        private static object Clock(Call c)
        {
            var code = c.BodyStr("Indicator");
            var indicator = Indicators(c).FirstOrDefault(i => J.Is(i, "Code", code)) ?? throw new ApiError(400, "Unknown clock indicator: " + code + ".");
            Api.Refuse(!J.B(indicator, "IsEnabled"), J.S(indicator, "Description") + " is not allowed now.");
            var lat = J.D(c.Body, "Latitude");
            var lng = J.D(c.Body, "Longitude");
            var punch = c.Store.Add("punches", J.Obj(("EmployeeId", J.S(c.User, "Code")), ("EmployeeName", J.S(c.User, "Name")),
                ("Company", J.S(c.Store.Settings, "Company")), ("AttendanceDateTime", DateTime.Now), ("Indicator", J.S(indicator, "Code")),
                ("IndicatorName", J.S(indicator, "Description")), ("Latitude", lat), ("Longitude", lng), ("Status", "Valid"),
                ("ClockId", "GPS"), ("ClockName", "Mobile GPS"), ("Address", $"{lat:0.00000}, {lng:0.00000}"),
                ("CreateDate", DateTime.Now), ("CreatedBy", c.Uid)));
            return new Reply(J.Clean(punch), J.S(indicator, "Description") + " recorded at " + DateTime.Now.ToString("HH:mm", CultureInfo.InvariantCulture) + ".");
        }

        // AttendanceSummaryModel per day of the month of ?date, newest first: first clock-in, last clock-out,
        // hours, late and overtime against the user's shift.
        private static List<JsonObject> Monthly(Call c)
        {
            var date = c.QDate("date") ?? DateTime.Today;
            var shift = Shift(c, J.S(c.User, "ShiftId")) ?? c.Store.T("shifts").FirstOrDefault();
            var days = new List<JsonObject>();
            var first = new DateTime(date.Year, date.Month, 1);
            for (var d = first; d < first.AddMonths(1) && d <= DateTime.Today; d = d.AddDays(1))
            {
                var punches = PunchesOf(c, d);
                if (punches.Count == 0 && d.DayOfWeek is DayOfWeek.Saturday or DayOfWeek.Sunday)
                {
                    continue;
                }
                var inAt = punches.Where(p => J.Is(p, "Indicator", "IN")).Select(p => J.Dt(p, "AttendanceDateTime")).FirstOrDefault();
                var outAt = punches.Where(p => J.Is(p, "Indicator", "OUT")).Select(p => J.Dt(p, "AttendanceDateTime")).LastOrDefault();
                var late = inAt != null && shift != null && inAt > On(d, shift, "LateComerTime");
                var ot = outAt != null && shift != null && outAt > On(d, shift, "OtTime");
                var hours = inAt != null && outAt != null ? (decimal)Math.Round((outAt.Value - inAt.Value).TotalHours, 2) : 0;
                var otHours = ot ? (decimal)Math.Round((outAt.Value - On(d, shift, "EndWorkTime")).TotalHours, 2) : 0;
                days.Add(J.Obj(("ShiftDate", d), ("InDateTime", inAt), ("OutDatetime", outAt), ("InHours", hours), ("OtHours", otHours),
                    ("TimesheetDate", d.ToString("dd", CultureInfo.InvariantCulture)), ("TimesheetDay", d.ToString("ddd", CultureInfo.InvariantCulture)),
                    ("IsLate", late), ("IsOvertime", ot), ("TimeIn", inAt?.ToString("HH:mm", CultureInfo.InvariantCulture) ?? "--"),
                    ("TimeInStatus", inAt == null ? (Holiday(c, d) != null ? "Holiday" : "Absent") : late ? "Late" : "On Time"),
                    ("TimeOut", outAt?.ToString("HH:mm", CultureInfo.InvariantCulture) ?? "--"),
                    ("TimeOutStatus", outAt == null ? "--" : ot ? "Overtime" : "On Time"), ("Hours", hours.ToString("0.##", CultureInfo.InvariantCulture))));
            }
            days.Reverse();
            return days;
        }

        // ---- Payroll ----

        private static JsonObject Payout(Call c, int year, int month)
        {
            var pay = J.At(c.User, "Payroll") as JsonObject ?? throw new ApiError(404, "No payroll is set up for you.");
            if (year == 0 || month < 1 || month > 12)
            {
                throw new ApiError(400, "month and year are required.");
            }
            var start = new DateTime(year, month, 1);
            Api.Refuse(start > DateTime.Today || start < JoinMonth(c), "There is no payslip for " + start.ToString("MMMM yyyy", CultureInfo.InvariantCulture) + ".", 404);
            var earnings = J.Objs(pay, "Earnings").Select(e => (Title: J.S(e, "Title"), Amount: J.D(e, "value"))).ToList();
            var gross = earnings.Sum(e => e.Amount);
            var deductions = new List<(string Title, decimal Amount)>();
            var contributions = new List<(string Title, decimal Amount)>();
            foreach (var rate in (J.At(c.User, "Rates") as JsonObject ?? new JsonObject()).ToList())
            {
                deductions.Add((rate.Key, J.Round(gross * J.D(rate.Value, "Employee") / 100)));
                contributions.Add((rate.Key + " (Employer)", J.Round(gross * J.D(rate.Value, "Employer") / 100)));
            }
            deductions.Add(("PCB Tax", J.D(pay, "Tax")));
            var others = c.Store.T("claim").Where(r => Docs.Owner(r) == c.Uid && J.Is(r, "ApprovalStatus", Docs.Approved) &&
                J.Dt(r, "ApprovedDate") is DateTime d && d.Year == year && d.Month == month)
                .Select(r => (Title: "Claim: " + J.S(r, "ClaimName"), Amount: ClaimAmount(r))).ToList();
            JsonArray Lines(IEnumerable<(string Title, decimal Amount)> lines) =>
                new(lines.Select(l => (JsonNode)J.Obj(("Title", l.Title), ("value", l.Amount))).ToArray());
            var net = gross - deductions.Sum(x => x.Amount) + others.Sum(x => x.Amount);
            return J.Obj(("Month", month), ("Year", year), ("EarningsTotal", gross), ("DeductionTotal", deductions.Sum(x => x.Amount)),
                ("ContributionTotal", contributions.Sum(x => x.Amount)), ("OthersTotal", others.Sum(x => x.Amount)), ("NetPay", net),
                ("EarningBreakdown", Lines(earnings)), ("DeductionBreakdown", Lines(deductions)),
                ("ContributionBreakdown", Lines(contributions)), ("OthersBreakdown", Lines(others)));
        }

        private static object Payslip(Call c)
        {
            var p = Payout(c, c.QInt("year"), c.QInt("month"));
            var lines = new List<string> { J.S(c.User, "Name") + " (" + J.S(c.User, "Code") + ")", "" };
            foreach (var section in new[] { "EarningBreakdown", "DeductionBreakdown", "ContributionBreakdown", "OthersBreakdown" })
            {
                lines.AddRange(J.Objs(p, section).Select(l => $"{J.S(l, "Title"),-40}{J.D(l, "value"),12:N2}"));
            }
            lines.Add("");
            lines.Add($"{"Net pay",-40}{J.D(p, "NetPay"),12:N2}");
            var title = "Payslip " + new DateTime(J.I(p, "Year"), J.I(p, "Month"), 1).ToString("MMMM yyyy", CultureInfo.InvariantCulture);
            return new Reply(RoutesGeneral.Pdf(title, lines), title);
        }

        private static DateTime JoinMonth(Call c)
        {
            var joined = J.Dt(J.At(J.At(c.User, "Profile"), "employmentInformation"), "joinDate") ?? DateTime.MinValue;
            return new DateTime(joined.Year, joined.Month, 1);
        }

        private static List<int> PaidMonths(Call c, int year) =>
            Enumerable.Range(1, year < DateTime.Today.Year ? 12 : year == DateTime.Today.Year ? DateTime.Today.Month : 0)
                .Where(m => new DateTime(year, m, 1) >= JoinMonth(c)).ToList();

        private static JsonObject Statutory(Call c, int year)
        {
            var months = PaidMonths(c, year).Select(m => (m, p: Payout(c, year, m))).ToList();
            JsonArray Of(string key, bool tax = false) => new(months.Select(x => (JsonNode)J.Obj(
                ("Month", new DateTime(year, x.m, 1).ToString("MMM", CultureInfo.InvariantCulture)),
                ("EmployeePayment", J.D(J.Objs(x.p, "DeductionBreakdown").FirstOrDefault(l => J.Is(l, "Title", key)), "value")),
                ("EmployerContribution", J.D(J.Objs(x.p, "ContributionBreakdown").FirstOrDefault(l => J.Is(l, "Title", key + " (Employer)")), "value")),
                ("IsNotTax", !tax))).ToArray());
            return J.Obj(("EpfDetailsList", Of("EPF")), ("SocsoDetailsList", Of("SOCSO")), ("EisDetailsList", Of("EIS")), ("TaxDetailsList", Of("PCB Tax", true)));
        }

        private static object EaForm(Call c)
        {
            var year = c.QInt("year", DateTime.Today.Year);
            var months = PaidMonths(c, year).Select(m => Payout(c, year, m)).ToList();
            var lines = new List<string>
            {
                J.S(c.User, "Name") + " (" + J.S(c.User, "Code") + ")", "",
                $"{"Gross remuneration",-40}{months.Sum(p => J.D(p, "EarningsTotal")),12:N2}",
                $"{"Statutory deductions and tax",-40}{months.Sum(p => J.D(p, "DeductionTotal")),12:N2}",
                $"{"Months paid",-40}{months.Count,12}"
            };
            return new Reply(RoutesGeneral.Pdf("EA Form " + year, lines), "EA Form " + year);
        }
    }
}
