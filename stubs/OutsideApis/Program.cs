// Stands in for the outside servers that VelraNo's clients call and that can't be had here: the
// e-prescription proxy (drugs, para-clinics, Tamin, Salamat, Ditas, armed forces, Tamin OAuth;
// Setting:PrescribeUrl and PrescribeUrl2), the tax products API (Setting:TaxServiceBaseUrl), the
// SMS API (Setting:BaseSmsApiUrl), EvraFen's sign-in and ESB (EvraFen:AuthBaseUrl, EsbBaseUrl) and
// the accounting server (Setting:AccountingBaseUrl, port 5097).
// It listens on the addresses of its appsettings.json, the ones VelraNo's settings point at, and
// answers each path in the envelope its client reads, built from what the request carries: a
// search returns one hit made of the searched values, a session or code is derived from the
// values it is opened for, and any other call gets its own fields back inside the envelope.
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

static string Text(JsonObject fields, string name) =>
    fields.FirstOrDefault(x => string.Equals(x.Key, name, StringComparison.OrdinalIgnoreCase)).Value?.ToString() ?? "";

// A page of one hit made of the searched values, as the project's PagedList reads it.
static JsonObject Page(JsonObject fields) => new()
{
    ["list"] = new JsonArray(fields.DeepClone()),
    ["pagination"] = new JsonObject { ["totalCount"] = 1, ["pageNumber"] = 1, ["pageSize"] = 1 },
};

// Accounting server (port 5097): every answer is {"data", "message", "errors"}. A list route gets a
// list of one item made of the request's fields, a paged route a page of it (also at the top, for
// the calls that read the page itself), an inventory inquiry a zero stock, a login a token made of
// the ApiSecret it carries, and any other call its own fields back.
string[] pagedRoutes = ["GetAll", "GetDocuments", "GetNewsPaperReport", "GeneralLedger", "AccountBookReport", "WareHouse/list", "Installment", "AccountingPerson"];
string[] listRoutes = ["list", "List", "table", "Types", "Status", "Tree", "Transactions/Get", "OrderLimit", "WidelyUsed", "GetAccountingObjects"];
app.Use(async (context, next) =>
{
    if (context.Connection.LocalPort != 5097)
    {
        await next();
        return;
    }
    var fields = await Fields(context.Request);
    var path = context.Request.Path.Value ?? "";
    var paged = pagedRoutes.Any(path.EndsWith) || (path.EndsWith("GetAccountingObjects") && Text(fields, "pageSize") is not ("" or "0"));
    var answer = new JsonObject { ["message"] = "", ["errors"] = new JsonArray() };
    if (path.EndsWith("/Login"))
        answer["data"] = new JsonObject { ["token"] = "accounting-" + context.Request.Headers["ApiSecret"], ["expireDate"] = DateTime.Now.AddHours(1) };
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

// SMS API: {"statusCode", "message", "data"}; a login's token is made of the username.
app.MapPost("/api/Auth/Login", async (HttpRequest r) =>
    new JsonObject { ["statusCode"] = 200, ["data"] = new JsonObject { ["token"] = "sms-" + Text(await Fields(r), "username") } });
app.MapGet("/api/sms/GetReceiveMessages", async (HttpRequest r) => new JsonObject { ["statusCode"] = 200, ["data"] = Page(await Fields(r)) });
app.MapGet("/api/sms/GetScheduledSms", () => new JsonObject { ["statusCode"] = 200, ["data"] = new JsonArray() });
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
