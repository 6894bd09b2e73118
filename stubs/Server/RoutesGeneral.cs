// Stand-in for the DaltaLio company backend: sign-in, menus and badges, profile and workforce,
// dashboard, notifications, news, events, media, resources, calendar and feedback routes.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace DaltaLio.Server
{
    public static class RoutesGeneral
    {
        private const string Teams = "/ess/teams";

        private static readonly byte[] PasswordKey = Encoding.UTF8.GetBytes("0123456789abcdef");

        public static void Map(WebApplication app)
        {
            app.Get("/menus/databases", c => Databases(c), open: true);
            app.Get("/auth/login", c => Databases(c), open: true);
            app.Post("/auth/login", Login, open: true);
            app.Post("/auth/forgotpassword", ForgotPassword, open: true);
            app.Put("/auth/changepassword", ChangePassword);
            app.Put("/auth/logout/{id}", c =>
            {
                c.Store.Revoke(c.Token);
                return new Reply("", "Logged out.");
            });

            foreach (var (segment, kinds) in Docs.ApprovalLists)
            {
                app.Get("/ess/approval/" + segment + "/self", c => Docs.Approvals(c, kinds));
            }
            foreach (var action in new[] { "approve", "reject", "pushback" })
            {
                app.Put("/ess/approval/{id}/" + action, c => Docs.Act(c, action));
            }

            app.Get("/menus/modules", c => J.Obj(("Modules", J.Arr(c.User, "Modules"))));
            app.Get("/menus/leaveOptionCount", c => Docs.Badge(c, "leave", "lieu"));
            app.Get("/menus/menus/claimOptionCount", c => Docs.Badge(c, "claim"));
            app.Get("/menus/menus/attendanceOptionCount", c => Docs.Badge(c, "changeshift", "overtime", "timesheet"));
            app.Get("/menus/menus/salesOptionCount/{module}", c => Docs.Badge(c, c.Route("module").ToUpperInvariant() switch
            {
                "SO" => "salesorder", "PR" => "purchase", "DO" => "delivery", "CN" => "creditnote", "SI" => "invoice",
                "PI" => "proforma", "QUO" => "quotation", _ => throw new ApiError(404, "Unknown module " + c.Route("module") + ".")
            }));

            app.Get(Teams, c => Api.Page(c, Api.Filter(c, c.Store.T("users").Select(c.Store.Employee), null, null).OrderBy(e => J.S(e, "Name"))));
            app.Get(Teams + "/employee/{code}", c => Profile(c, c.Store.UserByCode(c.Route("code")) ??
                throw new ApiError(404, "Employee " + c.Route("code") + " was not found.")));
            app.Put(Teams + "/employee", UpdateProfile);
            app.Get(Teams + "/self", c => Profile(c, c.User));
            app.Put(Teams + "/self/photo", c =>
            {
                c.User["ProfilePhoto"] = J.At(c.Body, "profilePhoto")?.DeepClone();
                return new Reply(Profile(c, c.User), "Profile photo updated.");
            });
            app.Get(Teams + "/update/approval", c => J.At(c.User, "_profileUpdate")?.DeepClone() ??
                J.Obj(("approvalStatus", ""), ("updatedDetails", new JsonArray())));
            foreach (var list in new[] { "religion", "gender", "race", "maritalstatus", "nationality", "country", "bloodtype", "disability" })
            {
                app.Get(Teams + "/" + list, c => c.Store.T(list));
            }
            app.Get(Teams + "/dashboard", Dashboard);
            app.Get(Teams + "/dashboard/employee", c => c.Store.Employee(c.User));
            app.Put(Teams + "/fcmtoken", c =>
            {
                c.User["FcmToken"] = c.BodyStr("FCMToken");
                return new Reply("", "Token saved.");
            });

            app.Get("/notifications", c => Api.Page(c, Inbox(c).OrderByDescending(n => J.I(n, "Id")).Select(n => Message(c, n))));
            app.Put("/notifications/{id}/read", c => Mark(c, Inbox(c).Where(n => J.S(n, "Id") == c.Route("id")), "IsRead", true));
            app.Put("/notifications/{id}/archive", c => Mark(c, Inbox(c).Where(n => J.S(n, "Id") == c.Route("id")), "IsArchived", true));
            app.Put("/notifications/readMultiple", c => Mark(c, Picked(c), "IsRead", false));
            app.Put("/notifications/readAll", c => Mark(c, Inbox(c), "IsRead", false));
            app.Put("/notifications/archiveMultiple", c => Mark(c, Picked(c), "IsArchived", false));
            app.Put("/notifications/archiveAll", c => Mark(c, Inbox(c), "IsArchived", false));

            app.Get("/companynews", c => Api.Page(c, Api.Filter(c, c.Store.T("news"), "CreateDate", null)
                .OrderByDescending(n => J.Dt(n, "CreateDate")).Select(n => Readable(c, n))));
            app.Get("/companynews/{id}", c => Readable(c, c.Store.Need("news", c.Route("id"), "News")));
            app.Put("/companynews/{id}/read", c => Read(c, "news", true));
            app.Get("/general/events", c => Api.Page(c, Api.Filter(c, c.Store.T("events"), "StartDate", null)
                .OrderByDescending(n => J.Dt(n, "StartDate")).Select(n => Readable(c, n))));
            app.Get("/general/events/{id}", c => Readable(c, c.Store.Need("events", c.Route("id"), "Event")));
            app.Put("/general/events/{id}/read", c => Read(c, "events", true));
            app.Put("/general/events/{id}/unread", c => Read(c, "events", false));

            app.Get("/general/media/albums", c => Api.Page(c, c.Store.T("albums").OrderByDescending(a => J.Dt(a, "AlbumDate")).Select(a => Album(c, a))));
            app.Get("/general/media/albums/{id}/photos", c => Api.Page(c, c.Store.T("photos")
                .Where(p => J.S(p, "AlbumId") == J.S(c.Store.Need("albums", c.Route("id"), "Album"), "Id")).Select(p => Photo(c, p))));
            app.Get("/general/media/videos", c => Api.Page(c, c.Store.T("videos").OrderByDescending(v => J.Dt(v, "VideoDate")).Select(v => Creator(c, v))));
            app.Get("/general/media/photos/{id}", c =>
            {
                var photo = c.Store.Need("photos", c.Route("id"), "Photo");
                return J.Obj(("fileLink", c.Link("/general/media/photos/" + J.S(photo, "Id") + "/download")), ("title", J.S(photo, "Caption")));
            });
            app.Get("/general/media/photos/{id}/download", c => FileOf(c.Store.Need("photos", c.Route("id"), "Photo")), link: true);

            app.Get("/general/resources/folders", c =>
            {
                var types = c.QAll("resourceTypes");
                return Api.Page(c, c.Store.T("folders").Where(f => types.Count == 0 || types.Contains(J.S(f, "FolderTypeId"))).Select(f => Folder(c, f)));
            });
            app.Get("/general/resources/foldertypes", c => Api.Page(c, c.Store.T("folderTypes")));
            app.Get("/general/resources/folders/{id}/files", c => Api.Page(c, c.Store.T("resourceFiles")
                .Where(f => J.S(f, "FolderId") == J.S(c.Store.Need("folders", c.Route("id"), "Folder"), "Id")).Select(f => ResourceFile(c, f))));
            app.Get("/general/resources/files/{id}", c => ResourceFile(c, c.Store.Need("resourceFiles", c.Route("id"), "File")));
            app.Get("/general/resources/files/{id}/download", c => FileOf(c.Store.Need("resourceFiles", c.Route("id"), "File")), link: true);
            app.Get("/files/{id}", c => FileOf(c.Store.Need("files", c.Route("id"), "File")), link: true);

            app.Get("/ess/calendar/indicators", CalendarIndicators);
            app.Get("/ess/calendar/events", c => Api.Page(c, DayEvents(c, (c.QDate("date") ?? DateTime.Today).Date, c.QAll("dayTypes"))));
            app.Get("/ess/calendar/activity/{id}", c => Activity(c, VisibleActivity(c, c.Route("id"))));
            app.Post("/ess/calendar/activity", CreateActivity);
            app.Post("/feedbacks", SendFeedback);
        }

        // ---- Sign-in ----

        private static List<string> Databases(Call c) =>
            J.Arr(c.Store.Settings, "Databases").Select(d => d.ToString()).ToList();

        private static object Login(Call c)
        {
            var name = c.BodyStr("username");
            var user = c.Store.T("users").FirstOrDefault(u => J.Is(u, "UserName", name) && J.S(u, "Password") == c.BodyStr("password"));
            Api.Refuse(user == null, "Invalid user name or password.");
            var database = c.BodyStr("database");
            Api.Refuse(!J.Arr(user, "Databases").Any(d => string.Equals(d.ToString(), database, StringComparison.OrdinalIgnoreCase)), "You have no access to company database '" + database + "'.");
            user["LastDatabase"] = database;
            var token = c.Store.Issue(J.I(user, "Id"));
            return new Reply(J.Obj(("authToken", token), ("refreshToken", c.Store.Issue(J.I(user, "Id"))),
                ("user", J.Obj(("Id", J.I(user, "Id")), ("employeeDetails", c.Store.Employee(user))))), "Welcome, " + J.S(user, "Name") + ".");
        }

        private static object ForgotPassword(Call c)
        {
            var email = c.BodyStr("email") ?? "";
            var user = c.Store.T("users").FirstOrDefault(u => J.Is(u, "PersonalEmail", email) ||
                J.Is(J.At(J.At(u, "Profile"), "employmentInformation"), "companyEmail", email));
            Api.Refuse(string.IsNullOrWhiteSpace(email) || user == null, "No account uses the email address '" + email + "'.");
            var request = c.Store.Add("passwordResets", J.Obj(("_owner", J.I(user, "Id")), ("email", email), ("status", "SENT"),
                ("createDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture))));
            return new Reply(J.Obj(("id", J.S(request, "Id")), ("email", email), ("status", "SENT"), ("createDate", J.S(request, "createDate"))),
                "A link to reset your password was sent to " + email + ".");
        }

        // Change password sends both passwords AES-encrypted (CBC, PKCS7) with the app's fixed key, the IV in
        // front of the cipher text, base64-encoded (EncryptionHelper).
        public static string Decrypt(string base64)
        {
            try
            {
                var data = Convert.FromBase64String(base64 ?? "");
                using var aes = Aes.Create();
                aes.Key = PasswordKey;
                aes.IV = data.Take(16).ToArray();
                return Encoding.UTF8.GetString(aes.DecryptCbc(data.Skip(16).ToArray(), aes.IV));
            }
            catch (Exception e) when (e is FormatException or CryptographicException or ArgumentException)
            {
                throw new ApiError(400, "The password could not be read.");
            }
        }

        private static object ChangePassword(Call c)
        {
            var old = Decrypt(c.BodyStr("oldPassword"));
            var fresh = Decrypt(c.BodyStr("newPassword"));
            Api.Refuse(old != J.S(c.User, "Password"), "The current password is not correct.");
            Api.Refuse(fresh.Length < 6, "The new password needs at least 6 characters.");
            Api.Refuse(fresh == old, "The new password must differ from the current one.");
            c.User["Password"] = fresh;
            return new Reply("", "Your password was changed.");
        }

        // ---- Profile and dashboard ----

        private static JsonObject Profile(Call c, JsonObject user)
        {
            var profile = (J.At(user, "Profile") as JsonObject)?.DeepClone() as JsonObject ?? new JsonObject(J.Opt);
            var personal = profile["personalInformation"] as JsonObject ?? new JsonObject(J.Opt);
            var employment = profile["employmentInformation"] as JsonObject ?? new JsonObject(J.Opt);
            personal["fullName"] = J.S(user, "Name");
            personal["personalEmail"] ??= J.S(user, "PersonalEmail");
            personal["profilePhoto"] = J.At(user, "ProfilePhoto")?.DeepClone();
            if (J.Dt(personal, "dateOfBirth") is DateTime born)
            {
                var age = DateTime.Today.Year - born.Year;
                personal["age"] = born.Date > DateTime.Today.AddYears(-age) ? age - 1 : age;
            }
            employment["employeeId"] = J.S(user, "Code");
            employment["position"] = J.S(user, "Position");
            if (J.I(user, "Id") != c.Uid)
            {
                employment.Remove("monthlySalary");
            }
            profile["personalInformation"] = personal;
            profile["employmentInformation"] = employment;
            profile["emergencyInformation"] ??= new JsonObject(J.Opt);
            return profile;
        }

        // PUT /ess/teams/employee (ProfileModelDto): each "dto=section.field" it changes is written to the
        // profile and listed for /ess/teams/update/approval.
        private static readonly string[] ProfileFields =
        {
            "familyName=personalInformation.familyName", "dateOfBirth=personalInformation.dateOfBirth", "religion=personalInformation.religion",
            "maritalStatus=personalInformation.maritalStatus", "nationality=personalInformation.nationality", "bloodGroup=personalInformation.bloodGroup",
            "disability=personalInformation.disability", "correspondAddress=personalInformation.correspondenceAddress",
            "permanentAddress=personalInformation.permanentAddress", "personalContact=personalInformation.personalContactNumber",
            "homeContact=personalInformation.homeContactNumber", "facimile=personalInformation.facimile", "personalEmail=personalInformation.personalEmail",
            "emergencyContactNo=emergencyInformation.emergencyContactNumber", "emergencyContact=emergencyInformation.emergencyContactPerson",
            "relationship=emergencyInformation.relationship"
        };

        // The picked lookups arrive as codes and are kept as their names, as the profile shows them.
        private static readonly Dictionary<string, string> ProfileLookups = new()
        {
            ["religion"] = "religion", ["maritalStatus"] = "maritalstatus", ["nationality"] = "nationality", ["bloodGroup"] = "bloodtype", ["disability"] = "disability"
        };

        private static object UpdateProfile(Call c)
        {
            var profile = J.At(c.User, "Profile") as JsonObject ?? throw new ApiError(404, "No profile is set up for you.");
            var changes = new JsonArray();
            foreach (var map in ProfileFields)
            {
                var (dto, path) = (map.Split('=')[0], map.Split('=')[1].Split('.'));
                var part = profile[path[0]] as JsonObject ?? (JsonObject)(profile[path[0]] = new JsonObject(J.Opt));
                var value = c.BodyStr(dto);
                if (ProfileLookups.TryGetValue(dto, out var table))
                {
                    value = J.S(c.Store.T(table).FirstOrDefault(l => J.Is(l, "code", value)), "name") ?? value;
                }
                var date = J.ParseDate(value);
                var same = dto == "dateOfBirth" ? date?.Date == J.Dt(part, path[1])?.Date : (value ?? "") == (J.S(part, path[1]) ?? "");
                if (value != null && !same)
                {
                    part[path[1]] = value;
                    var label = System.Text.RegularExpressions.Regex.Replace(path[1], "([A-Z])", " $1");
                    changes.Add(J.Obj(("key", char.ToUpper(label[0]) + label.Substring(1).ToLowerInvariant()),
                        ("value", dto == "dateOfBirth" ? date?.ToString("d MMM yyyy", CultureInfo.InvariantCulture) : value)));
                }
            }
            if (changes.Count > 0)
            {
                c.User["PersonalEmail"] = J.S(profile["personalInformation"], "personalEmail") ?? J.S(c.User, "PersonalEmail");
                c.User["_profileUpdate"] = J.Obj(("approvalStatus", Docs.Approved), ("updatedDetails", changes), ("updateDate", DateTime.Now));
            }
            return new Reply(c.Body?.DeepClone(), changes.Count > 0 ? "Your profile was updated." : "Nothing was changed.");
        }

        private static object Dashboard(Call c)
        {
            int Pending(string kind) => Docs.Mine(c, Docs.K(kind)).Count(r => J.Is(r, Docs.K(kind).Status, Docs.Pending));
            decimal Balance(string code) => J.D(RoutesHr.Summary(c, c.User, c.Store.T("leaveTypes").FirstOrDefault(t => J.Is(t, "Code", code))
                ?? J.Obj(("Code", code))), "Balance");
            var unreadEvents = c.Store.T("events").Count(e => !ReadBy(c, e));
            return J.Obj(("RemainingAnnualLeave", (int)Balance("AL")), ("RemainingSickLeave", (int)Balance("SL")),
                ("ClaimRequestCount", Pending("claim")), ("LeaveRequestCount", Pending("leave") + Pending("lieu")),
                ("OvertimeRequestCount", Pending("overtime")), ("ChangeShiftRequestcount", Pending("changeshift")),
                ("CompanyNewsUnreadCount", c.Store.T("news").Count(n => !ReadBy(c, n))),
                ("MessagesUnreadCount", Inbox(c).Count(n => !J.B(n, "IsRead"))), ("EventsUnreadCount", unreadEvents),
                ("EventReadInformation", unreadEvents), ("ApprovalCount", c.Store.T("approvals").Count(a => J.I(a, "ApproverId") == c.Uid && J.S(a, "Status") == Docs.Pending)));
        }

        // ---- Notifications, news and events ----

        private static IEnumerable<JsonObject> Inbox(Call c) =>
            c.Store.T("notifications").Where(n => J.I(n, "_to") == c.Uid && !J.B(n, "IsArchived"));

        private static JsonObject Message(Call c, JsonObject n)
        {
            var v = J.Clean(n);
            J.Set(v, ("IsRead", J.B(n, "IsRead")), ("IsArchived", J.B(n, "IsArchived")), ("EmployeeId", J.S(c.User, "Code")));
            return v;
        }

        private static IEnumerable<JsonObject> Picked(Call c)
        {
            var ids = J.Arr(c.Body, "ids").Select(i => i?.ToString()).ToHashSet();
            return Inbox(c).Where(n => ids.Contains(J.S(n, "Id")));
        }

        private static object Mark(Call c, IEnumerable<JsonObject> items, string flag, bool single)
        {
            var list = items.ToList();
            if (single && list.Count == 0)
            {
                throw new ApiError(404, "Message " + c.Route("id") + " was not found.");
            }
            list.ForEach(n => n[flag] = true);
            var what = flag == "IsRead" ? "marked as read" : "deleted";
            return single ? new Reply(Message(c, list[0]), "Message " + what + ".") : new Reply(list.Count.ToString(), list.Count + " message(s) " + what + ".");
        }

        private static bool ReadBy(Call c, JsonObject item) => J.Arr(item, "_readBy").Any(u => u.ToString() == c.Uid.ToString());

        private static JsonObject Readable(Call c, JsonObject item)
        {
            var v = Creator(c, item);
            v["IsRead"] = ReadBy(c, item);
            if (J.S(item, "_attachment") is string text)
            {
                v["Attachment"] = J.Node(Pdf(J.S(item, "Title") ?? J.S(item, "Subject"), text.Split('\n')));
            }
            return v;
        }

        private static object Read(Call c, string table, bool read)
        {
            var item = c.Store.Need(table, c.Route("id"), table == "news" ? "News" : "Event");
            var readers = J.Arr(item, "_readBy").Select(u => u.ToString()).Where(u => u != c.Uid.ToString()).ToList();
            if (read)
            {
                readers.Add(c.Uid.ToString());
            }
            item["_readBy"] = J.Node(readers);
            return Readable(c, item);
        }

        private static JsonObject Creator(Call c, JsonObject item)
        {
            var v = J.Clean(item);
            if (J.I(item, "CreateBy") > 0)
            {
                v["CreatorDetails"] = c.Store.Employee(J.I(item, "CreateBy"));
            }
            return v;
        }

        // ---- Media and resources ----

        private static JsonObject Album(Call c, JsonObject album)
        {
            var v = Creator(c, album);
            var photos = c.Store.T("photos").Where(p => J.S(p, "AlbumId") == J.S(album, "Id")).ToList();
            v["ItemCount"] = photos.Count;
            v["CoverImage"] = photos.Count == 0 ? null : c.Link("/general/media/photos/" + J.S(photos[0], "Id") + "/download");
            return v;
        }

        private static JsonObject Photo(Call c, JsonObject photo)
        {
            var v = Creator(c, photo);
            var link = c.Link("/general/media/photos/" + J.S(photo, "Id") + "/download");
            J.Set(v, ("FileLink", link), ("DownloadLink", link), ("CoverImage", link), ("FileSize", Kilobytes(photo)));
            return v;
        }

        private static JsonObject Folder(Call c, JsonObject folder)
        {
            var v = Creator(c, folder);
            var files = c.Store.T("resourceFiles").Where(f => J.S(f, "FolderId") == J.S(folder, "Id")).ToList();
            J.Set(v, ("itemCount", files.Count.ToString(CultureInfo.InvariantCulture)),
                ("ResourceTypeName", J.S(c.Store.Find("folderTypes", J.S(folder, "FolderTypeId")), "Name")),
                ("UpdateDate", files.Select(f => J.Dt(f, "UpdateDate") ?? J.Dt(f, "CreateDate")).Append(J.Dt(folder, "UpdateDate")).Max()), ("IsFile", false));
            return v;
        }

        private static JsonObject ResourceFile(Call c, JsonObject file)
        {
            var v = Creator(c, file);
            v["DownloadLink"] = c.Link("/general/resources/files/" + J.S(file, "Id") + "/download");
            v["FilePath"] = v["DownloadLink"]?.DeepClone();
            v["AttachmentFilename"] ??= J.S(file, "FileName");
            v["FileSize"] = Kilobytes(file);
            v["UpdateDate"] ??= v["CreateDate"]?.DeepClone();
            return v;
        }

        // A file's bytes: Base64 when the seed or an upload gives them, otherwise a PDF of its Content text,
        // or a one-pixel PNG for an image without bytes.
        private static byte[] FileBytes(JsonObject file)
        {
            var base64 = J.S(file, "_bytes") ?? J.S(file, "Base64");
            if (!string.IsNullOrEmpty(base64))
            {
                return Convert.FromBase64String(base64);
            }
            var name = J.S(file, "FileName") ?? "";
            if (name.EndsWith(".png") || name.EndsWith(".jpg") || J.Is(file, "FileType", "image"))
            {
                return Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");
            }
            return Pdf(name, (J.S(file, "Content") ?? "").Split('\n'));
        }

        // File sizes are given in kilobytes (the app's FileSizeConverter counts from KB).
        private static string Kilobytes(JsonObject file) => (FileBytes(file).Length / 1024.0).ToString("0.##", CultureInfo.InvariantCulture);

        private static FileReply FileOf(JsonObject file)
        {
            var name = (J.S(file, "FileName") ?? "").ToLowerInvariant();
            var type = name.EndsWith(".pdf") ? "application/pdf" : name.EndsWith(".png") ? "image/png" :
                name.EndsWith(".jpg") || name.EndsWith(".jpeg") ? "image/jpeg" : "application/octet-stream";
            return new FileReply(FileBytes(file), type);
        }

        public static byte[] Pdf(string title, IEnumerable<string> lines)
        {
            static string Esc(string s) => (s ?? "").Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var text = new StringBuilder("BT /F1 14 Tf 50 790 Td (" + Esc(title) + ") Tj /F1 10 Tf 14 TL 0 -10 Td");
            foreach (var line in lines)
            {
                text.Append(" T* (" + Esc(line) + ") Tj");
            }
            text.Append(" ET");
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Courier >>",
                "<< /Length " + Encoding.ASCII.GetByteCount(text.ToString()) + " >>\nstream\n" + text + "\nendstream"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(Encoding.ASCII.GetByteCount(pdf.ToString()));
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = Encoding.ASCII.GetByteCount(pdf.ToString());
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            offsets.ForEach(o => pdf.Append($"{o:0000000000} 00000 n \n"));
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        // ---- Calendar and feedback ----

        private static readonly Dictionary<string, int> ResourceTypes = new(StringComparer.OrdinalIgnoreCase)
        {
            ["Leave"] = 1, ["Shift"] = 2, ["Activity"] = 3, ["Holiday"] = 4, ["Birthday"] = 5
        };

        private static JsonObject Event(string type, string id, string subject, string remarks, DateTime from, DateTime to, DateTime day, JsonObject employee)
        {
            return J.Obj(("DayType", type), ("ResourceType", ResourceTypes[type]), ("DayTypeEnum", ResourceTypes[type]), ("ResourceId", id),
                ("Subject", subject), ("DayTitle", subject), ("Remarks", remarks), ("DayDescription", remarks), ("ActivityType", type),
                ("FromDate", from), ("ToDate", to), ("ApplicationDate", day), ("EmployeeDetails", employee));
        }

        private static bool Covers(JsonObject r, string fromField, string toField, DateTime day) =>
            J.Dt(r, fromField)?.Date <= day && (J.Dt(r, toField) ?? J.Dt(r, fromField))?.Date >= day;

        private static List<JsonObject> DayEvents(Call c, DateTime day, List<string> types)
        {
            bool Wants(string type) => types.Count == 0 || types.Contains(type, StringComparer.OrdinalIgnoreCase);
            bool Live(JsonObject r, string status) => J.Is(r, status, Docs.Pending) || J.Is(r, status, Docs.Approved);
            var me = c.Store.Employee(c.User);
            var events = new List<JsonObject>();
            if (Wants("Holiday"))
            {
                events.AddRange(c.Store.T("holidays").Where(h => J.Dt(h, "Date")?.Date == day)
                    .Select(h => Event("Holiday", J.S(h, "Id"), J.S(h, "Name"), J.S(h, "Description"), day, day, day, null)));
            }
            if (Wants("Leave"))
            {
                events.AddRange(Docs.Mine(c, Docs.K("leave")).Where(r => Live(r, "ApprovalStatus") && Covers(r, "LeaveStartDate", "LeaveEndDate", day))
                    .Select(r => Event("Leave", J.S(r, "Id"), J.S(r, "LeaveName"), J.S(r, "Reason"), J.Dt(r, "LeaveStartDate").Value,
                        (J.Dt(r, "LeaveEndDate") ?? J.Dt(r, "LeaveStartDate")).Value, day, me)));
            }
            if (Wants("Shift"))
            {
                events.AddRange(Docs.Mine(c, Docs.K("changeshift")).Where(r => Live(r, "Status") && J.Dt(r, "ShiftDate")?.Date == day)
                    .Select(r => Event("Shift", J.S(r, "Id"), J.S(r, "ShiftDescription"), J.S(r, "Reason"), J.Dt(r, "StartWorkTime") ?? day,
                        J.Dt(r, "EndWorkTime") ?? day, day, me)));
            }
            if (Wants("Activity"))
            {
                events.AddRange(c.Store.T("activities").Where(a => Sees(c, a) && (!J.B(a, "IsDraft") || Docs.Owner(a) == c.Uid) &&
                        Covers(a, "StartDate", "EndDate", day))
                    .Select(a => Event("Activity", J.S(a, "Id"), J.S(a, "Subject"), J.S(a, "Remarks"), J.Dt(a, "StartDate").Value,
                        J.Dt(a, "EndDate") ?? J.Dt(a, "StartDate").Value, day, c.Store.Employee(Docs.Owner(a)))));
            }
            events.AddRange(c.Store.T("users").Where(u => J.Dt(J.At(J.At(u, "Profile"), "personalInformation"), "dateOfBirth") is DateTime b &&
                    b.Month == day.Month && b.Day == day.Day)
                .Select(u => Event("Birthday", J.S(u, "Code"), J.S(u, "Name") + "'s birthday", "Wish " + J.S(u, "Name") + " a happy birthday!",
                    day, day, day, c.Store.Employee(u))));
            return events;
        }

        private static object CalendarIndicators(Call c)
        {
            var date = c.QDate("date") ?? DateTime.Today;
            var first = new DateTime(date.Year, date.Month, 1);
            var types = c.QAll("dayTypes");
            return Enumerable.Range(0, DateTime.DaysInMonth(date.Year, date.Month)).Select(i => first.AddDays(i))
                .Where(d => DayEvents(c, d, types).Count > 0).ToList();
        }

        private static bool Sees(Call c, JsonObject activity) =>
            Docs.Owner(activity) == c.Uid || J.Arr(activity, "_attendees").Any(code => code.ToString() == J.S(c.User, "Code"));

        private static JsonObject VisibleActivity(Call c, string id)
        {
            var activity = c.Store.Find("activities", id);
            return activity != null && Sees(c, activity) ? activity : throw new ApiError(404, "Activity " + id + " was not found.");
        }

        private static JsonObject Activity(Call c, JsonObject activity)
        {
            var v = J.Clean(activity);
            var people = J.Arr(activity, "_attendees").Select(code => c.Store.UserByCode(code.ToString())).Where(u => u != null).ToList();
            J.Set(v, ("Attendees", string.Join(", ", people.Select(u => J.S(u, "Name")))),
                ("AttendeesDetails", J.Node(people.Select(u => J.Obj(("EmployeeName", J.S(u, "Name")), ("EmployeeCode", J.S(u, "Code")))))),
                ("EmployeeDetails", c.Store.Employee(Docs.Owner(activity))), ("CreateBy", Docs.Owner(activity)));
            return v;
        }

        private static object CreateActivity(Call c)
        {
            var body = c.BodyObj;
            var start = J.Dt(body, "StartDate");
            var end = J.Dt(body, "EndDate") ?? start;
            if (string.IsNullOrWhiteSpace(J.S(body, "Subject")) || start == null)
            {
                throw new ApiError(400, "Please give the activity a subject and a start.");
            }
            Api.Refuse(end < start, "The activity ends before it starts.");
            var codes = J.Arr(body, "Attendees").Select(a => a?.ToString()).Where(code => c.Store.UserByCode(code) != null).Distinct().ToList();
            var activity = c.Store.Add("activities", J.Obj(("_owner", c.Uid), ("_attendees", codes), ("Subject", J.S(body, "Subject")),
                ("Remarks", J.S(body, "Remarks")), ("StartDate", start.Value), ("EndDate", end.Value), ("RemindBefore", J.D(body, "RemindBefore")),
                ("MeetingLocation", J.S(body, "MeetingLocation")), ("Latitude", J.D(body, "Latitude")), ("Longitude", J.D(body, "Longitude")),
                ("IsDraft", J.B(body, "IsDraft")), ("IsSent", !J.B(body, "IsDraft")), ("CreateDate", DateTime.Now)));
            if (!J.B(body, "IsDraft"))
            {
                foreach (var code in codes.Where(code => code != J.S(c.User, "Code")))
                {
                    c.Store.Notify(J.I(c.Store.UserByCode(code), "Id"), 12, "Invitation: " + J.S(body, "Subject"),
                        J.S(c.User, "Name") + " invited you on " + start.Value.ToString("d MMM yyyy HH:mm", CultureInfo.InvariantCulture) + ".", J.S(activity, "Id"));
                }
            }
            return new Reply(Activity(c, activity), J.B(body, "IsDraft") ? "Activity saved as draft." : "Activity created.");
        }

        private static object SendFeedback(Call c)
        {
            var subject = c.BodyStr("Subject");
            var comment = c.BodyStr("Comment");
            if (string.IsNullOrWhiteSpace(subject) || string.IsNullOrWhiteSpace(comment))
            {
                throw new ApiError(400, "Please fill in the subject and the comment.");
            }
            var feedback = c.Store.Add("feedbacks", J.Obj(("_owner", c.Uid), ("Subject", subject), ("Comment", comment), ("Status", "RECEIVED"),
                ("CreateDate", DateTime.Now.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture))));
            return new Reply(J.Clean(feedback), "Thank you for your feedback.");
        }
    }
}
