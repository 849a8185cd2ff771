/*
 * Checks the HTTP clients for the Salamat, Tamin and Ditas operations against the fixture's fake
 * API, which records each call's method, path, query, headers and body. Each test first makes the
 * request carry a center token from IJwtService. Ditas calls also need a clinic claim, the
 * clinic's Sepas setting and a Sepas package per service, which supply the pid and auth headers.
 * The single-operation tests pin down how replies are unpacked. The reflection loops run every
 * interface method through Job.Arguments and Job.RunAsync, checking the verb, path and headers
 * each one produces.
 */
using VelraNo.Shared.Common;
using Microsoft.EntityFrameworkCore;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.Ditas;
using VelraNo.Application.ExternalServices.Ditas.Dtos;
using Newtonsoft.Json.Linq;
using VelraNo.Application.ExternalServices.EPresServiceApi;
using VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;
using VelraNo.Application.ExternalServices.Tamin.TaminModels.dto;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Entities.Sepas;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.ExternalServices;

/// <summary>The Salamat and Ditas clients of the e-prescription service.</summary>
[Collection("ExternalServices")]
public class SepasClientsTests(ExternalServicesFixture fx)
{
    [Fact]
    public async Task CreateCPartySession_posts_the_login_and_returns_the_inner_envelope()
    {
        fx.AsRequest("Bearer " + fx.Get<IJwtService>().CreateCenterToken(new BaseCenterDto { CenterId = "c-1", ClinicId = 1 }).Token);
        fx.Api.Answer(200, """{"data":{"resCode":0,"info":{"isTwoStep":true,"sessionId":"s-7"}}}""");

        // Only the part of the reply under data is returned, so Info is read straight from the
        // result.
        var result = await fx.Get<IEPresSalamtServiceApi>().CreateCPartySession(new SalamatCreateCPartySessionDto { cpartyUsername = "dr", cpartyPassword = "pw" });

        Assert.Equal((true, "s-7"), (result.Info.IsTwoStep, result.Info.SessionId));
        Assert.Equal("/api/Salamat/CreateCPartySession", fx.Api.Calls.Single().Path);
        Assert.Contains("\"cpartyUsername\":\"dr\"", fx.Api.Calls.Single().Body);
    }

    [Fact]
    public async Task PrintBill_returns_only_the_print_of_the_answer()
    {
        fx.AsRequest("Bearer " + fx.Get<IJwtService>().CreateCenterToken(new BaseCenterDto { CenterId = "c-1", ClinicId = 1 }).Token);
        fx.Api.Answer(200, """{"data":{"resCode":0,"info":{"print":"<html>bill</html>"}}}""");

        // PrintBill's result is the print text alone, not the envelope around it.
        Assert.Equal("<html>bill</html>", await fx.Get<IEPresSalamtServiceApi>().PrintBill(new SalamatPrintBillDto()));
        Assert.Equal(("POST", "/api/Salamat/PrintBill"), (fx.Api.Calls.Single().Method, fx.Api.Calls.Single().Path));
    }

    [Fact]
    public async Task RegisterPrescription_posts_to_the_tamin_path_and_returns_the_inner_answer()
    {
        fx.AsRequest("Bearer " + fx.Get<IJwtService>().CreateCenterToken(new BaseCenterDto { CenterId = "c-3", ClinicId = 1 }).Token);
        // Tamin's reply has status and reason directly under data, with no info level.
        fx.Api.Answer(200, """{"data":{"status":200,"reason":"ok"}}""");

        var result = await fx.Get<IEPresTaminServiceApi>().RegisterPrescription(new TaminIssuingElectronicPrescriptionDto());

        Assert.Equal((200, "ok"), (result.status, result.reason));
        Assert.Equal("/api/Tamin/RegisterPrescription", fx.Api.Calls.Single().Path);
    }

    [Fact]
    public async Task A_ditas_call_carries_the_centers_package_of_its_service_and_needs_complete_sepas_settings()
    {
        var context = fx.Get<ApplicationDbContext>();
        var clinic = new Clinic
        {
            Name = "ditas", UniqeId = Guid.NewGuid(),
            City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } },
            SepasSetting = new() { AuthorizationCode = "auth-1", Username = "u" },
        };
        // The clinic is saved first, so its Id exists for the package row.
        context.Add(clinic);
        await context.SaveChangesAsync();
        // The package binds the SimpleHasMetric service to pid-1 for this clinic.
        context.Add(new SepasPackage { ClinicId = clinic.Id, ServiceId = "SimpleHasMetric", Pid = "pid-1" });
        await context.SaveChangesAsync();
        fx.AsRequest("Bearer " + fx.Get<IJwtService>().CreateCenterToken(new BaseCenterDto { CenterId = "c-2", ClinicId = clinic.Id }).Token);
        fx.Get<IHttpContextAccessor>().HttpContext!.User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(CustomClaimTypes.ClinicId, clinic.Id.ToString())]));
        var ditas = fx.Get<IEPresDitasServiceApi>();

        // The setting has no password yet, so the call is refused with the incomplete-settings
        // message.
        var incomplete = await Assert.ThrowsAsync<BadRequestException>(() => ditas.HasMetric(new DitasSimpleHasMetricRequestDto()));
        Assert.Equal("تنظیمات  سپاس ناقص است ", incomplete.Message);

        // Setting the password on the tracked clinic's setting and saving completes it.
        clinic.SepasSetting.Password = "p";
        await context.SaveChangesAsync();
        fx.Api.Answer(200, """{"data":{}}""");
        await ditas.HasMetric(new DitasSimpleHasMetricRequestDto());
        var call = fx.Api.Calls.Single();
        // The pid header comes from the package and the auth code from the setting. The
        // credentials header is compared with a fixed expected value.
        Assert.Equal(("/api/Ditas/HasMetric", "pid-1", "auth-1", "dTpw"), (call.Path, call.Headers["x-pid"], call.Headers["x-authCode"], call.Headers["x-credentials"]));

        // A request without a service id is looked up as CisOperationalMode, which this center lacks.
        var noPackage = await Assert.ThrowsAsync<BadRequestException>(() => ditas.GetProviderScheduling(new DitasGetProviderSchedulingRequest()));
        // The expected message reports that no pid is registered for the requested service in this
        // center.
        Assert.Equal("PID سرویس مورد نظر در این مرکز به ثبت نرسیده است", noPackage.Message);
    }

    [Fact]
    public async Task Every_salamat_job_posts_its_request_to_its_operation_and_returns_the_inner_envelope()
    {
        fx.AsRequest("Bearer " + fx.Get<IJwtService>().CreateCenterToken(new BaseCenterDto { CenterId = "c-1", ClinicId = 1 }).Token);
        var salamat = fx.Get<IEPresSalamtServiceApi>();
        // Only methods whose Task payload is not a string are run. This leaves out PrintBill,
        // which is checked separately above.
        foreach (var job in typeof(IEPresSalamtServiceApi).GetMethods().Where(m => m.ReturnType.IsGenericType && m.ReturnType.GetGenericArguments()[0] != typeof(string)))
        {
            // Each job is answered with resCode 7. Reading ResCode back from whatever envelope
            // type it returns shows the inner part was parsed.
            fx.Api.Answer(200, """{"data":{"resCode":7}}""");
            var result = await Job.RunAsync(salamat, job, Job.Arguments(job));

            // The path must be the base URL plus the method name, except that an operation drops
            // an Async suffix. For a job named XAsync the call goes to base/X, and adding Async
            // back gives base/XAsync.
            Assert.Equal(("POST", $"{salamat.GetBaseUrl()}/{job.Name}"), (fx.Api.Calls.Single().Method, fx.Api.Calls.Single().Path + (job.Name.EndsWith("Async") ? "Async" : "")));
            // The request goes out as a JSON object body.
            Assert.StartsWith("{", fx.Api.Calls.Single().Body);
            Assert.Equal(7, result.GetType().GetProperty("ResCode")!.GetValue(result));
        }
    }

    [Fact]
    public async Task Every_ditas_job_posts_to_its_operation_with_the_package_of_its_own_service()
    {
        var context = fx.Get<ApplicationDbContext>();
        var clinic = new Clinic
        {
            Name = "ditas-all", UniqeId = Guid.NewGuid(),
            City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } },
            SepasSetting = new() { AuthorizationCode = "auth-2", Username = "u", Password = "p" },
        };
        context.Add(clinic);
        await context.SaveChangesAsync();
        fx.AsRequest("Bearer " + fx.Get<IJwtService>().CreateCenterToken(new BaseCenterDto { CenterId = "c-2", ClinicId = clinic.Id }).Token);
        fx.Get<IHttpContextAccessor>().HttpContext!.User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(CustomClaimTypes.ClinicId, clinic.Id.ToString())]));
        var ditas = fx.Get<IEPresDitasServiceApi>();
        foreach (var job in typeof(IEPresDitasServiceApi).GetMethods())
        {
            var arguments = Job.Arguments(job);
            // A request whose DitasServiceId is null or empty falls back to CisOperationalMode,
            // the same lookup the previous test relied on.
            var service = ((IDitasServiceIdentifier)arguments[0]).DitasServiceId is { Length: > 0 } id ? id : "CisOperationalMode";
            // A package per service is added only once, with pid-<service> as its pid, and is
            // reused by later jobs of the same service.
            if (!await context.SepasPackages.AnyAsync(x => x.ClinicId == clinic.Id && x.ServiceId == service))
            {
                context.Add(new SepasPackage { ClinicId = clinic.Id, ServiceId = service, Pid = "pid-" + service });
                await context.SaveChangesAsync();
            }
            fx.Api.Answer(200, """{"data":{}}""");
            // An empty data answer is enough for a non-null result.
            Assert.NotNull(await Job.RunAsync(ditas, job, arguments));

            var call = fx.Api.Calls.Single();
            // The path repeats the method name, and the pid is the one of the job's own service.
            Assert.Equal(($"/api/Ditas/{job.Name}", "pid-" + service, "auth-2"), (call.Path, call.Headers["x-pid"], call.Headers["x-authCode"]));
        }

        // IDitasService's laboratory save sends a request of any shape as it is, under the laboratory package.
        fx.Api.Answer(200, """{"data":{}}""");
        // An anonymous object is passed as the request, with two result entries.
        await fx.Get<IDitasService>().LISSaveLaboratoryResult(new { Results = new[] { new { Code = "HB", Value = "13.5" }, new { Code = "WBC", Value = "6800" } } });
        var lis = fx.Api.Calls.Single();
        // The operation path differs from the method name, and the pid is looked up under
        // LISSaveOperation. The only package with that pid for this clinic is one the loop added,
        // so this check relies on the loop having created it.
        Assert.Equal(("/api/Ditas/ListSaveLaboratoryResult", "pid-LISSaveOperation"), (lis.Path, lis.Headers["x-pid"]));
        // The body keeps each Code and Value pair, in order.
        Assert.Equal(["HB:13.5", "WBC:6800"], JObject.Parse(lis.Body)["Results"]!.Select(x => $"{x["Code"]}:{x["Value"]}"));
    }

    [Fact]
    public async Task Every_tamin_job_posts_its_request_or_gets_with_its_arguments_as_the_query()
    {
        fx.AsRequest("Bearer " + fx.Get<IJwtService>().CreateCenterToken(new BaseCenterDto { CenterId = "c-3", ClinicId = 1 }).Token);
        var tamin = fx.Get<IEPresTaminServiceApi>();
        // Methods returning a plain string are not run.
        foreach (var job in typeof(IEPresTaminServiceApi).GetMethods().Where(m => m.ReturnType != typeof(string)))
        {
            fx.Api.Answer(200, """{"data":{"status":1}}""");
            var arguments = Job.Arguments(job);
            Assert.NotNull(await Job.RunAsync(tamin, job, arguments));

            var call = fx.Api.Calls.Single();
            var text = arguments.OfType<string>().ToArray();
            // A job with any string argument, or with no arguments at all, is expected as GET;
            // otherwise it is POST.
            Assert.Equal(text.Length > 0 || arguments.Length == 0 ? "GET" : "POST", call.Method);
            // Integer arguments become path segments in order: a job X called with 3 and 5 is
            // expected at /api/Tamin/X/3/5.
            Assert.Equal($"/api/Tamin/{job.Name}" + string.Concat(arguments.OfType<int>().Select(n => "/" + n)), call.Path);
            // String arguments must appear as query values, in order. Each query piece is compared
            // from its '=' onward, so parameter names are ignored, and pieces of one character or
            // less, such as the empty piece of an empty query, are dropped. Strings x and y thus
            // match the query a=x&b=y as =x and =y.
            Assert.Equal(text.Select(a => "=" + a), call.Query.Split('&').Where(q => q.Length > 1).Select(q => q[q.IndexOf('=')..]));
        }
    }
}
