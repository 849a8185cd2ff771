using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using System.Reflection;
using System.Runtime.CompilerServices;
using VelraNo.Persistence.DataContext;
using VelraNo.Stubs.PostgreSql;

namespace VelraNo.Tests.ExternalServices;

/// <summary>
/// Stands in for the outside servers that the outside-service clients call (file store, tax, automation, SMS,
/// e-prescription): a small HTTP server on 127.0.0.1 (a free port) that records each request and
/// answers with the status and body the test sets; Drop makes it close the connection unanswered.
/// </summary>
public sealed class Loopback : IAsyncDisposable
{
    /// <summary>One request as received; Form holds the fields and, for each file, its name and text.</summary>
    public record Call(string Method, string Path, string Query, Dictionary<string, string> Headers, string Body, Dictionary<string, string> Form);

    private readonly WebApplication _app;
    public List<Call> Calls { get; } = [];
    public int Status { get; set; } = 200;
    public string Reply { get; set; } = "{}";
    public bool Drop { get; set; }
    /// <summary>Paths that always get the same answer (a login a client makes before each call).</summary>
    public Dictionary<string, (int Status, string Body)> Fixed { get; } = new(StringComparer.OrdinalIgnoreCase);
    /// <summary>When set, the body of each answer not fixed is made from the request received.</summary>
    public Func<Call, string> Respond { get; set; }
    public string Url { get; private set; }

    public Loopback()
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.Run(async ctx =>
        {
            Dictionary<string, string> form = null;
            string body = null;
            if (ctx.Request.HasFormContentType)
            {
                var read = await ctx.Request.ReadFormAsync();
                form = read.ToDictionary(f => f.Key, f => f.Value.ToString());
                foreach (var file in read.Files)
                    form[file.Name] = file.FileName + ":" + await new StreamReader(file.OpenReadStream()).ReadToEndAsync();
            }
            else
                body = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
            var headers = ctx.Request.Headers.ToDictionary(h => h.Key, h => h.Value.ToString(), StringComparer.OrdinalIgnoreCase);
            Calls.Add(new Call(ctx.Request.Method, ctx.Request.Path, ctx.Request.QueryString.Value, headers, body, form));
            if (Drop)
            {
                ctx.Abort();
                return;
            }
            var (status, reply) = Fixed.TryGetValue(ctx.Request.Path, out var answer) ? answer : (Status, Respond?.Invoke(Calls[^1]) ?? Reply);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            await ctx.Response.WriteAsync(reply);
        });
    }

    public async Task StartAsync()
    {
        await _app.StartAsync();
        Url = _app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First();
    }

    /// <summary>The next answers: this status and body, and the calls recorded so far forgotten.</summary>
    public void Answer(int status, string body)
    {
        Calls.Clear();
        Status = status;
        Reply = body;
        Drop = false;
        Respond = null;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}

/// <summary>
/// The program's start with every outside address of the outside-service clients pointed at one loopback server.
/// </summary>
public sealed class ExternalServicesFixture : IAsyncLifetime
{
    public Loopback Api { get; } = new();
    /// <summary>The second address of the e-prescription service, tried when the first fails.</summary>
    public Loopback Backup { get; } = new();
    public WebApplicationFactory<Program> Factory { get; private set; }
    /// <summary>The fixture's own database on this machine's PostgreSQL, dropped first; the start creates its schema when it is empty.</summary>
    public static readonly string Database = $"Host=127.0.0.1;Port=5432;Database=velrano_external_services{Environment.GetEnvironmentVariable("VELRANO_TEST_DB_SUFFIX")};Username=velrano;Password=velrano";

    public async Task InitializeAsync()
    {
        await Api.StartAsync();
        await Backup.StartAsync();
        using (var context = new ApplicationDbContext(new DbContextOptionsBuilder<ApplicationDbContext>().UsePostgreSqlStandIn(Database).Options))
            context.Database.EnsureDeleted();
        Factory = Start(b =>
        {
            b.UseSetting("ConnectionStrings:VelraNoConnection", Database);
            b.UseSetting("Setting:FileStoreBaseUrl", Api.Url);
            b.UseSetting("Setting:AccountingBaseUrl", Api.Url);
            b.UseSetting("Setting:TaxServiceBaseUrl", Api.Url);
            b.UseSetting("Setting:BaseSmsApiUrl", Api.Url);
            b.UseSetting("Setting:AutomationBaseUrl", Api.Url);
            b.UseSetting("Setting:AutomationAppId", "app-1");
            b.UseSetting("Setting:AutomationSecretId", "secret-1");
            b.UseSetting("Setting:PrescribeUrl", Api.Url);
            b.UseSetting("Setting:PrescribeUrl2", Backup.Url);
            b.UseSetting("EvraFen:EsbBaseUrl", Api.Url);
            b.UseSetting("EvraFen:EsbUsername", "esb-user");
            b.UseSetting("EvraFen:EsbPassword", "esb-pass");
            b.UseSetting("EvraFen:SmsUsername", "sms-user");
            b.UseSetting("EvraFen:SmsPassword", "sms-pass");
        });
    }

    /// <summary>The service as a request of the program gets it (scoped services from a new scope).</summary>
    /// <summary>
    /// The program's start with these settings. The container is not checked whole at build time,
    /// so a service of another part that can't be built yet doesn't stop the ones tested here.
    /// </summary>
    public static WebApplicationFactory<Program> Start(Action<IWebHostBuilder> configure) =>
        new WebApplicationFactory<Program>().WithWebHostBuilder(b =>
        {
            b.UseDefaultServiceProvider(o => o.ValidateOnBuild = false);
            configure(b);
        });

    public T Get<T>() => Factory.Services.CreateScope().ServiceProvider.GetRequiredService<T>();

    /// <summary>
    /// Runs the rest of the test as inside a request that carries this Authorization header, with
    /// the request's services taken from a new scope of this start (or of another one given).
    /// </summary>
    public HttpContext AsRequest(string authorization, IServiceProvider services = null)
    {
        var context = new DefaultHttpContext { RequestServices = (services ?? Factory.Services).CreateScope().ServiceProvider };
        context.Request.Headers.Authorization = authorization;
        Get<IHttpContextAccessor>().HttpContext = context;
        return context;
    }

    public async Task DisposeAsync()
    {
        await Factory.DisposeAsync();
        await Api.DisposeAsync();
        await Backup.DisposeAsync();
    }
}

[CollectionDefinition("ExternalServices")]
public class ExternalServicesCollection : ICollectionFixture<ExternalServicesFixture>;

/// <summary>
/// Runs one job of a client with plain arguments: "a0", "a1" ... for text, 4 for a number and a new
/// instance of any other type, and returns what its task gives.
/// </summary>
public static class Job
{
    public static object[] Arguments(MethodInfo job) => job.GetParameters().Select((p, i) =>
        p.ParameterType == typeof(string) ? $"a{i}"
        : p.ParameterType == typeof(int) ? 4
        : p.ParameterType.GetConstructor(Type.EmptyTypes) is null ? RuntimeHelpers.GetUninitializedObject(p.ParameterType) : Activator.CreateInstance(p.ParameterType)).ToArray();

    public static async Task<object> RunAsync(object service, MethodInfo job, object[] arguments)
    {
        var task = (Task)job.Invoke(service, arguments)!;
        await task;
        return task.GetType().GetProperty("Result")!.GetValue(task);
    }
}
