// Stand-in for SQL Server, used because no SQL Server runs on these machines.
// The stored procedures that the repositories of 003_SyleFenDataLayer call, each working on
// the in-memory store of the connection's database. Unknown parameters are ignored.
namespace SqlServerStub;

static class Procedures
{
    public static readonly Dictionary<string, Action<Db, P, Ctx>> All = new();

    const string PersonCols = "AccountId:i,Title:s,Credit:d,Code:l,Comment:s,Introducer:s,VisitorId:i,ZoneId:i,WayId:i,Mobile:s,Tel:s,Address:s,LastDate:s,Remain:d,CheckRemain:d,GroupId1:i,GroupId2:i,GroupId3:i,GroupId4:i,SalePriceNoId:i,SecurLevelId:i,BlackList:b,Long:d,Lat:d,RefererId:i,ContactId:i";
    const string ProductFields = "Title:s,Code:s,BarCode:s,Type:i,FstUnit:s,SecUnit:s,ThirdUnit:s,ThirdUnitRate:d,UnitRate:d,SalePrice1:d,SalePrice2:d,SalePrice3:d,SalePrice4:d,SalePrice5:d,VisitorPer:d,Comment:s,DiscontPer:d,UserPrice:d,GroupId1:i,GroupId2:i,GroupId3:i,GroupId4:i,TaxPer:d,DefaultWareHouse:i,OrderPoint:d,SerialNo:b,Weight:d,Term:s,NonOrderPoint:d,Image1:x,Image2:x,Count:i";
    const string IdTitle = "Id:i,Title:s";
    const string Variation = "ProductId:i,Size:i,Color:i,Quantity:d";
    const string Policy = "PolicyId:i,PolicyName:s";
    const string Setting = "Id:i,UserId:i,KeyName:s,Value:s,Title:s";
    const string Report = "Id:i,Key:s,Title:s,Position:s,Url:s,STP:s,STP_Footer:s,Image:x,IsOffline:b";

    static void Add(string name, Action<Db, P, Ctx> a) => All[name.ToLowerInvariant()] = a;

    /// <summary>A procedure that returns every row of a table.</summary>
    static void List(string name, string table, string spec) => Add(name, (db, p, c) => c.Rows(spec, db.T(table)));

    /// <summary>A procedure that stores its parameters as a new row and returns the key in output ID.</summary>
    static void Insert(string name, string table, params string[] cols) => Add(name, (db, p, c) =>
    {
        var row = FromP(p, cols);
        row["UserId"] = p.Int("UserId");
        row["Created"] = DateTime.Now;
        c.Out["ID"] = db.Insert(table, row);
    });

    static Row FromP(P p, string[] cols) { var r = new Row(); foreach (var n in cols) r[n] = p[n]; return r; }
    static Row R(params (string k, object? v)[] kv) => new Row().With(kv);

    static bool Eq(object? a, object? b) =>
        a == null || b == null ? a == null && b == null
        : a is string || b is string ? string.Equals(a.ToString(), b.ToString(), StringComparison.OrdinalIgnoreCase)
        : Convert.ToDecimal(a) == Convert.ToDecimal(b);

    static bool Has(string? s, string? term) => s != null && s.Contains(term!, StringComparison.OrdinalIgnoreCase);

    /// <summary>Rows with Id &gt; min ordered by Id, at most count (count &lt;= 0: all).</summary>
    static IEnumerable<Row> Page(IEnumerable<Row> rows, string idCol, int? min, int? count)
    {
        var q = rows.Where(r => (r.Int(idCol) ?? 0) > (min ?? 0)).OrderBy(r => r.Int(idCol));
        return count > 0 ? q.Take(count.Value) : q;
    }

    /// <summary>Person rows: a level-one account + its person account + contact + contact values.</summary>
    static IEnumerable<Row> Persons(Db db)
    {
        var kinds = db.T("ContactDetails");
        bool IsKind(object? kindId, params string[] names) =>
            kinds.Any(k => Eq(k.Get("Id"), kindId) && names.Any(n => Has(k.Str("Title"), n)));
        foreach (var pa in db.T("PersonAccounts").OrderBy(r => r.Int("AccountId")))
        {
            var acc = db.T("AccountsL1").FirstOrDefault(a => Eq(a.Get("Id"), pa.Get("AccountId")));
            if (acc == null) continue;
            var contact = db.T("Contacts").FirstOrDefault(x => Eq(x.Get("Id"), pa.Get("ContactId")));
            var values = db.T("ContactValues").Where(v => Eq(v.Get("ContactId"), pa.Get("ContactId"))).ToList();
            var referer = db.T("AccountsL1").FirstOrDefault(a => pa.Get("RefererId") != null && Eq(a.Get("Id"), pa.Get("RefererId")));
            var lastInvoice = db.T("Invoices").Where(i => Eq(i.Get("CustomerId"), pa.Get("AccountId"))).LastOrDefault();
            yield return pa.With(
                ("Title", acc.Get("Title")), ("Credit", acc.Get("Credit") ?? 0), ("Remain", acc.Get("Remain") ?? 0),
                ("SecurLevelId", acc.Get("UserSecLevel") ?? 0), ("Introducer", referer?.Get("Title") ?? ""),
                ("Address", contact?.Get("Address")),
                ("Mobile", values.FirstOrDefault(v => IsKind(v.Get("ContactDetailId"), "mobile", "موبایل"))?.Get("Value")),
                ("Tel", values.FirstOrDefault(v => IsKind(v.Get("ContactDetailId"), "tel", "phone", "تلفن"))?.Get("Value")),
                ("LastDate", lastInvoice?.Get("InvoiceDate") ?? pa.Get("LastDate")));
        }
    }

    /// <summary>Stock rows summed per (product, size, colour), optionally for one warehouse.</summary>
    static IEnumerable<Row> Stock(Db db, int? warehouse, Func<int, bool>? product = null) =>
        db.T("Stock")
            .Where(s => (warehouse == null || Eq(s.Get("WareHouseId"), warehouse)) && (product == null || product(s.Int("ProductId") ?? 0)))
            .GroupBy(s => (s.Int("ProductId"), s.Int("Size"), s.Int("Color")))
            .OrderBy(g => g.Key)
            .Select(g => R(("ProductId", g.Key.Item1), ("Size", g.Key.Item2), ("Color", g.Key.Item3),
                ("Quantity", g.Sum(s => s.Dec("Quantity"))), ("Count", (double)g.Sum(s => s.Dec("Quantity")))));

    static Procedures()
    {
        // ---- users
        Add("STP_API_GetUser", (db, p, c) => c.Rows("UserId:i,UserName:s,PassWord:s,SecureLevel:i",
            db.T("Users").Where(u => Eq(u.Get("UserId"), p.Int("UserId")))));
        Add("STP_API_SelectUsers", (db, p, c) => c.Rows("UID:i,UName:s",
            db.T("Users").Select(u => R(("UID", u.Get("UserId")), ("UName", u.Get("UserName"))))));
        Add("STP_API_SelectVisitor", (db, p, c) => c.Rows("Id:i", db.T("Visitors")));
        Action<Db, P, Ctx> userPolicies = (db, p, c) => c.Rows(Policy,
            db.T("UserPolicies").Where(u => Eq(u.Get("UserId"), p.Int("UserId")))
                .Select(u => db.T("Policies").FirstOrDefault(x => Eq(x.Get("PolicyId"), u.Get("PolicyId")))).OfType<Row>());
        Add("STP_API_GetUserPolicy", userPolicies);
        Add("STP_API_UserPolicys", userPolicies);
        List("STP_API_SelectPolicys", "Policies", Policy);

        // ---- accounts
        Add("STP_API_SelectAccountsL0", (db, p, c) => c.Rows("Id:i,Title:s,type:s", db.T("AccountsL0")));
        Add("STP_API_SelectAccountsL1", (db, p, c) => c.Rows("Id:i,Remain:f,Credit:f,AccountTypeId:i,Title:s", db.T("AccountsL1")));
        Add("STP_API_InsertAccountL1", (db, p, c) =>
        {
            var row = FromP(p, new[] { "Title", "Credit", "UserSecLevel", "code0" });
            row["AccountTypeId"] = 1; row["Remain"] = 0m;
            c.Out["ID"] = db.Insert("AccountsL1", row);
        });
        Add("STP_API_InsertPersonAccount", (db, p, c) =>
        {
            var row = FromP(p, new[] { "AccountId", "GroupId1", "GroupId2", "GroupId3", "GroupId4", "Comment", "Code", "ContactId",
                "SalePriceNoId", "VisitorId", "ZoneId", "WayId", "RefererId", "BlackList", "SignatureImage", "PersonImage" });
            var t = db.T("PersonAccounts");
            t.RemoveAll(r => Eq(r.Get("AccountId"), row.Get("AccountId")));
            t.Add(row);
        });

        // ---- persons and contacts
        Add("STP_API_SelectPersons", (db, p, c) =>
        {
            var term = p.Str("Term");
            var rows = Persons(db);
            rows = term != null
                ? rows.Where(r => Has(r.Str("Title"), term) || Has(r.Str("Mobile"), term) || Has(r.Str("Code"), term) || Has(r.Str("Tel"), term))
                : Page(rows, "AccountId", p.Int("MinPersonId"), p.Int("PageCount"));
            c.Rows(PersonCols, rows);
        });
        Add("STP_API_WP_SelectPersons", (db, p, c) => c.Rows(PersonCols, Persons(db)));
        Add("STP_API_GetPerson", (db, p, c) => c.Rows(PersonCols, Persons(db).Where(r => Eq(r.Get("AccountId"), p.Int("PersonId")))));
        Insert("STP_API_InsertContact", "Contacts", "Title", "Address");
        Add("STP_API_InsertContactDetail", (db, p, c) =>
        {
            var row = R(("LocalId", p["LocalId"]), ("ContactId", p["FK_ContactId"]), ("ContactDetailId", p["ContactDetailId"]), ("Value", p["Value"]));
            int id = db.Insert("ContactValues", row);
            c.Out["ID"] = id;
            c.Rows("Id:i", new[] { R(("Id", id)) });
        });
        List("STP_API_SelectContactDetails", "ContactDetails", IdTitle);
        List("STP_API_SelectContacts", "ContactValues", "ContactId:i,ContactDetailId:i,Value:s");
        List("STP_API_SelectPersonGroups", "PersonGroups", "Id:i,Number:i,Title:s");

        // ---- documents
        Add("STP_API_InsertDocument", (db, p, c) => c.Out["ID"] = db.Insert("Documents",
            FromP(p, new[] { "LocalId", "DocumentDate", "RegisterDateTime", "Comment", "ProjectId", "UserId" })));
        Add("STP_API_InsertDocumentItem", (db, p, c) => c.Out["ID"] = db.Insert("DocumentItems",
            FromP(p, new[] { "LocalId", "DocumentId", "AmountIn", "AmountOut", "SrcAccountId", "DesAccountId", "Comment", "UserId" })));
        Insert("STP_API_InsertDocumentItemBank", "DocumentItemBanks", "documentItemId", "state", "refNum", "resNum", "terminalId", "cardNumber");
        Insert("STP_API_InsertCheckGetDetails", "ChequesGet", "DocumentItemId", "Serial", "Sayad", "Comment", "Date", "PersonId", "BankAccountNumber", "FinancialInstitution");
        Insert("STP_API_InsertCheckGiveDetails", "ChequesGive", "DocumentItemId", "Serial", "Sayad", "Comment", "Date", "PersonId", "AccountId");
        List("STP_API_SelectFinancialInstitutions", "FinancialInstitutions", "Title:s");
        List("STP_API_SelectInvoiceExpencesType", "ExpenseTypes", "Id:i,Title:s,Sign:i,Percent:f");

        // ---- invoices
        Insert("STP_API_InsertInvoice", "Invoices", "LocalId", "CustomerId", "VisitorId", "InvoiceType", "InvoiceDate", "RegisterDateTime", "Comment", "ProjectId", "Amani", "Signature");
        Insert("STP_API_InsertInvoiceExpenses", "InvoiceExpenses", "InvoiceId", "LocalId", "ExpenseTypeId", "Price");
        Insert("STP_API_InsertInvoiceItem", "InvoiceItems", "InvoiceId", "LocalId", "RowNumber", "ProductId", "Price", "Count", "Unit", "UnitRate", "Quantity", "Offer",
            "Warehouse", "DiscountPercent", "TaxPercent", "Width", "Length", "Term", "Comment", "Color", "Size");
        List("STP_API_SelectInvoiceTypes", "InvoiceTypes", "InvoiceType:i,Title:s,SrcAccountId:i,SrcAccountTypeId:i,DesAccountTypeIds:s");
        Add("STP_API_UpdateInvoiceDocumentId", (db, p, c) =>
        {
            foreach (var i in db.T("Invoices").Where(i => Eq(i.Get("Id"), p.Int("InvoiceId")))) i["DocumentItemId"] = p.Int("documentItemId");
        });

        // ---- extra
        Add("STP_API_DashboardData", (db, p, c) => c.Rows("KeyName:s,Value:s,Title:s", Dashboard(db, "Dashboard", p.Int("AccountId"))));
        Add("STP_API_WP_Dashboard_SelectData", (db, p, c) => c.Rows("KeyName:s,Value:s,Title:s", Dashboard(db, "WpDashboard", p.Int("AccountId"))));
        Add("STP_API_InsertLocationPoint", (db, p, c) =>
        {
            foreach (var v in p.Tvp("Point")?.Rows ?? new())
                db.Insert("LocationPoints", R(("UserId", v[0]), ("Lat", v[1]), ("Lang", v[2]), ("Date", v[3]), ("InvoiceId", v[4]), ("DocumentId", v[5])));
        });
        Add("STP_API_InsertLog", (db, p, c) => db.Insert("Logs",
            R(("Description", p["Description"]), ("Address", p["Address"]), ("UserId", p.Int("UserId")), ("Date", DateTime.Now))));
        List("STP_API_SelectLogs", "Logs", "Id:i,Description:s,Address:s,UserId:i,Date:t");
        List("STP_API_SelectSalesPriceNames", "SalePriceNames", IdTitle);
        List("STP_API_SelectWays", "Ways", IdTitle);
        List("STP_API_SelectZones", "Zones", IdTitle);
        List("STP_API_SelectPrintLayouts", "PrintLayouts", "Key:s,Title:s,LayoutData:s,Type:s,Printer:s");
        List("STP_API_selectProgramInformation", "ProgramInformation", "Name:s,Tel:s,Fax:s,Address:s,Title:s,PostalCode:s,MeliCode:s,EghtesadiCode:s,UpComment:s,DownComment:s");
        List("STP_API_SelectProjects", "Projects", "Id:i,Title:s,Description:s");

        // ---- products
        Add("STP_API_SelectProducts", (db, p, c) => c.Rows("Id:i," + ProductFields, Page(db.T("Products"), "Id", p.Int("MinProductId"), p.Int("PageCount"))));
        Add("STP_API_WP_SelectProducts", (db, p, c) => c.Rows("Id:i," + ProductFields, Page(db.T("Products"), "Id", p.Int("MinProductId"), p.Int("PageCount"))));
        Add("STP_API_GetProduct", (db, p, c) => c.Rows("Id:i," + ProductFields, db.T("Products").Where(r => Eq(r.Get("Id"), p.Int("ID")))));
        Add("STP_API_UpdateProduct", (db, p, c) =>
        {
            var t = db.T("Products");
            var row = t.FirstOrDefault(r => Eq(r.Get("Id"), p.Int("ID")));
            if (row == null) { row = new Row(); if (p.Int("ID") > 0) { row["Id"] = p.Int("ID"); t.Add(row); } else db.Insert("Products", row); }
            foreach (var f in ProductFields.Split(',').Select(f => f.Split(':')[0]))
                if (p.Has(f))
                {
                    if (f.StartsWith("Image") && !Equals(row.Get(f), p[f])) row["LastImageUpdate"] = DateTime.Now;
                    row[f] = p[f];
                }
        });
        Add("STP_API_GetProductImages", (db, p, c) =>
        {
            var ids = (p.Tvp("ProductIds")?.Rows ?? new()).Select(r => Convert.ToInt32(r[0])).ToHashSet();
            c.Rows("ID:i,Image1:x,Image2:x,LastImageUpdate:t", db.T("Products").Where(r => ids.Contains(r.Int("Id") ?? 0)));
        });
        Add("STP_API_SelectProductHaveImage", (db, p, c) => c.Rows("Id:i,ExistImage1:b,ExistImage2:b", db.T("Products").Select(r =>
            R(("Id", r.Get("Id")), ("ExistImage1", r.Get("Image1") is byte[] { Length: > 0 }), ("ExistImage2", r.Get("Image2") is byte[] { Length: > 0 })))));
        Add("STP_API_GetAvailableProducts", (db, p, c) =>
        {
            var wh = p.Int("WareHouseId");
            c.Rows(Variation, (p.Tvp("ProductIds")?.Rows ?? new()).Select(v => R(("ProductId", v[0]), ("Size", v[1]), ("Color", v[2]),
                ("Quantity", db.T("Stock").Where(s => Eq(s.Get("ProductId"), v[0]) && Eq(s.Get("Size"), v[1]) && Eq(s.Get("Color"), v[2])
                    && Eq(s.Get("WareHouseId"), wh)).Sum(s => s.Dec("Quantity"))))));
        });
        Add("STP_API_GetProductRemain", (db, p, c) => c.Rows("Remain:f", new[] { R(("Remain", (double)db.T("Stock")
            .Where(s => Eq(s.Get("ProductId"), p.Int("ProductId")) && Eq(s.Get("WareHouseId"), p.Int("WareHouseId"))).Sum(s => s.Dec("Quantity")))) }));
        Add("STP_API_SelectProductsRemain", (db, p, c) => c.Rows(Variation, Stock(db, p.Int("WareHouseId"))));
        Add("STP_API_SelectProductRemainVariations", (db, p, c) => c.Rows("ProductId:i,Size:i,Color:i,Count:f", Stock(db, p.Int("WareHouseId"))));
        Add("STP_API_WP_SelectProductsRemain", (db, p, c) =>
        {
            var ids = db.T("Products").Select(r => r.Int("Id") ?? 0).Where(i => i >= (p.Int("MinProductId") ?? 0)).Order().ToList();
            if (p.Int("PageCount") > 0) ids = ids.Take(p.Int("PageCount")!.Value).ToList();
            c.Rows(Variation, Stock(db, p.Int("WareHouseId"), ids.Contains));
        });
        Add("STP_API_WP_SelectProductsForRemove", (db, p, c) => c.Rows("Id:i", (p.Tvp("ProductIds")?.Rows ?? new())
            .Where(v => !db.T("Products").Any(r => Eq(r.Get("Id"), v[0]))).Select(v => R(("Id", v[0])))));
        Add("STP_API_SelectWarehouseRemains", (db, p, c) => c.Rows("ProductId:i,WareHouseId:i,CountNumber:i,StringRemain:s",
            db.T("Stock").GroupBy(s => (s.Int("ProductId"), s.Int("WareHouseId"))).OrderBy(g => g.Key).Select(g =>
            {
                var q = g.Sum(s => s.Dec("Quantity"));
                var unit = db.T("Products").FirstOrDefault(r => Eq(r.Get("Id"), g.Key.Item1))?.Str("FstUnit");
                return R(("ProductId", g.Key.Item1), ("WareHouseId", g.Key.Item2), ("CountNumber", (int)q), ("StringRemain", $"{q:0.##} {unit}".Trim()));
            })));
        List("STP_API_SelectProductBarcodes", "Barcodes", "ProductId:i,Barcode:s");
        Add("STP_API_SelectSizes", (db, p, c) => c.Rows("Title:s", db.T("Sizes")));
        Add("STP_API_SelectColors", (db, p, c) => c.Rows("Title:s", db.T("Colors")));
        Add("STP_API_SelectProductSizes", (db, p, c) => c.Rows("Id:i,ProductId:i,Title:s", Join(db, "ProductSizes", "SizeId", "Sizes")));
        Add("STP_API_SelectProductColors", (db, p, c) => c.Rows("Id:i,ProductId:i,Title:s", Join(db, "ProductColors", "ColorId", "Colors")));
        List("STP_API_SelectProductGroups", "ProductGroups", "Id:i,Number:i,Title:s");
        Add("STP_API_GetProductGroup", (db, p, c) => c.Rows("Id:i,Number:i,Title:s",
            db.T("ProductGroups").Where(g => Eq(g.Get("Id"), p.Int("ID")) && Eq(g.Get("Number"), p.Int("Number")))));
        List("STP_API_SelectProductTypes", "ProductTypes", IdTitle);
        List("STP_API_SelectWarehouses", "Warehouses", IdTitle);

        // ---- reports
        List("STP_API_SelectReports", "Reports", Report);
        Add("STP_API_GetReport", (db, p, c) => c.Rows(Report, db.T("Reports").Where(r => Eq(r.Get("Key"), p.Str("ReportKey")))));
        Add("STP_API_GetReportDesign", (db, p, c) => c.Rows("Key:s,Field:s,Title:s,Align:s,Show:s,FontSize:f,Width:f,Background:s,Color:s,Search:b,Type:s,Format:s,Sort:i,ShowTitle:b,IsKey:b",
            db.T("ReportDesigns").Where(r => Eq(r.Get("Key"), p.Str("ReportKey"))).OrderBy(r => r.Int("Sort"))));
        Add("STP_API_GetReportFields", (db, p, c) => c.Rows("Id:i,ReportId:i,Key:s,Field:s,Title:s,Align:s,Show:b,FontSize:f,Width:f,Background:s,Color:s,Search:b,Type:s,Format:s,Sort:i,ShowTitle:b",
            db.T("ReportFields").Where(r => Eq(r.Get("Key"), p.Str("ReportKey"))).OrderBy(r => r.Int("Sort"))));
        Add("STP_API_Report_AccountTurnover", (db, p, c) =>
        {
            var items = db.T("DocumentItems");
            var rows = db.T("AccountsL1")
                .Where(a => p.Int("AccountId") == null || Eq(a.Get("Id"), p.Int("AccountId")))
                .Where(a => string.IsNullOrEmpty(p.Str("Title")) || Has(a.Str("Title"), p.Str("Title")))
                .Select(a =>
                {
                    decimal i = items.Where(d => Eq(d.Get("DesAccountId"), a.Get("Id"))).Sum(d => d.Dec("AmountIn"));
                    decimal o = items.Where(d => Eq(d.Get("SrcAccountId"), a.Get("Id"))).Sum(d => d.Dec("AmountOut"));
                    return R(("Id", a.Get("Id")), ("Title", a.Get("Title")), ("AmountIn", i), ("AmountOut", o), ("Remain", a.Dec("Remain") + i - o));
                });
            var sort = p.Str("Sort") is { Length: > 0 } s && new[] { "Id", "Title", "AmountIn", "AmountOut", "Remain" }.Contains(s, StringComparer.OrdinalIgnoreCase) ? s : "Id";
            rows = p.Int("SortDirection") == 1 ? rows.OrderByDescending(r => r.Get(sort), Cmp) : rows.OrderBy(r => r.Get(sort), Cmp);
            if (p.Int("RowsPerPage") is > 0 and var n) rows = rows.Skip(Math.Max(0, (p.Int("Page") ?? 1) - 1) * n).Take(n);
            c.Rows("Id:i,Title:s,AmountIn:d,AmountOut:d,Remain:d", rows);
        });

        // ---- settings
        Add("STP_API_GetSettings", (db, p, c) =>
        {
            var key = p.Str("KeyName");
            var uid = p.Int("SettingUserId");
            c.Rows(Setting, db.T("Settings").Where(s => key == null
                ? uid == null || Eq(s.Get("UserId"), uid)
                : Eq(s.Get("KeyName"), key) && Eq(s.Get("UserId") ?? 0, uid ?? 0)));
        });
        Add("STP_API_SetSettings", (db, p, c) =>
        {
            int uid = p.Int("SettingUserId") ?? 0;
            var t = db.T("Settings");
            var old = t.FirstOrDefault(s => Eq(s.Get("KeyName"), p.Str("KeyName")) && Eq(s.Get("UserId") ?? 0, uid));
            if (old != null) { old["Value"] = p["Value"]; old["Title"] = p["Title"]; }
            else db.Insert("Settings", R(("UserId", uid), ("KeyName", p["KeyName"]), ("Value", p["Value"]), ("Title", p["Title"])));
        });

        // ---- stand-in only: read back any table (untyped), e.g. for tests
        Add("STUB_SelectTable", (db, p, c) =>
        {
            var rows = db.T(p.Str("Name") ?? "");
            var cols = rows.SelectMany(r => r.Keys).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            if (cols.Count == 0) cols.Add("Id");
            string TypeOf(string col) => rows.Select(r => r.Get(col)).FirstOrDefault(v => v != null) switch
            {
                int => "i", long => "l", bool => "b", decimal => "d", double or float => "f", DateTime => "t", byte[] => "x", _ => "s",
            };
            c.Rows(string.Join(",", cols.Select(x => x + ":" + TypeOf(x))), rows);
        });
    }

    static readonly Comparer<object?> Cmp = Comparer<object?>.Create((a, b) =>
        a == null || b == null ? (a == null ? 0 : 1) - (b == null ? 0 : 1)
        : a is string || b is string ? string.Compare(a.ToString(), b.ToString(), StringComparison.OrdinalIgnoreCase)
        : Convert.ToDecimal(a).CompareTo(Convert.ToDecimal(b)));

    static IEnumerable<Row> Join(Db db, string link, string key, string names) =>
        db.T(link).Select(l => R(("Id", l.Get(key)), ("ProductId", l.Get("ProductId")),
            ("Title", db.T(names).FirstOrDefault(n => Eq(n.Get("Id"), l.Get(key)))?.Get("Title"))));

    static IEnumerable<Row> Dashboard(Db db, string table, int? account)
    {
        foreach (var r in db.T(table).Where(r => r.Get("AccountId") == null || Eq(r.Get("AccountId"), account))) yield return r;
        yield return R(("KeyName", "InvoiceCount"), ("Title", "Invoices"), ("Value", db.T("Invoices").Count.ToString()));
        yield return R(("KeyName", "PersonCount"), ("Title", "Persons"), ("Value", db.T("PersonAccounts").Count.ToString()));
        yield return R(("KeyName", "ProductCount"), ("Title", "Products"), ("Value", db.T("Products").Count.ToString()));
    }
}
