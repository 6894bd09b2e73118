// Stand-in for the DaltaLio company backend: the one generic store for documents (leave, claims,
// attendance requests, sales documents, business partners...): create as draft or pending, list,
// read, edit, submit, cancel, delete, and the approval flow with its history.
using System.Text.Json.Nodes;

namespace DaltaLio.Server
{
    // How one kind of document is kept: its table, approval module, status field (holding the StatusEnum
    // codes X/P/A/D/C/H), the date lists filter on, the property approval rows carry it under, notification
    // types, number prefix, and the hooks that normalise and decorate it.
    public sealed class Kind
    {
        public string Name { get; init; }
        public string Module { get; init; }
        public string Status { get; init; } = "Status";
        public string Date { get; init; } = "ApplicationDate";
        public string Details { get; init; }
        public string Label { get; init; }
        public int Notice { get; init; }
        public int ApprovalNotice { get; init; }
        public string Prefix { get; init; }
        public string[] NumberFields { get; init; } = { "DocumentNo", "ReferenceNo" };
        public bool Shared { get; init; }
        public Action<Call, JsonObject, Kind> Prepare { get; init; }
        public Action<Call, JsonObject, Kind> Decorate { get; init; }
    }

    public static class Docs
    {
        public const string Draft = "X", Pending = "P", Approved = "A", Rejected = "D", Cancelled = "C", OnHold = "H";

        public static readonly Dictionary<string, Kind> Kinds = new Kind[]
        {
            new() { Name = "leave", Module = "EmployeeLeaveApplication", Status = "ApprovalStatus", Details = "LeaveDetails", Label = "Leave application", Notice = 1, ApprovalNotice = 5, Prepare = RoutesHr.PrepareLeave, Decorate = RoutesHr.DecorateLeave },
            new() { Name = "lieu", Module = "EmployeeLeaveInLieuApplication", Status = "ApprovalStatus", Details = "LeaveDetails", Label = "Leave-in-lieu application", Notice = 13, ApprovalNotice = 14, Prepare = RoutesHr.PrepareLieu, Decorate = RoutesHr.DecorateLeave },
            new() { Name = "claim", Module = "EmployeeClaimApplication", Status = "ApprovalStatus", Details = "ClaimDetails", Label = "Claim", Notice = 2, ApprovalNotice = 6, Prepare = RoutesHr.PrepareClaim, Decorate = RoutesHr.DecorateClaim },
            new() { Name = "changeshift", Module = "ChangeShiftApplication", Details = "AttendanceDetails", Label = "Change shift request", Notice = 4, ApprovalNotice = 8, Prepare = RoutesHr.PrepareShift, Decorate = RoutesHr.DecorateAttendance },
            new() { Name = "overtime", Module = "OvertimeApplication", Details = "AttendanceDetails", Label = "Overtime request", Notice = 3, ApprovalNotice = 7, Prepare = RoutesHr.PrepareOvertime, Decorate = RoutesHr.DecorateAttendance },
            new() { Name = "timesheet", Module = "ProjectTimesheetApplication", Details = "AttendanceDetails", Label = "Project timesheet", Notice = 15, ApprovalNotice = 16, Prepare = RoutesHr.PrepareTimesheet, Decorate = RoutesHr.DecorateAttendance },
            new() { Name = "bp", Module = "BusinessPartner", Date = "CreatedAt", Details = "BusinessPartnerDetails", Label = "Business partner", Notice = 21, ApprovalNotice = 22, Shared = true, NumberFields = Array.Empty<string>(), Prepare = RoutesSales.PrepareBp, Decorate = RoutesSales.DecorateBp },
            new() { Name = "quotation", Module = "Quotation", Date = "DocDate", Details = "quotationDetails", Label = "Quotation", Notice = 23, ApprovalNotice = 24, Prefix = "QUO", Prepare = RoutesSales.PrepareSales, Decorate = RoutesSales.DecorateSales },
            new() { Name = "salesorder", Module = "SalesOrder", Date = "DocDate", Details = "SalesOrderDetails", Label = "Sales order", Notice = 19, ApprovalNotice = 17, Prefix = "SO", Prepare = RoutesSales.PrepareSales, Decorate = RoutesSales.DecorateSales },
            new() { Name = "delivery", Module = "DeliveryOrder", Date = "DocDate", Details = "deliveryOrderDetails", Label = "Delivery order", Notice = 27, ApprovalNotice = 28, Prefix = "DO", Prepare = RoutesSales.PrepareSales, Decorate = RoutesSales.DecorateSales },
            new() { Name = "invoice", Module = "SalesInvoice", Date = "DocDate", Details = "invoiceDetails", Label = "Sales invoice", Notice = 25, ApprovalNotice = 26, Prefix = "SI", Prepare = RoutesSales.PrepareSales, Decorate = RoutesSales.DecorateSales },
            new() { Name = "proforma", Module = "ProformaInvoice", Date = "DocDate", Details = "proformaInvoiceDetails", Label = "Proforma invoice", Notice = 31, ApprovalNotice = 32, Prefix = "PI", Prepare = RoutesSales.PrepareSales, Decorate = RoutesSales.DecorateSales },
            new() { Name = "creditnote", Module = "CreditNote", Date = "DocDate", Details = "creditNoteDetails", Label = "Credit note", Notice = 29, ApprovalNotice = 30, Prefix = "CN", Prepare = RoutesSales.PrepareSales, Decorate = RoutesSales.DecorateSales },
            new() { Name = "purchase", Module = "PurchaseRequisition", Date = "DocDate", Details = "purchaseRequisitionDetails", Label = "Purchase requisition", Notice = 20, ApprovalNotice = 18, Prefix = "PR", NumberFields = new[] { "docNum", "referenceNo" }, Prepare = RoutesSales.PreparePurchase, Decorate = RoutesSales.DecoratePurchase },
        }.ToDictionary(k => k.Name);

        // The {segment} of /ess/approval/{segment}/self and the kinds it lists.
        public static readonly Dictionary<string, string[]> ApprovalLists = new(StringComparer.OrdinalIgnoreCase)
        {
            ["leaves"] = new[] { "leave", "lieu" }, ["claims"] = new[] { "claim" },
            ["attendance"] = new[] { "changeshift", "overtime", "timesheet" }, ["projecttimesheets"] = new[] { "timesheet" },
            ["sales"] = new[] { "salesorder" }, ["quotations"] = new[] { "quotation" }, ["deliveries"] = new[] { "delivery" },
            ["invoices"] = new[] { "invoice" }, ["proformainvoices"] = new[] { "proforma" }, ["creditnotes"] = new[] { "creditnote" },
            ["purchases"] = new[] { "purchase" }, ["partners"] = new[] { "bp" }
        };

        // Fields only the server writes; a body's copies (e.g. of a duplicated document) are dropped.
        private static readonly string[] ServerOwned =
        {
            "DocNum", "DocId", "docStatus", "ApprovedDate", "ApprovedBy", "ApprovalRemarks", "IsPushBack", "PushBackDate", "PushBackRemarks",
            "SubmittedDate", "dolist", "ApprovalStatusList", "CancellationStatusList", "IsPendingCancellation"
        };

        public static Kind K(string name) => Kinds[name];

        public static string StatusText(string code) => code switch
        {
            Draft => "Draft", Pending => "Pending", Approved => "Approved", Rejected => "Rejected", Cancelled => "Cancelled",
            OnHold => "Pushed back", _ => ""
        };

        public static int Owner(JsonObject rec) => J.I(rec, "_owner");

        public static IEnumerable<JsonObject> Mine(Call c, Kind k) => c.Store.T(k.Name).Where(r => Owner(r) == c.Uid);

        public static IEnumerable<JsonObject> Rows(Call c, Kind k, JsonObject rec) =>
            c.Store.T("approvals").Where(a => J.Is(a, "Kind", k.Name) && J.S(a, "DocId") == J.S(rec, "Id"));

        public static JsonObject Record(Call c, Kind k, string id)
        {
            var rec = c.Store.Find(k.Name, id);
            if (rec == null || !(Owner(rec) == c.Uid || Rows(c, k, rec).Any(a => J.I(a, "ApproverId") == c.Uid) ||
                (k.Shared && !J.Is(rec, k.Status, Draft))))
            {
                throw new ApiError(404, k.Label + " " + id + " was not found.");
            }
            return rec;
        }

        private static JsonObject Owned(Call c, Kind k)
        {
            var rec = Record(c, k, c.Route("id"));
            Api.Refuse(Owner(rec) != c.Uid, "Only the applicant can change this " + k.Label.ToLowerInvariant() + ".", 403);
            return rec;
        }

        // Adds a document from a request body: a new id, the generated numbers, DRAFT or pending by the
        // body's IsDraft flag.
        public static JsonObject Insert(Call c, Kind k, JsonObject body)
        {
            var rec = (JsonObject)body.DeepClone();
            foreach (var key in rec.Select(p => p.Key).Where(key => key.StartsWith("_")).ToList())
            {
                rec.Remove(key);
            }
            rec["_owner"] = c.Uid;
            var now = DateTime.Now;
            J.Set(rec, ("CreateDate", J.Fmt(now)), ("CreatedAt", J.Fmt(now)), ("UpdatedAt", J.Fmt(now)), ("CreateBy", c.Uid), ("CreatedBy", c.Uid));
            if (J.Dt(rec, "ApplicationDate") == null)
            {
                rec["ApplicationDate"] = J.Fmt(now);
            }
            foreach (var key in ServerOwned.Concat(k.NumberFields))
            {
                rec.Remove(key);
            }
            rec["IsPendingCancellation"] = false;
            c.Store.Add(k.Name, rec);
            if (k.Prefix != null)
            {
                var seq = c.Store.Next(k.Name);
                var number = $"{k.Prefix}-{now:yy}{seq:0000}";
                if (!k.NumberFields.Contains("DocNum", StringComparer.OrdinalIgnoreCase))
                {
                    rec["DocNum"] = seq;
                }
                rec["DocId"] = J.S(rec, "Id");
                foreach (var field in k.NumberFields)
                {
                    if (string.IsNullOrWhiteSpace(J.S(rec, field)))
                    {
                        rec[field] = number;
                    }
                }
            }
            var draft = J.B(body, "IsDraft");
            rec[k.Status] = Draft;
            rec["IsDraft"] = draft;
            try
            {
                k.Prepare?.Invoke(c, rec, k);
                StoreAttachments(c, rec);
                if (!draft)
                {
                    Submit(c, k, rec);
                }
            }
            catch
            {
                c.Store.T(k.Name).Remove(rec);
                throw;
            }
            return rec;
        }

        public static object Create(Call c, Kind k)
        {
            var rec = Insert(c, k, c.BodyObj);
            return new Reply(View(c, k, rec), k.Label + (J.Is(rec, k.Status, Draft) ? " saved as draft." : " submitted."));
        }

        public static object Get(Call c, Kind k) => View(c, k, Record(c, k, c.Route("id")));

        public static object List(Call c, params Kind[] kinds)
        {
            var rows = kinds.SelectMany(k => Api.Filter(c, Mine(c, k), k.Date, k.Status).Select(r => (k, r)))
                .OrderByDescending(x => J.I(x.r, "Id"));
            return Api.Page(c, rows.Select(x => View(c, x.k, x.r)));
        }

        // Saves a draft's changes (PUT {id}, PUT {id}/submit): it stays a draft when the body says IsDraft,
        // otherwise it is submitted.
        public static object Update(Call c, Kind k)
        {
            // Anyone may edit an approved shared record (a business partner), and its owner a rejected one; it then goes
            // through approval again.
            var rec = k.Shared && J.Is(c.Store.Find(k.Name, c.Route("id")), k.Status, Approved) ? Record(c, k, c.Route("id")) : Owned(c, k);
            Api.Refuse(!J.Is(rec, k.Status, Draft) && !(k.Shared && (J.Is(rec, k.Status, Approved) || J.Is(rec, k.Status, Rejected))), "Only a draft " + k.Label.ToLowerInvariant() +
                " can be changed; this one is " + StatusText(J.S(rec, k.Status)).ToLowerInvariant() + ".");
            var body = c.BodyObj;
            var before = rec.DeepClone().AsObject();
            try
            {
                rec[k.Status] = Draft;
                return Change(c, k, rec, body);
            }
            catch
            {
                rec.Clear();
                J.Merge(rec, before);
                foreach (var p in before.Where(p => p.Key.StartsWith("_")))
                {
                    rec[p.Key] = p.Value?.DeepClone();
                }
                throw;
            }
        }

        private static object Change(Call c, Kind k, JsonObject rec, JsonObject body)
        {
            J.Merge(rec, body, ServerOwned.Concat(k.NumberFields).Concat(new[] { "Id", "Status", "ApprovalStatus", "CreateDate", "CreatedAt", "ApplicationDate" }).ToArray());
            rec["UpdatedAt"] = J.Fmt(DateTime.Now);
            var draft = J.B(body, "IsDraft");
            rec["IsDraft"] = draft;
            k.Prepare?.Invoke(c, rec, k);
            StoreAttachments(c, rec);
            if (!draft)
            {
                Submit(c, k, rec);
            }
            return new Reply(View(c, k, rec), k.Label + (draft ? " saved." : " submitted."));
        }

        private static void Submit(Call c, Kind k, JsonObject rec)
        {
            var now = DateTime.Now;
            rec[k.Status] = Pending;
            rec["IsDraft"] = false;
            rec["SubmittedDate"] = J.Fmt(now);
            var approvers = Approvers(c, k, rec);
            if (approvers.Count == 0)
            {
                Finish(c, k, rec, "Apply", true, "Approved automatically: no approver is set.", null);
                return;
            }
            AddRows(c, k, rec, approvers, "Apply");
        }

        // The approvers, in order: the ones a claim names (Approvers: VerifierGroupCode and EmployeeCode),
        // otherwise the applicant's own approver chain from the seed.
        private static List<int> Approvers(Call c, Kind k, JsonObject rec)
        {
            var owner = Owner(rec);
            var named = J.Objs(rec, "Approvers").Select(a => c.Store.UserByCode(J.S(a, "EmployeeCode")))
                .Where(u => u != null).Select(u => J.I(u, "Id")).Where(id => id != owner).Distinct().ToList();
            if (named.Count > 0)
            {
                return named;
            }
            return J.Arr(c.Store.UserById(owner), "Approvers").Select(n => (int)n.GetValue<decimal>()).Where(id => id != owner).ToList();
        }

        private static void AddRows(Call c, Kind k, JsonObject rec, List<int> approvers, string entry)
        {
            var now = DateTime.Now;
            for (var i = 0; i < approvers.Count; i++)
            {
                var row = c.Store.Add("approvals", J.Obj(("Kind", k.Name), ("DocId", J.I(rec, "Id")), ("AppId", J.I(rec, "Id")),
                    ("Module", entry == "Cancel" ? "Cancel" + k.Module : k.Module), ("ApproverId", approvers[i]), ("OwnerId", Owner(rec)),
                    ("CurrStep", i + 1), ("Status", i == 0 ? Pending : ""), ("CreatedDate", now), ("EntryType", entry), ("Sent", true),
                    ("IsVerifier", false)));
                if (i == 0)
                {
                    Tell(c, k, rec, row, approvers[0]);
                }
            }
        }

        private static void Tell(Call c, Kind k, JsonObject rec, JsonObject row, int approver)
        {
            var owner = c.Store.UserById(Owner(rec));
            var what = J.Is(row, "EntryType", "Cancel") ? " cancellation" : "";
            c.Store.Notify(approver, k.ApprovalNotice, k.Label + what + " waiting for your approval",
                J.S(owner, "Name") + " submitted a " + k.Label.ToLowerInvariant() + what + Number(k, rec) + ".", J.S(rec, "Id"), J.S(row, "Id"));
        }

        private static string Number(Kind k, JsonObject rec)
        {
            var number = k.NumberFields.Select(f => J.S(rec, f)).FirstOrDefault(s => !string.IsNullOrEmpty(s));
            return number == null ? "" : " (" + number + ")";
        }

        // Closes an application or a cancellation once its last approver has answered.
        private static void Finish(Call c, Kind k, JsonObject rec, string entry, bool approved, string remarks, JsonObject approver)
        {
            var now = J.Fmt(DateTime.Now);
            string outcome;
            if (entry == "Cancel")
            {
                rec["IsPendingCancellation"] = false;
                if (approved)
                {
                    rec[k.Status] = Cancelled;
                    rec["IsDraft"] = false;
                }
                outcome = approved ? "cancelled" : "kept: its cancellation was rejected";
            }
            else
            {
                rec[k.Status] = approved ? Approved : Rejected;
                J.Set(rec, ("ApprovedDate", now), ("ApprovedBy", J.S(approver, "Name") ?? ""), ("ApprovalRemarks", remarks ?? ""));
                if (approved && k.Prefix != null)
                {
                    rec["docStatus"] = "OPEN";
                }
                outcome = approved ? "approved" : "rejected";
            }
            rec["UpdatedAt"] = now;
            if (approver != null)
            {
                c.Store.Notify(Owner(rec), k.Notice, k.Label + " " + outcome.Split(':')[0],
                    "Your " + k.Label.ToLowerInvariant() + Number(k, rec) + " was " + outcome + " by " + J.S(approver, "Name") + ".", J.S(rec, "Id"));
            }
        }

        // PUT {id}/cancel: a pending one is withdrawn at once; an approved one goes to its approvers as a
        // cancellation (IsPendingCancellation) unless the applicant has none.
        public static object Cancel(Call c, Kind k)
        {
            var rec = Owned(c, k);
            Withdraw(c, k, rec);
            return new Reply(View(c, k, rec), J.B(rec, "IsPendingCancellation") ? "Cancellation sent for approval." : k.Label + " cancelled.");
        }

        private static void Withdraw(Call c, Kind k, JsonObject rec)
        {
            var status = J.S(rec, k.Status);
            if (status == Pending)
            {
                foreach (var row in Rows(c, k, rec).Where(a => J.S(a, "Status") is Pending or ""))
                {
                    row["Status"] = Cancelled;
                    row["UpdatedDate"] = J.Fmt(DateTime.Now);
                }
                rec[k.Status] = Cancelled;
            }
            else if (status == Approved && !J.B(rec, "IsPendingCancellation"))
            {
                var approvers = Approvers(c, k, rec);
                if (approvers.Count == 0)
                {
                    rec[k.Status] = Cancelled;
                }
                else
                {
                    rec["IsPendingCancellation"] = true;
                    AddRows(c, k, rec, approvers, "Cancel");
                }
            }
            else
            {
                throw new ApiError(400, "Only a pending or approved " + k.Label.ToLowerInvariant() + " can be cancelled; this one is " +
                    (J.B(rec, "IsPendingCancellation") ? "already waiting for cancellation" : StatusText(status).ToLowerInvariant()) + ".");
            }
            rec["UpdatedAt"] = J.Fmt(DateTime.Now);
        }

        // DELETE: a draft or a rejected document is removed; a pending or approved one is cancelled instead.
        public static object Delete(Call c, Kind k)
        {
            var rec = Owned(c, k);
            if (J.Is(rec, k.Status, Draft) || J.Is(rec, k.Status, Rejected))
            {
                c.Store.T(k.Name).Remove(rec);
                c.Store.T("approvals").RemoveAll(a => J.Is(a, "Kind", k.Name) && J.S(a, "DocId") == J.S(rec, "Id"));
                return new Reply(J.S(rec, "Id"), k.Label + " deleted.");
            }
            Withdraw(c, k, rec);
            return new Reply(J.S(rec, "Id"), k.Label + " cancelled.");
        }

        // GET /ess/approval/{segment}/self: the caller's approvals of those kinds, pending ones unless
        // status= asks for others, within startDate/endDate and the modules asked for.
        public static object Approvals(Call c, params string[] kinds)
        {
            var statuses = c.QAll("status");
            var modules = c.QAll("modules");
            var start = c.QDate("startDate");
            var end = c.QDate("endDate");
            var rows = c.Store.T("approvals").Where(a => J.I(a, "ApproverId") == c.Uid && kinds.Contains(J.S(a, "Kind")) &&
                    (statuses.Count == 0 ? J.S(a, "Status") == Pending : statuses.Contains(J.S(a, "Status"))) &&
                    (modules.Count == 0 || modules.Contains(J.S(a, "Module"), StringComparer.OrdinalIgnoreCase)) &&
                    (start == null || J.Dt(a, "CreatedDate")?.Date >= start.Value.Date) &&
                    (end == null || J.Dt(a, "CreatedDate")?.Date <= end.Value.Date))
                .OrderByDescending(a => J.I(a, "Id"));
            return Api.Page(c, rows.Select(a => Row(c, a)));
        }

        // PUT /ess/approval/{approvalId}/approve|reject|pushback with body {remarks}.
        public static object Act(Call c, string action)
        {
            var row = c.Store.Need("approvals", c.Route("id"), "Approval");
            var k = K(J.S(row, "Kind"));
            var rec = c.Store.Need(k.Name, J.S(row, "DocId"), k.Label);
            Api.Refuse(J.I(row, "ApproverId") != c.Uid, "This approval belongs to another approver.", 403);
            Api.Refuse(J.S(row, "Status") != Pending, "This " + k.Label.ToLowerInvariant() + " is no longer waiting for your approval.");
            var remarks = c.BodyStr("remarks") ?? "";
            var entry = J.S(row, "EntryType");
            var now = J.Fmt(DateTime.Now);
            var me = c.Store.Employee(c.User);
            row["Remarks"] = remarks;
            row["UpdatedDate"] = now;
            var waiting = Rows(c, k, rec).Where(a => J.S(a, "EntryType") == entry && J.S(a, "Status") == "").OrderBy(a => J.I(a, "CurrStep")).ToList();
            switch (action)
            {
                case "approve":
                    row["Status"] = Approved;
                    if (waiting.Count > 0)
                    {
                        waiting[0]["Status"] = Pending;
                        waiting[0]["CreatedDate"] = now;
                        Tell(c, k, rec, waiting[0], J.I(waiting[0], "ApproverId"));
                    }
                    else
                    {
                        Finish(c, k, rec, entry, true, remarks, me);
                    }
                    return new Reply(Row(c, row), k.Label + (entry == "Cancel" ? " cancellation" : "") + " approved.");
                case "reject":
                    row["Status"] = Rejected;
                    waiting.ForEach(a => a["Status"] = Cancelled);
                    Finish(c, k, rec, entry, false, remarks, me);
                    return new Reply(Row(c, row), k.Label + (entry == "Cancel" ? " cancellation" : "") + " rejected.");
                default:
                    if (entry == "Cancel")
                    {
                        throw new ApiError(400, "A cancellation cannot be pushed back.");
                    }
                    row["Status"] = OnHold;
                    c.Store.T("approvals").RemoveAll(waiting.Contains);
                    rec[k.Status] = Draft;
                    J.Set(rec, ("IsDraft", true), ("IsPushBack", true), ("PushBackDate", now), ("PushBackRemarks", remarks));
                    c.Store.Notify(Owner(rec), k.Notice, k.Label + " pushed back", "Your " + k.Label.ToLowerInvariant() +
                        " was pushed back by " + J.S(me, "Name") + ": " + remarks, J.S(rec, "Id"));
                    return new Reply(Row(c, row), k.Label + " pushed back.");
            }
        }

        // An approval as the approval lists read it (ApprovalStatusModel and the module's subclass): here
        // EmployeeDetails is the applicant, and the document sits under the kind's property.
        public static JsonObject Row(Call c, JsonObject row)
        {
            var k = K(J.S(row, "Kind"));
            var rec = c.Store.Find(k.Name, J.S(row, "DocId"));
            var view = J.Clean(row);
            J.Set(view, ("EmployeeDetails", c.Store.Employee(J.I(row, "OwnerId"))),
                ("ApprovalTitle", k.Label + (J.Is(row, "EntryType", "Cancel") ? " cancellation" : "")), ("ItemDate", J.S(row, "CreatedDate")));
            view["ApprovalApplicationDetails"] = J.Obj(("Id", J.I(row, "Id")), ("DocId", J.I(row, "DocId")),
                ("EmployeeId", J.S(view["EmployeeDetails"], "Code")), ("Module", J.S(row, "Module")),
                ("CreatedDate", J.S(row, "CreatedDate")), ("EntryType", J.S(row, "EntryType")));
            if (rec != null)
            {
                var doc = View(c, k, rec);
                view[k.Details] = doc;
                view["TotalAmount"] = J.At(doc, "TotalAmount")?.DeepClone();
                if (k.Name == "timesheet")
                {
                    view["projectTimesheetDetails"] = doc.DeepClone();
                }
            }
            return view;
        }

        // The document as its details page reads it, with the approval history (EmployeeDetails is the
        // approver there), the applicant's details and the bytes of its attachments.
        public static JsonObject View(Call c, Kind k, JsonObject rec)
        {
            var v = J.Clean(rec);
            var rows = Rows(c, k, rec).OrderBy(a => J.I(a, "Id")).Select(a =>
            {
                var h = J.Clean(a);
                h["EmployeeDetails"] = c.Store.Employee(J.I(a, "ApproverId"));
                h["ItemDate"] = J.S(a, "CreatedDate");
                return h;
            }).ToList();
            v["ApprovalStatusList"] = new JsonArray(rows.Where(h => !J.Is(h, "EntryType", "Cancel")).ToArray<JsonNode>());
            v["CancellationStatusList"] = new JsonArray(rows.Where(h => J.Is(h, "EntryType", "Cancel")).ToArray<JsonNode>());
            var owner = c.Store.UserById(Owner(rec));
            if (owner != null)
            {
                var employee = c.Store.Employee(owner);
                J.Set(v, ("EmployeeName", J.S(owner, "Name")), ("EmployeeId", J.S(owner, "Code")), ("EmployeeCode", J.S(owner, "Code")),
                    ("Position", J.S(owner, "Position")), ("ProfilePhoto", J.At(owner, "ProfilePhoto")?.DeepClone()), ("RequesterDetails", employee));
            }
            v["StatusDescription"] = StatusText(J.S(rec, k.Status));
            foreach (var file in J.Objs(v, "AttachmentList"))
            {
                if (J.I(file, "Id") > 0)
                {
                    file["FileUrl"] = "files/" + J.I(file, "Id") + "?access_token=" + Uri.EscapeDataString(c.Token ?? "");
                    file["Attachment"] = J.S(c.Store.Find("files", J.S(file, "Id")), "_bytes");
                }
            }
            k.Decorate?.Invoke(c, v, k);
            return v;
        }

        // Attachments sent as bytes (AttachmentDto.Attachment) are kept as files; the document keeps their id
        // and name.
        private static void StoreAttachments(Call c, JsonObject rec)
        {
            foreach (var file in J.Objs(rec, "AttachmentList"))
            {
                var bytes = J.S(file, "Attachment");
                if (!string.IsNullOrEmpty(bytes) && J.I(file, "Id") == 0)
                {
                    var saved = c.Store.SaveFile(J.S(file, "FileName") ?? "attachment", bytes, c.Uid);
                    file["Id"] = J.I(saved, "Id");
                }
                file.Remove("Attachment");
            }
        }

        // Badge counts for a module menu (MenuOptionBadgeCountModel): the caller's pending approvals and
        // pending submissions, each with the date its list should start from.
        public static JsonObject Badge(Call c, params string[] kinds)
        {
            var approvals = c.Store.T("approvals").Where(a => J.I(a, "ApproverId") == c.Uid && J.S(a, "Status") == Pending &&
                kinds.Contains(J.S(a, "Kind"))).ToList();
            var submissions = kinds.Select(K).SelectMany(k => Mine(c, k).Where(r => J.Is(r, k.Status, Pending))
                .Select(r => J.Dt(r, "ApplicationDate") ?? DateTime.Today)).ToList();
            var first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            return J.Obj(("ApprovalCount", approvals.Count), ("SubmissionCount", submissions.Count),
                ("ApprovalStartDate", approvals.Select(a => J.Dt(a, "CreatedDate") ?? first).Append(first).Min().Date),
                ("SubmissionStartDate", submissions.Append(first).Min().Date));
        }
    }
}
