// Stands in for the outside servers that VelraNo's clients call and that can't be had here: the
// e-prescription proxy (drugs, para-clinics, Tamin, Salamat, Ditas, armed forces, Tamin OAuth;
// Setting:PrescribeUrl and PrescribeUrl2), the tax products API (Setting:TaxServiceBaseUrl), the
// SMS API (Setting:BaseSmsApiUrl), EvraFen's sign-in and ESB (EvraFen:AuthBaseUrl, EsbBaseUrl) and
// the accounting server (Setting:AccountingBaseUrl, on the port of its setting AccountingPort, 5097).
// It listens on the addresses of its appsettings.json, the ones VelraNo's settings point at, and
// answers each path in the envelope its client reads, built from what the request carries: a
// search returns one hit made of the searched values, a session or code is derived from the
// values it is opened for, and any other call gets its own fields back inside the envelope.
using System.Collections.Concurrent;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();

// The request's JSON body (an empty object when it has none) and its query, as one object.
static async Task<JsonObject> Fields(HttpRequest request)
{
    var text = await new StreamReader(request.Body).ReadToEndAsync();
    var fields = (string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text)) as JsonObject ?? new JsonObject();
    foreach (var (key, value) in request.Query)
        fields.TryAdd(key, value.ToString());
    return fields;
}

static JsonNode? Node(JsonObject fields, string name) =>
    fields.FirstOrDefault(x => string.Equals(x.Key, name, StringComparison.OrdinalIgnoreCase)).Value;

static string Text(JsonObject fields, string name) => Node(fields, name)?.ToString() ?? "";

// A page of one hit made of the searched values, as the project's PagedList reads it.
static JsonObject Page(JsonObject fields) => Listed([fields.DeepClone()]);

// A page of all these items.
static JsonObject Listed(JsonArray items) => new()
{
    ["list"] = items,
    ["pagination"] = new JsonObject { ["totalCount"] = items.Count, ["pageNumber"] = 1, ["pageSize"] = items.Count },
};

// The ids a read asks for: a list in its body, or a comma-separated text in its query.
static List<int> Ids(JsonObject fields) => Node(fields, "ids") switch
{
    JsonArray list => list.Select(x => (int)x!).ToList(),
    { } text => text.ToString().Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList(),
    _ => [],
};

// Accounting server (AccountingPort, 5097 by default): every answer is {"data", "message", "errors"}.
// Registering a center gives it a key made of its name and description and a token made of that
// key; a login gives the token of the secret key it carries. Each account document and accounting
// object added gets an id of its own (numbered per add) and is kept in memory, so that a read of its
// id, or of the documents or objects by ids (the objects with their balances from the documents'
// lines), answers what was added (a document of an unknown id is not found); an update or delete
// changes or drops it. A receipt and payment document is kept as the other account documents are.
// Financial years, installments, general account groups and account types added are kept the same
// way, each route its own, and the route's list answers those kept (an empty list where none were
// added). A tax invoice batch gets one answer per invoice.
// Any other list route gets a list of one item made of the request's fields, a paged route a page
// of it (also at the top, for the calls that read the page itself), an inventory inquiry a zero
// stock, and any other call its own fields back.
var accountingPort = app.Configuration.GetValue("AccountingPort", 5097);
var documents = new ConcurrentDictionary<int, JsonObject>();
var objects = new ConcurrentDictionary<int, JsonObject>();
var lastId = 0;
var kept = new Dictionary<string, ConcurrentDictionary<int, JsonObject>> { ["FinancialYear"] = new(), ["Installment"] = new(), ["generalAccountGroup"] = new(), ["AccountType"] = new() };
string[] pagedRoutes = ["GetAll", "Transactions/Get", "GetDocuments", "GetNewsPaperReport", "GeneralLedger", "AccountBookReport", "WareHouse/list", "Installment", "AccountingPerson"];
string[] listRoutes = ["list", "List", "table", "Types", "Status", "Tree", "OrderLimit", "WidelyUsed", "GetAccountingObjects"];
app.Use(async (context, next) =>
{
    if (context.Connection.LocalPort != accountingPort)
    {
        await next();
        return;
    }
    var fields = await Fields(context.Request);
    var path = context.Request.Path.Value ?? "";
    var method = context.Request.Method;
    var pathId = int.TryParse(path.Split('/')[^1], out var n) ? n : 0;
    var bodyId = Node(fields, "id") is JsonValue idValue && idValue.TryGetValue<int>(out var i) ? i : 0;
    var keptRoute = path.Split('/') is ["", "api", var name, ..] && kept.ContainsKey(name) ? name : null;
    var paged = pagedRoutes.Any(path.EndsWith) || (path.EndsWith("GetAccountingObjects") && Text(fields, "pageSize") is not ("" or "0"));
    var answer = new JsonObject { ["message"] = "", ["errors"] = new JsonArray() };
    if (path.EndsWith("/Accounting/RegisterCenter"))
    {
        var key = "key-" + Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(Text(fields, "centerName") + "|" + Text(fields, "description"))))[..16].ToLowerInvariant();
        answer["data"] = new JsonObject { ["accessKey"] = key, ["accessToken"] = new JsonObject { ["token"] = "accounting-" + key, ["expiredDate"] = DateTime.Now.AddHours(1) } };
    }
    else if (path.EndsWith("/Accounting/Login"))
        answer["data"] = new JsonObject { ["token"] = "accounting-" + Text(fields, "secretKey"), ["expireDate"] = DateTime.Now.AddHours(1) };
    else if ((path.EndsWith("/api/AccountDocument") || path.EndsWith("/AccountDocument/ReceiptAndPayment")) && method == "POST")
    {
        var id = Interlocked.Increment(ref lastId);
        fields["id"] = id;
        fields["customId"] = id;
        documents[id] = fields;
        answer["data"] = new JsonObject { ["accountDocumentId"] = id, ["customId"] = id };
    }
    else if (path.EndsWith("/api/AccountDocument") && method == "PUT" && documents.TryGetValue(bodyId, out var old))
    {
        fields["customId"] = old["customId"]?.DeepClone();
        documents[bodyId] = fields;
        answer["data"] = new JsonObject();
    }
    else if (path.Contains("/AccountDocument/GetDocumentById/"))
    {
        if (!documents.TryGetValue(pathId, out var document))
        {
            context.Response.StatusCode = 404;
            return;
        }
        answer["data"] = document.DeepClone();
    }
    else if ((path.StartsWith("/api/AccountDocument/") || path.StartsWith("/api/AccountingObject/")) && method == "DELETE")
    {
        documents.TryRemove(path.Contains("/AccountDocument/") ? pathId : 0, out _);
        objects.TryRemove(path.Contains("/AccountingObject/") ? pathId : 0, out _);
        answer["data"] = new JsonObject { ["id"] = pathId };
    }
    else if (path.EndsWith("/api/AccountingObject") && method == "POST")
    {
        var added = new JsonArray();
        foreach (var account in (Node(fields, "accounts") as JsonArray ?? []).OfType<JsonObject>())
        {
            var id = Interlocked.Increment(ref lastId);
            var subsidiaries = (Node(account, "subsidiaryAccounts") as JsonArray ?? []).Select(x => new JsonObject { ["id"] = Node(x!.AsObject(), "subsidiaryAccountId")?.DeepClone() });
            objects[id] = new JsonObject { ["id"] = id, ["name"] = Text(account, "name"), ["title"] = Text(account, "name"), ["itemId"] = Node(account, "itemId")?.DeepClone(), ["subsidiaryAccounts"] = new JsonArray([.. subsidiaries]) };
            added.Add(new JsonObject { ["itemId"] = Node(account, "itemId")?.DeepClone(), ["accountingObjectId"] = id });
        }
        answer["data"] = new JsonObject { ["accounts"] = added };
    }
    else if (path.StartsWith("/api/AccountingObject/") && method == "PUT" && objects.TryGetValue(pathId, out var accountingObject))
    {
        foreach (var (key, value) in fields.Where(x => x.Key != "accessToken"))
            accountingObject[key] = value?.DeepClone();
        answer["data"] = new JsonObject { ["id"] = pathId };
    }
    else if (keptRoute != null && path == $"/api/{keptRoute}" && method == "POST")
    {
        var id = Interlocked.Increment(ref lastId);
        fields.Remove("accessToken");
        fields["id"] = id;
        fields["createDate"] = DateTime.Now;
        if (keptRoute == "FinancialYear")
            fields["isActive"] = true;
        kept[keptRoute][id] = fields;
        answer["data"] = new JsonObject { ["id"] = id };
    }
    else if (keptRoute != null && path == $"/api/{keptRoute}/{pathId}" && method is "PUT" or "DELETE")
    {
        if (method == "DELETE")
            kept[keptRoute].TryRemove(pathId, out _);
        else if (kept[keptRoute].TryGetValue(pathId, out var item))
            foreach (var (key, value) in fields.Where(x => x.Key is not ("accessToken" or "id")))
                item[key] = value?.DeepClone();
        answer["data"] = new JsonObject { ["id"] = pathId };
    }
    else if (keptRoute != null && path == $"/api/{keptRoute}" && method == "GET")
    {
        // Those kept of the accounting object asked for (all for none), overdue or not where asked
        // (overdue: a part unpaid and already due), and whose title holds the search; a page of
        // them where a page is asked for. A part is paid once it has a paid date; a financial year
        // (kept active from its adding) is titled by the Persian year it starts in.
        var found = kept[keptRoute].Values.OrderBy(x => (int)x["id"]!).Select(x => x.DeepClone().AsObject()).ToList();
        foreach (var item in found)
        {
            foreach (var part in (Node(item, "parts") as JsonArray ?? []).OfType<JsonObject>())
                part["isPaid"] = Node(part, "paidDate") is not null;
            if (keptRoute == "FinancialYear")
                item["title"] = new PersianCalendar().GetYear((DateTime)item["startDate"]!).ToString();
        }
        var objectId = Text(fields, "accountingObjectId");
        found = found.Where(x => objectId is "" or "0" || objectId == Text(x, "accountingObjectId"))
            .Where(x => !bool.TryParse(Text(fields, "overdue"), out var overdue) || overdue ==
                (Node(x, "parts") as JsonArray ?? []).OfType<JsonObject>().Any(p => !(bool)p["isPaid"]! && (DateTime)Node(p, "dueDate")! < DateTime.Now))
            .Where(x => Text(x, "title").Contains(Text(fields, "search"), StringComparison.OrdinalIgnoreCase)).ToList();
        static int Number(JsonObject fields, string name, int otherwise) => int.TryParse(Text(fields, name), out var n) && n > 0 ? n : otherwise;
        var size = Number(fields, "pageSize", Number(fields, "size", Math.Max(found.Count, 1)));
        var number = Number(fields, "pageNumber", Number(fields, "page", 1));
        var shown = new JsonArray([.. found.Skip((number - 1) * size).Take(size)]);
        answer["data"] = keptRoute != "Installment" ? shown
            : new JsonObject { ["list"] = shown, ["pagination"] = new JsonObject { ["totalCount"] = found.Count, ["pageNumber"] = number, ["pageSize"] = size } };
        if (keptRoute == "Installment")
            foreach (var (key, value) in answer["data"]!.AsObject()) answer[key] = value?.DeepClone();
    }
    else if (path.EndsWith("GetAccountingObjects"))
    {
        // The objects kept, those of the ids and the item id asked for; a balance is what the kept
        // documents' lines debit (+) and credit (-) the object.
        var ids = Ids(fields);
        var found = new JsonArray([.. objects.Values
            .Where(x => (ids.Count == 0 || ids.Contains((int)x["id"]!)) && (Text(fields, "itemId") == "" || Text(fields, "itemId") == Text(x, "itemId")))
            .OrderBy(x => (int)x["id"]!).Select(x => (JsonNode)x.DeepClone())]);
        if (Text(fields, "calculateBalance") == "true")
            foreach (var item in found.Select(x => x!.AsObject()))
                item["balance"] = documents.Values.SelectMany(x => Node(x, "transactions") as JsonArray ?? []).OfType<JsonObject>()
                    .Where(x => (int?)Node(x, "accountingObjectId") == (int)item["id"]!)
                    .Sum(x => (long)Node(x, "amount")! * ((int?)Node(x, "transactionType") == 2 ? -1 : 1));
        answer["data"] = paged ? Listed(found) : found;
    }
    else if (path.EndsWith("GetDocuments"))
    {
        var ids = Ids(fields);
        answer["data"] = Listed([.. documents.Values.Where(x => ids.Count == 0 || ids.Contains((int)x["id"]!)).OrderBy(x => (int)x["id"]!).Select(x => x.DeepClone())]);
        foreach (var (key, value) in answer["data"]!.AsObject()) answer[key] = value?.DeepClone();
    }
    else if (path.EndsWith("/api/tax"))
        answer["data"] = new JsonArray([.. (Node(fields, "invoices") as JsonArray ?? []).Select(x => x?.DeepClone())]);
    else if (paged)
    {
        answer["data"] = Page(fields);
        foreach (var (key, value) in Page(fields)) answer[key] = value?.DeepClone();
    }
    else if (path.Contains("InventoryInquiry"))
        answer["data"] = 0;
    else if (listRoutes.Any(path.Contains))
        answer["data"] = new JsonArray(fields);
    else
        answer["data"] = fields;
    await context.Response.WriteAsJsonAsync(answer);
});

// E-prescription proxy: every answer is {"data": ...}.
app.MapGet("/api/drugs", async (HttpRequest r) => new JsonObject { ["data"] = Page(await Fields(r)) });
app.MapGet("/api/ParaClinics/{kind}", async (HttpRequest r) => new JsonObject { ["data"] = Page(await Fields(r)) });
app.MapPost("/api/drugs/{operation}", async (HttpRequest r) => new JsonObject { ["data"] = Page(await Fields(r)) });
app.MapPost("/api/ArmedForces/{operation}", async (HttpRequest r) => new JsonObject { ["data"] = new JsonArray(await Fields(r)) });
app.MapPost("/api/Tamin/{operation}", async (HttpRequest r) =>
    new JsonObject { ["data"] = new JsonObject { ["status"] = 200, ["data"] = await Fields(r) } });
app.MapPost("/api/Ditas/{operation}", async (HttpRequest r) => new JsonObject { ["data"] = await Fields(r) });
app.MapPost("/TaminOAuth/GetAuthToken/{key}", (string key) => new JsonObject
{
    ["data"] = new JsonObject { ["token"] = "tamin-" + key, ["expiredIn"] = DateTime.Now.AddHours(1) },
});
app.MapPost("/api/Salamat/{operation}", async (string operation, HttpRequest r) =>
{
    var fields = await Fields(r);
    JsonNode info = operation switch
    {
        "CreateCPartySession" => new JsonObject { ["isTwoStep"] = false, ["sessionId"] = "cparty-" + Text(fields, "cpartyUsername") },
        "SendCPartyOtp" => new JsonObject { ["sessionId"] = Text(fields, "cpartySessionId") },
        "CreateCitizenSession" or "CreateReceptionSession" =>
            new JsonObject { ["citizenSessionId"] = "citizen-" + Text(fields, "nationalNumber"), ["isCovered"] = true },
        "CreateSamadCode" or "CreateReferenceSamadCode" =>
            new JsonObject { ["samadCode"] = "samad-" + Text(fields, "citizenSessionId") + Text(fields, "printCode") },
        "SavePrescription" => new JsonObject { ["trackingCode"] = "tracking-" + Text(fields, "samadCode"), ["message"] = new JsonObject { ["snackMessage"] = new JsonArray() } },
        "PrintOrder" or "PrintBill" => new JsonObject { ["print"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(fields.ToJsonString())) },
        _ => fields,
    };
    return new JsonObject { ["data"] = new JsonObject { ["resCode"] = 0, ["resMessage"] = "", ["info"] = info } };
});

// Tax products API: {"statusCode", "data"}.
app.MapGet("/api/Product/{key}", async (HttpRequest r) => new JsonObject { ["statusCode"] = 200, ["data"] = Page(await Fields(r)) });

// SMS API: {"statusCode", "message", "data"}; a login's token is made of the username, and an app
// registered gets a user name made of its center and server and a password made of its request.
// The stand-in has no phones: each message sent under a login comes back to that login as a
// received message from each receiver (numbered per message, the number in the 98... form the
// server gives), found by whole days and text a page at a time; a message with a send date is kept
// as scheduled instead, under an id of its own, until it is deleted.
var received = new ConcurrentDictionary<string, ConcurrentQueue<JsonObject>>();
var scheduled = new ConcurrentDictionary<int, (string Login, JsonObject Sms)>();
var lastSmsId = 0;
static JsonObject Sms(JsonNode? data, params string[] errors) =>
    new() { ["statusCode"] = errors.Length == 0 ? 200 : 400, ["message"] = "", ["errors"] = new JsonArray([.. errors.Select(x => (JsonNode)x)]), ["data"] = data };
static bool InDays(JsonObject sms, string date, string? from, string? upTo) =>
    (!DateTime.TryParse(from, out var first) || (DateTime)sms[date]! >= first.Date) && (!DateTime.TryParse(upTo, out var last) || (DateTime)sms[date]! < last.Date.AddDays(1));
app.MapPost("/api/Auth/Login", async (HttpRequest r) => Sms(new JsonObject { ["token"] = "sms-" + Text(await Fields(r), "username") }));
app.MapPost("/api/app/Register", async (HttpRequest r) =>
{
    var fields = await Fields(r);
    var center = Text(fields, "officeId") is { Length: > 0 } office ? "office" + office : "clinic" + Text(fields, "clinicId");
    var password = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(fields.ToJsonString())))[..12].ToLowerInvariant();
    return Sms(new JsonObject { ["username"] = $"{center}-{Text(fields, "serverId")}", ["password"] = password });
});
async Task<JsonObject> Send(HttpRequest r)
{
    var fields = await Fields(r);
    var login = r.Headers.Authorization.ToString();
    var mobiles = Node(fields, "mobiles") is JsonArray list ? list.Select(x => x?.ToString() ?? "").ToList() : [Text(fields, "mobile")];
    var text = Node(fields, "patternValues") is JsonArray values ? string.Join('|', values) : Text(fields, "text");
    if (DateTime.TryParse(Text(fields, "sendDate"), out var sendDate))
    {
        var id = Interlocked.Increment(ref lastSmsId);
        var receivers = new JsonArray([.. mobiles.Select(x => (JsonNode)new JsonObject { ["mobile"] = x })]);
        scheduled[id] = (login, new JsonObject { ["id"] = id, ["receivers"] = receivers, ["text"] = text, ["sendDateTime"] = sendDate, ["isSuccessful"] = false });
        return Sms(new JsonObject { ["id"] = id });
    }
    foreach (var mobile in mobiles)
        received.GetOrAdd(login, _ => new()).Enqueue(new JsonObject
        {
            ["id"] = Interlocked.Increment(ref lastSmsId), ["mobile"] = "98" + mobile.TrimStart('0'), ["lineNumber"] = Text(fields, "lineNumber"),
            ["text"] = text, ["receiveDateTime"] = DateTime.Now,
        });
    return Sms(fields);
}
app.MapPost("/api/sms/SendSimple", Send);
app.MapPost("/api/sms/SendWithPattern", Send);
app.MapGet("/api/sms/GetReceiveMessages", (HttpRequest r) =>
{
    var q = r.Query;
    var found = (received.TryGetValue(r.Headers.Authorization.ToString(), out var messages) ? messages : new())
        .Where(x => InDays(x, "receiveDateTime", q["From"], q["UpTo"]) && Text(x, "text").Contains(q["Text"].ToString())).Reverse().ToList();
    var size = int.TryParse(q["PageSize"], out var s) && s > 0 ? s : Math.Max(found.Count, 1);
    var page = int.TryParse(q["PageNumber"], out var p) && p > 0 ? p : 1;
    return Sms(new JsonObject
    {
        ["list"] = new JsonArray([.. found.Skip((page - 1) * size).Take(size).Select(x => (JsonNode)x.DeepClone())]),
        ["pagination"] = new JsonObject { ["totalCount"] = found.Count, ["pageNumber"] = page, ["pageSize"] = size },
    });
});
app.MapGet("/api/sms/GetScheduledSms", (HttpRequest r) => Sms(new JsonArray([.. scheduled.Values
    .Where(x => x.Login == r.Headers.Authorization.ToString() && InDays(x.Sms, "sendDateTime", r.Query["from"], r.Query["upTo"]))
    .OrderBy(x => (int)x.Sms["id"]!).Select(x => (JsonNode)x.Sms.DeepClone())])));
app.MapPost("/api/sms/DeleteScheduledSms/{id:int}", (int id, HttpRequest r) =>
    scheduled.TryGetValue(id, out var sms) && sms.Login == r.Headers.Authorization.ToString() && scheduled.TryRemove(id, out _)
        ? Sms(new JsonObject { ["id"] = id }) : Sms(null, $"no scheduled message {id}"));
app.MapMethods("/api/{area:regex(^(sms|app|Transaction)$)}/{**operation}", ["GET", "POST"], async (HttpRequest r) =>
    new JsonObject { ["statusCode"] = 200, ["message"] = "", ["data"] = await Fields(r) });

// EvraFen: the CAS ticket check accepts tickets of the form "ST-<username>"; the ESB login gives
// a token made of the username, and its other calls get their fields back.
app.MapGet("/cas/serviceValidate", (string ticket) => new JsonObject
{
    ["serviceResponse"] = ticket.StartsWith("ST-", StringComparison.Ordinal)
        ? new JsonObject { ["authenticationSuccess"] = new JsonObject { ["user"] = ticket[3..] } }
        : new JsonObject { ["authenticationFailure"] = new JsonObject { ["code"] = "INVALID_TICKET", ["description"] = ticket } },
});
app.MapPost("/API/AM/Public/v1/Token/Login", async (HttpRequest r) =>
    new JsonObject { ["Token"] = "esb-" + Text(await Fields(r), "username") });
app.MapPost("/API/{**operation}", async (HttpRequest r) => await Fields(r));

app.Run();
