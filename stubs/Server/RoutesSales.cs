// Stand-in for the DaltaLio company backend: sales routes (business partners and their lookups,
// items and stock, quotations, sales orders, delivery orders, invoices, proforma invoices, credit
// notes, purchase requisitions, customer aging, KPI), computed from the store.
using System.Globalization;
using System.Text.Json.Nodes;

namespace DaltaLio.Server
{
    public static class RoutesSales
    {
        private const string Bp = "/sales/partners";

        private static readonly (string Path, string Kind)[] SalesDocs =
        {
            ("/quotations", "quotation"), ("/sales", "salesorder"), ("/deliveries", "delivery"),
            ("/invoices", "invoice"), ("/proformainvoices", "proforma"), ("/creditnotes", "creditnote")
        };

        // The item field that carries each kind's own number, and the name its date goes by.
        private static readonly Dictionary<string, (string Number, string Date)> Fields = new()
        {
            ["quotation"] = ("QuoNo", "quotationDate"), ["salesorder"] = ("SONo", "SalesOrderDate"), ["delivery"] = ("DONo", "deliveryOrderDate"),
            ["invoice"] = ("InvNo", "invoiceDate"), ["proforma"] = ("ProInvNo", "proformaInvoiceDate"), ["creditnote"] = ("CNNo", "creditNoteDate")
        };

        public static void Map(WebApplication app)
        {
            var bp = Docs.K("bp");
            app.Get(Bp, c => Partners(c, false));
            app.Get(Bp + "/outstanding", c => Partners(c, true));
            app.Post(Bp, c => Docs.Create(c, bp));
            app.Get(Bp + "/{id}", c => Docs.View(c, bp, Partner(c, c.Route("id"))));
            app.Put(Bp + "/{id}", c => Docs.Update(c, bp));
            app.Delete(Bp + "/{id}", c => Delete(c, bp));
            foreach (var (route, table) in new[] { ("paymentGroup", "paymentTerms"), ("currency", "currencies"), ("priceList", "priceLists"),
                ("ship", "shippingTypes"), ("taxcode", "taxCodes"), ("group", "bpGroups"), ("country", "country"), ("state", "states"), ("salesEmp", "salesEmployees") })
            {
                app.Get(Bp + "/" + route, c => c.Store.T(table));
            }
            foreach (var root in new[] { Bp, "/proformainvoices/partners" })
            {
                app.Get(root + "/{code}/addresses", c => J.Arr(Partner(c, c.Route("code")), "Addresses"));
                app.Get(root + "/{code}/contacts", c => J.Arr(Partner(c, c.Route("code")), "Contacts"));
            }
            app.Get("/proformainvoices/partners/salesEmp", c => c.Store.T("salesEmployees"));
            app.Get("/proformainvoices/partners/taxcode", c => c.Store.T("taxCodes"));
            app.Post(Bp + "/{id}/addresses", c => AddToPartner(c, "Addresses", "AddressList", "Address"));
            app.Post(Bp + "/{id}/contacts", c => AddToPartner(c, "Contacts", "ContactList", "Contact"));

            app.Get(Bp + "/customeraging", c => Api.Page(c, Api.Filter(c, Customers(c), null, null)
                .Select(p => Aging(c, p)).Where(a => J.D(a, "OutstandingAmt") != 0).OrderByDescending(a => J.D(a, "OverDueAmt"))));
            app.Get(Bp + "/customeraging/{bp}", c => Aging(c, Partner(c, c.Route("bp"))));
            app.Get(Bp + "/customeraging/{bp}/details/{month}", AgingDetails);
            app.Get("/kpi/dashboard", Kpi);

            app.Get("/sales/items", c => Api.Page(c, Api.Filter(c, c.Store.T("items"), null, null).Select(i => Item(c, i, null))));
            app.Get("/sales/items/bp/{code}", c =>
            {
                var partner = Partner(c, c.Route("code"));
                return Api.Page(c, Api.Filter(c, c.Store.T("items"), null, null).Select(i => Item(c, i, partner)));
            });
            app.Get("/sales/items/stockalert", c => Api.Page(c, Api.Filter(c, c.Store.T("items"), null, null).Select(i => Stock(c, i))
                .Where(s => J.D(s, "MinLevel") > 0 && J.D(s, "OnHand") - J.D(s, "IsCommited") <= J.D(s, "MinLevel"))));
            app.Get("/sales/items/stockalert/{code}", c => Stock(c, c.Store.T("items").FirstOrDefault(i => J.Is(i, "ItemCode", c.Route("code"))) ??
                throw new ApiError(404, "Item " + c.Route("code") + " was not found.")));

            foreach (var (path, name) in SalesDocs)
            {
                var kind = Docs.K(name);
                app.Get(path, c => string.IsNullOrEmpty(c.Q("bpcode")) ? Docs.List(c, kind) : ForPartner(c, kind));
                app.Get(path + "/monthly", c => Monthly(c, kind));
                app.Post(path, c => Docs.Create(c, kind));
                app.Get(path + "/{id}", c => Docs.Get(c, kind));
                app.Put(path + "/{id}", c => Docs.Update(c, kind));
                app.Delete(path + "/{id}", c => Delete(c, kind));
                app.Post(path + "/{id}", c =>
                {
                    Docs.Record(c, kind, c.Route("id"));
                    return Docs.Create(c, kind);
                });
                app.Put(path + "/{id}/status", c => Docs.Get(c, kind));
            }

            var purchase = Docs.K("purchase");
            app.Post("/purchases", c => Docs.Create(c, purchase));
            app.Get("/purchases/submissions", Purchases);
            app.Get("/purchases/{id}", c => Docs.Get(c, purchase));
            app.Put("/purchases/{id}", c => Docs.Update(c, purchase));
            app.Delete("/purchases/{id}", c => Delete(c, purchase));

        }

        // The sales clients show the data of a delete's answer as its message.
        private static object Delete(Call c, Kind k) => Docs.Delete(c, k) is Reply r ? new Reply(r.Message, r.Message) : null;

        // ---- Business partners ----

        private static JsonObject Partner(Call c, string idOrCode)
        {
            var bp = Docs.K("bp");
            var rec = c.Store.T("bp").FirstOrDefault(p => J.S(p, "Id") == idOrCode || J.Is(p, "CardCode", idOrCode));
            return rec == null ? throw new ApiError(404, "Business partner " + idOrCode + " was not found.") : Docs.Record(c, bp, J.S(rec, "Id"));
        }

        private static IEnumerable<JsonObject> Customers(Call c) =>
            c.Store.T("bp").Where(p => !J.Is(p, "Status", Docs.Draft) || Docs.Owner(p) == c.Uid);

        private static object Partners(Call c, bool outstandingOnly)
        {
            var bp = Docs.K("bp");
            var views = Api.Filter(c, Customers(c), null, "Status").Select(p => Docs.View(c, bp, p))
                .Where(v => !outstandingOnly || J.D(v, "OutstandingAmt") > 0);
            if (string.Equals(c.Q("sortBy"), "OutstandingAmount", StringComparison.OrdinalIgnoreCase))
            {
                views = string.Equals(c.Q("sortOrder"), "desc", StringComparison.OrdinalIgnoreCase)
                    ? views.OrderByDescending(v => J.D(v, "OutstandingAmt")) : views.OrderBy(v => J.D(v, "OutstandingAmt"));
            }
            else
            {
                views = views.OrderBy(v => J.S(v, "CardName"));
            }
            return Api.Page(c, views);
        }

        public static void PrepareBp(Call c, JsonObject rec, Kind k)
        {
            if (string.IsNullOrWhiteSpace(J.S(rec, "CardName")) && !J.B(rec, "IsDraft"))
            {
                throw new ApiError(400, "Please enter the business partner's name.");
            }
            var type = (J.S(rec, "CardType") ?? "C").ToUpperInvariant();
            rec["CardType"] = type;
            if (string.IsNullOrWhiteSpace(J.S(rec, "CardCode")))
            {
                string code;
                do
                {
                    code = type + c.Store.Next("bp-" + type).ToString("0000", CultureInfo.InvariantCulture);
                }
                while (c.Store.T("bp").Any(p => J.Is(p, "CardCode", code)));
                rec["CardCode"] = code;
            }
            foreach (var (from, to) in new[] { ("Email", "e_Mail"), ("PaymentGroup", "pymntGroup"), ("AvailableCreditLimit", "avlCred") })
            {
                if (J.At(rec, from) != null)
                {
                    rec[to] = rec[from].DeepClone();
                }
            }
            rec["Addresses"] ??= new JsonArray();
            rec["Contacts"] ??= new JsonArray();
        }

        public static void DecorateBp(Call c, JsonObject v, Kind k)
        {
            var invoices = Outstanding(c, J.S(v, "CardCode")).ToList();
            J.Set(v, ("OutstandingAmt", invoices.Sum(i => i.Open)), ("overDueAmt", invoices.Where(i => i.Due < DateTime.Today).Sum(i => i.Open)),
                ("Balance", invoices.Sum(i => i.Open)), ("Amount", invoices.Sum(i => i.Open)),
                ("TaxPercent", J.D(c.Store.T("taxCodes").FirstOrDefault(t => J.Is(t, "code", J.S(v, "TaxCode"))), "rate")));
            v["CustomerEmail"] = J.Node(new[] { J.S(v, "e_Mail") }.Where(e => !string.IsNullOrEmpty(e)));
            // A partner given its addresses and contacts after it was created shows its first of each.
            foreach (var (type, key) in new[] { ("ship", "shipping_Add"), ("bill", "billing_Add") })
            {
                var address = J.Objs(v, "Addresses").FirstOrDefault(a => J.Is(a, "AddressType", type));
                if (J.At(v, key) == null && address != null)
                {
                    var state = J.S(c.Store.T("states").FirstOrDefault(s => J.Is(s, "code", J.S(address, "State"))), "name") ?? J.S(address, "State");
                    v[key] = string.Join(", ", new[] { J.S(address, "Street"), (J.S(address, "ZipCode") + " " + J.S(address, "City")).Trim(), state }
                        .Where(part => !string.IsNullOrEmpty(part)));
                }
            }
            var contact = J.Objs(v, "Contacts").FirstOrDefault();
            if (J.At(v, "cntctPrsn") == null && contact != null)
            {
                J.Set(v, ("cntctPrsn", J.S(contact, "Name")), ("Position", J.S(contact, "Positon")), ("cntcteL1", J.S(contact, "telephone")));
            }
        }

        private static object AddToPartner(Call c, string field, string bodyList, string label)
        {
            var partner = Partner(c, c.Route("id"));
            var list = J.At(partner, field) as JsonArray ?? (JsonArray)(partner[field] = new JsonArray());
            var added = J.Objs(c.Body, bodyList).Concat(c.Body as JsonArray is { } a ? a.OfType<JsonObject>() : Enumerable.Empty<JsonObject>()).ToList();
            foreach (var item in added)
            {
                var row = (JsonObject)item.DeepClone();
                row["CardCode"] = J.S(partner, "CardCode");
                if (field == "Addresses")
                {
                    row["address"] ??= J.S(row, "AddressName") ?? "ADDR" + (list.Count + 1);
                    row["Street"] ??= string.Join(" ", new[] { J.S(row, "Street1"), J.S(row, "Street2") }.Where(s => !string.IsNullOrEmpty(s)));
                    row["State"] ??= J.S(row, "state");
                }
                else
                {
                    row["ContactCode"] = list.Count + 1;
                    row["Name"] ??= J.S(row, "ContactName") ?? J.S(row, "name");
                }
                list.Add(row);
            }
            return new Reply(Docs.View(c, Docs.K("bp"), partner), label + (added.Count == 1 ? " added." : "es added."));
        }

        // ---- Items and stock ----

        private static JsonObject Item(Call c, JsonObject item, JsonObject partner)
        {
            var v = J.Clean(item);
            v.Remove("Stock");
            var prices = J.At(item, "Prices");
            var listPrice = J.At(prices, J.S(partner, "PriceName") ?? "");
            v["Price"] = listPrice != null ? J.D(prices, J.S(partner, "PriceName")) : J.D(item, "Price");
            v["UnitPrice"] = J.D(v, "Price");
            J.Set(v, ("Currency", J.S(partner, "Currency") ?? J.S(c.Store.Settings, "Currency")),
                ("TaxRate", J.D(c.Store.T("taxCodes").FirstOrDefault(t => J.Is(t, "code", J.S(item, "TaxCode"))), "rate")), ("Qty", 1));
            return v;
        }

        private static IEnumerable<JsonObject> Lines(Call c, string kind, params string[] statuses) =>
            c.Store.T(kind).Where(r => statuses.Contains(J.S(r, "Status"))).SelectMany(r => J.Objs(r, "DocItems"));

        // StockAlertModel: the seed stock per warehouse less the approved deliveries; committed is what
        // pending or approved sales orders still have to deliver.
        private static JsonObject Stock(Call c, JsonObject item)
        {
            var code = J.S(item, "ItemCode");
            decimal Qty(JsonObject l) => J.D(l, "Qty") != 0 ? J.D(l, "Qty") : J.D(l, "Quantity");
            var delivered = Lines(c, "delivery", Docs.Approved).Where(l => J.Is(l, "ItemCode", code)).Sum(Qty);
            var ordered = Lines(c, "salesorder", Docs.Pending, Docs.Approved).Where(l => J.Is(l, "ItemCode", code)).Sum(Qty);
            var committed = Math.Max(0, ordered - delivered);
            var houses = J.Objs(item, "Stock").Select((s, i) =>
            {
                var inStock = J.D(s, "InStock") - (i == 0 ? delivered : 0);
                var held = J.D(s, "Committed") + (i == 0 ? committed : 0);
                var house = c.Store.T("warehouses").FirstOrDefault(w => J.Is(w, "Code", J.S(s, "WareHouse")));
                return J.Obj(("Id", J.S(s, "WareHouse")), ("WareHouse", J.S(s, "WareHouse")), ("Description", J.S(house, "Name")),
                    ("InStock", inStock), ("commited", held), ("Ordered", J.D(s, "Ordered")), ("Available", inStock - held + J.D(s, "Ordered")));
            }).ToList();
            var lastSale = c.Store.T("invoice").Where(r => J.Is(r, "Status", Docs.Approved) && J.Objs(r, "DocItems").Any(l => J.Is(l, "ItemCode", code)))
                .OrderByDescending(r => J.Dt(r, "DocDate")).FirstOrDefault();
            return J.Obj(("Id", J.S(item, "Id")), ("ItemCode", code), ("ItemName", J.S(item, "ItemName")), ("Uom", J.S(item, "UomValue")),
                ("OnHand", houses.Sum(h => J.D(h, "InStock"))), ("IsCommited", houses.Sum(h => J.D(h, "commited"))), ("MinLevel", J.D(item, "MinLevel")),
                ("Manufacturer", J.S(item, "Manufacturer")), ("LastPurchPrice", J.D(item, "LastPurchPrice")), ("LastPurchCurr", J.S(c.Store.Settings, "Currency")),
                ("LastPurchDate", J.S(item, "LastPurchDate")), ("LastSalesPrice", J.D(J.Objs(lastSale, "DocItems").FirstOrDefault(l => J.Is(l, "ItemCode", code)), "UnitPrice")),
                ("lastSalesCur", J.S(lastSale, "Currency") ?? J.S(c.Store.Settings, "Currency")), ("LastSalesDate", J.S(lastSale, "DocDate")),
                ("WareHouseDetails", houses));
        }

        // ---- Sales documents ----

        public static void PrepareSales(Call c, JsonObject rec, Kind k)
        {
            var draft = J.B(rec, "IsDraft");
            var partner = c.Store.T("bp").FirstOrDefault(p => J.Is(p, "CardCode", J.S(rec, "CardCode")));
            if (partner == null && !draft)
            {
                throw new ApiError(400, "Please choose a customer.");
            }
            if (partner != null)
            {
                J.Set(rec, ("CardName", J.S(partner, "CardName")), ("CustomerCode", J.S(partner, "CardCode")),
                    ("CustomerName", J.S(partner, "CardName")));
                rec["Currency"] ??= J.S(partner, "Currency");
                rec["BpDetails"] = Docs.View(c, Docs.K("bp"), partner);
                var contact = J.Objs(partner, "Contacts").FirstOrDefault(x => J.I(x, "ContactCode") == J.I(rec, "Contact")) ?? J.Objs(partner, "Contacts").FirstOrDefault();
                rec["BpContact"] = J.Obj(("name", J.S(contact, "Name")), ("Positon", J.S(contact, "Position")), ("telephone", J.S(contact, "ContactNumber")));
                J.Set(rec, ("ContactPerson", J.S(contact, "Name") ?? J.S(partner, "cntctPrsn")),
                    ("MobileNum", J.S(contact, "ContactNumber") ?? J.S(partner, "cntcteL1")), ("Telephone1", J.S(partner, "Phone1")),
                    ("Email", J.S(partner, "e_Mail")));
                string AddressOf(string code) => J.Objs(partner, "Addresses").Where(a => J.Is(a, "address", code))
                    .Select(a => string.Join(", ", new[] { J.S(a, "Street"), J.S(a, "ZipCode"), J.S(a, "City"), J.S(a, "State") }.Where(s => !string.IsNullOrEmpty(s)))).FirstOrDefault();
                rec["Address"] = AddressOf(J.S(rec, "ShipToCode")) ?? J.S(partner, "shipping_Add");
                rec["ShipTo"] = J.S(rec, "Address");
                rec["BillTo"] = AddressOf(J.S(rec, "PayToCode")) ?? J.S(partner, "billing_Add");
            }
            rec["Currency"] ??= J.S(c.Store.Settings, "Currency");
            var docDate = J.Dt(rec, "DocDate") ?? DateTime.Today;
            rec["DocDate"] = J.Fmt(docDate);
            rec["DocumentDate"] = J.Fmt(docDate);
            rec[Fields[k.Name].Date] = J.Fmt(docDate);
            rec["SalesOrderDate"] = J.Fmt(docDate);
            if (J.Dt(rec, "PostingDate") == null)
            {
                rec["PostingDate"] = J.Fmt(docDate);
            }
            rec["docDuteDate"] = J.Fmt(J.Dt(rec, "DocDueDate") ?? J.Dt(rec, "docDuteDate") ?? docDate.AddDays(30));
            if (J.Dt(rec, "DelDate") is DateTime delivery)
            {
                rec["DeliveryDate"] = J.Fmt(delivery);
            }
            var owner = c.Store.UserById(Docs.Owner(rec));
            var seller = c.Store.T("salesEmployees").FirstOrDefault(s => J.S(s, "slpCode") == J.S(owner, "SalesPerson"));
            rec["SalesPerson"] = J.S(owner, "SalesPerson");
            rec["SalesEmployee"] = J.S(seller, "slpName");
            Price(c, rec, k, draft);
            if (k.Name == "quotation")
            {
                rec["_version"] = J.I(rec, "_version") + 1;
                rec["Version"] = J.I(rec, "_version");
            }
            if (k.Name == "proforma")
            {
                rec["OpenAmount"] = J.D(rec, "TotalAmount") - J.D(rec, "ReceiveAmount");
            }
        }

        // Checks the lines and fills in what the server keeps of each (row number, item name, unit, tax
        // rate, the document's number); the line and document totals are the app's own and stay as sent,
        // the discount read from UserInputDiscount (IsPercent: a percentage of the subtotal).
        private static void Price(Call c, JsonObject rec, Kind k, bool draft)
        {
            var lines = J.Objs(rec, "DocItems").ToList();
            if (lines.Count == 0 && !draft)
            {
                throw new ApiError(400, "Please add at least one item.");
            }
            for (var i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                var item = c.Store.T("items").FirstOrDefault(x => J.Is(x, "ItemCode", J.S(line, "ItemCode")));
                Api.Refuse(item == null && k.Name != "purchase", "Unknown item " + J.S(line, "ItemCode") + ".");
                var qty = J.D(line, "Qty") != 0 ? J.D(line, "Qty") : J.D(line, "Quantity");
                Api.Refuse(qty <= 0 && !draft, "The quantity of " + (J.S(line, "ItemName") ?? J.S(line, "ItemCode")) + " must be above zero.");
                var price = J.D(line, "UnitPrice") != 0 ? J.D(line, "UnitPrice") : J.D(line, "Price") != 0 ? J.D(line, "Price") : J.D(item, "Price");
                line["RowNumber"] = i + 1;
                line["ItemName"] ??= J.S(item, "ItemName");
                line["UomValue"] ??= J.S(item, "UomValue");
                J.Set(line, ("Qty", qty), ("UnitPrice", price), ("Price", price), ("Currency", J.S(rec, "Currency")));
                line["WarehouseCode"] ??= J.S(J.Objs(item, "Stock").FirstOrDefault(), "WareHouse");
                line["TaxCode"] ??= J.S(item, "TaxCode");
                J.Set(line, ("TaxRate", J.D(c.Store.T("taxCodes").FirstOrDefault(t => J.Is(t, "code", J.S(line, "TaxCode"))), "rate")),
                    ("RowTotal", J.D(line, "ItemTotalPrice")));
                if (Fields.TryGetValue(k.Name, out var f) && string.IsNullOrEmpty(J.S(line, f.Number)))
                {
                    line[f.Number] = J.S(rec, "DocumentNo");
                }
            }
            var subtotal = J.D(rec, "Subtotal");
            var input = J.D(rec, "UserInputDiscount");
            var docDiscount = J.B(rec, "IsPercent") ? J.Round(subtotal * input / 100) : input;
            J.Set(rec, ("DiscountAmount", docDiscount), ("DiscountPercent", subtotal > 0 ? J.Round(docDiscount / subtotal * 100) : 0));
            rec["DocumentTotal"] = J.D(rec, "TotalAmount");
            rec["ItemCount"] = lines.Count;
        }

        public static void DecorateSales(Call c, JsonObject v, Kind k)
        {
            // IsDraft is only the request's wish (save or submit); the status tells a draft.
            v.Remove("IsDraft");
            if (k.Name != "salesorder")
            {
                return;
            }
            var number = J.S(v, "DocumentNo");
            var deliveries = c.Store.T("delivery").Where(d => (J.Is(d, "Status", Docs.Pending) || J.Is(d, "Status", Docs.Approved)) &&
                J.Objs(d, "DocItems").Any(l => J.Is(l, "SONo", number))).ToList();
            v["dolist"] = J.Node(deliveries.Select(d => J.Obj(("DeliveryDate", J.S(d, "DeliveryDate") ?? J.S(d, "DocDate")),
                ("DOId", J.S(d, "Id")), ("DONo", J.S(d, "DocumentNo")))));
            var open = false;
            foreach (var line in J.Objs(v, "DocItems"))
            {
                var done = deliveries.SelectMany(d => J.Objs(d, "DocItems")).Where(l => J.Is(l, "SONo", number) && J.Is(l, "ItemCode", J.S(line, "ItemCode")))
                    .Sum(l => J.D(l, "Qty"));
                line["DeliveryQty"] = done;
                line["OpenQty"] = Math.Max(0, J.D(line, "Qty") - done);
                line["RemainingOpenQuantity"] = J.D(line, "OpenQty");
                open |= J.D(line, "OpenQty") > 0;
            }
            if (J.Is(v, "Status", Docs.Approved))
            {
                v["docStatus"] = open ? "OPEN" : "CLOSED";
            }
        }

        // GET /x?bpcode=: the caller's approved documents of that customer (the proforma invoices an
        // invoice takes its prepayment from).
        private static object ForPartner(Call c, Kind k) =>
            Api.Page(c, Docs.Mine(c, k).Where(r => J.Is(r, "CardCode", c.Q("bpcode")) && J.Is(r, k.Status, Docs.Approved))
                .OrderByDescending(r => J.I(r, "Id")).Select(r => Docs.View(c, k, r)));

        // GET /x/monthly: the caller's documents (after the query's filters) counted per month of their
        // document date, newest month first (SalesOrderMonthModel).
        private static object Monthly(Call c, Kind k)
        {
            var months = Api.Filter(c, Docs.Mine(c, k), k.Date, k.Status)
                .GroupBy(r => (J.Dt(r, k.Date) ?? DateTime.Today) is var d ? new DateTime(d.Year, d.Month, 1) : default)
                .OrderByDescending(g => g.Key)
                .Select(g => J.Obj(("docDate", g.Key.ToString("MMMM yyyy", CultureInfo.InvariantCulture)), ("RecordCount", g.Count()),
                    ("Month", g.Key.Month), ("Year", g.Key.Year)));
            var size = c.QInt("pageSize");
            return size > 0 ? months.Skip((Math.Max(1, c.QInt("pageNumber", 1)) - 1) * size).Take(size).ToList() : months.ToList();
        }

        public static void PreparePurchase(Call c, JsonObject rec, Kind k)
        {
            var docDate = J.Dt(rec, "DocDate") ?? DateTime.Today;
            rec["DocDate"] = J.Fmt(docDate);
            rec["PurchaseDate"] = J.Fmt(docDate);
            rec["docDuteDate"] = J.Fmt(J.Dt(rec, "docDuteDate") ?? docDate.AddDays(14));
            rec["Currency"] ??= J.S(c.Store.Settings, "Currency");
            Price(c, rec, k, J.B(rec, "IsDraft"));
            foreach (var line in J.Objs(rec, "DocItems"))
            {
                line["TotalAmount"] = J.D(line, "Qty") * J.D(line, "UnitPrice");
            }
            rec["TotalAmount"] = J.Objs(rec, "DocItems").Sum(l => J.D(l, "TotalAmount"));
            rec["DocumentTotal"] = J.D(rec, "TotalAmount");
        }

        public static void DecoratePurchase(Call c, JsonObject v, Kind k)
        {
            v["IsOpen"] = J.Is(v, "Status", Docs.Pending) || J.Is(v, "Status", Docs.Draft);
        }

        // GET /purchases/submissions: documentStatus=open keeps drafts and pending ones, closed the rest.
        private static object Purchases(Call c)
        {
            var k = Docs.K("purchase");
            var state = c.Q("documentStatus");
            var mine = Docs.Mine(c, k).Where(r => string.IsNullOrEmpty(state) ||
                (state.Equals("open", StringComparison.OrdinalIgnoreCase) == (J.Is(r, "Status", Docs.Pending) || J.Is(r, "Status", Docs.Draft))));
            return Api.Page(c, Api.Filter(c, mine, k.Date, k.Status).OrderByDescending(r => J.I(r, "Id")).Select(r => Docs.View(c, k, r)));
        }

        // ---- Customer aging and KPI ----

        private static IEnumerable<(JsonObject Invoice, decimal Open, DateTime Date, DateTime Due)> Outstanding(Call c, string cardCode) =>
            c.Store.T("invoice").Where(i => J.Is(i, "Status", Docs.Approved) && J.Is(i, "CardCode", cardCode))
                .Select(i => (i, J.D(i, "TotalAmount") - J.D(i, "PaidAmount"), J.Dt(i, "DocDate") ?? DateTime.Today,
                    J.Dt(i, "docDuteDate") ?? DateTime.Today)).Where(x => x.Item2 > 0);

        private static JsonObject Aging(Call c, JsonObject partner)
        {
            var open = Outstanding(c, J.S(partner, "CardCode")).ToList();
            var months = open.GroupBy(x => new DateTime(x.Date.Year, x.Date.Month, 1)).OrderByDescending(g => g.Key).Select(g => J.Obj(
                ("MonthCode", g.Key.ToString("yyyyMM", CultureInfo.InvariantCulture)), ("Month", g.Key.ToString("MMM yyyy", CultureInfo.InvariantCulture)),
                ("OutstandingAmt", g.Sum(x => x.Open)), ("OverDueAmt", g.Where(x => x.Due < DateTime.Today).Sum(x => x.Open)),
                ("IsOverDue", g.Any(x => x.Due < DateTime.Today))));
            return J.Obj(("Id", J.S(partner, "Id")), ("CardCode", J.S(partner, "CardCode")), ("CardName", J.S(partner, "CardName")),
                ("Currency", J.S(partner, "Currency")), ("Terms", J.S(partner, "pymntGroup")), ("CreditLimit", J.D(partner, "avlCred")),
                ("OutstandingAmt", open.Sum(x => x.Open)), ("AgingAmount", open.Sum(x => x.Open)),
                ("OverDueAmt", open.Where(x => x.Due < DateTime.Today).Sum(x => x.Open)), ("CreateDate", J.S(partner, "CreatedAt")),
                ("MonthlyDetails", months));
        }

        private static object AgingDetails(Call c)
        {
            var partner = Partner(c, c.Route("bp"));
            return Outstanding(c, J.S(partner, "CardCode")).Where(x => x.Date.ToString("yyyyMM", CultureInfo.InvariantCulture) == c.Route("month"))
                .OrderBy(x => x.Date).Select(x => J.Obj(("Id", J.S(x.Invoice, "Id")), ("CardCode", J.S(partner, "CardCode")),
                    ("CardName", J.S(partner, "CardName")), ("Currency", J.S(x.Invoice, "Currency")), ("DocNum", J.I(x.Invoice, "DocNum")),
                    ("DocDate", x.Date), ("CreateDate", J.S(x.Invoice, "CreatedAt")), ("Terms", J.S(partner, "pymntGroup")),
                    ("OutstandingAmt", x.Open), ("OverDueAmt", x.Due < DateTime.Today ? x.Open : 0), ("AgingAmount", J.D(x.Invoice, "TotalAmount")))).ToList();
        }

        private static object Kpi(Call c)
        {
            // The app's "All" entry sends salesPerson=0.
            var person = c.Q("salesPerson") is var p && p != "0" ? p : null;
            var year = c.Store.T("invoice").Where(i => J.Is(i, "Status", Docs.Approved) && (J.Dt(i, "DocDate") ?? DateTime.Today).Year == DateTime.Today.Year &&
                (string.IsNullOrEmpty(person) || J.Is(i, "SalesPerson", person))).ToList();
            var month = year.Where(i => (J.Dt(i, "DocDate") ?? DateTime.Today).Month == DateTime.Today.Month).ToList();
            var sellers = c.Store.T("salesEmployees").Where(s => string.IsNullOrEmpty(person) || J.S(s, "slpCode") == person).ToList();
            var monthTarget = sellers.Sum(s => J.D(s, "MonthlyTarget"));
            JsonObject Sales(List<JsonObject> docs, decimal target) => J.Obj(("totalSalesAmount", docs.Sum(i => J.D(i, "TotalAmount"))),
                ("salesPercentage", target > 0 ? J.Round(docs.Sum(i => J.D(i, "TotalAmount")) / target * 100) : 0));
            var customer = year.GroupBy(i => J.S(i, "CardName")).Select(g => (Name: g.Key, Value: g.Sum(i => J.D(i, "TotalAmount"))))
                .OrderByDescending(x => x.Value).FirstOrDefault();
            var item = year.SelectMany(i => J.Objs(i, "DocItems")).GroupBy(l => J.S(l, "ItemName")).Select(g => (Name: g.Key, Value: g.Sum(l => J.D(l, "RowTotal"))))
                .OrderByDescending(x => x.Value).FirstOrDefault();
            return J.Obj(("id", person ?? "all"), ("MTDSales", Sales(month, monthTarget)), ("YTDSales", Sales(year, monthTarget * 12)),
                ("TopCustomer", J.Obj(("name", customer.Name ?? "--"), ("value", customer.Value))),
                ("TopItems", J.Obj(("name", item.Name ?? "--"), ("value", item.Value))));
        }
    }
}
