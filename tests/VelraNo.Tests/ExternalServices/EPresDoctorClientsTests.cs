/*
 * Checks what the e-prescription clients send to, and refuse before sending to, the loopback
 * server that stands in for the prescription service. Each test saves a new clinic and doctor with
 * AtClinicAsync. It then calls As to make a request with a center token, a ClinicId claim and a
 * DoctorId header the current one, and stores the doctor's per-clinic settings with SaveAsync.
 * Every client call is preceded by fx.Api.Answer, which clears the recorded calls, so Sent sees
 * only the request that call made. The database and loopback are shared with the other
 * external-service tests, so every clinic gets fresh ids instead of relying on empty tables.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Shared.Common;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.ArmedForces;
using VelraNo.Application.ExternalServices.ArmedForces.DTOs;
using VelraNo.Application.ExternalServices.EPresServiceApi;
using VelraNo.Application.ExternalServices.Tamin.DeliveryServices;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.ExternalServices;

/// <summary>
/// The e-prescription clients that send a doctor's own settings at the current center: Tamin
/// service delivery (both versions), Tamin prescriptions and the armed-forces insurer.
/// </summary>
[Collection("ExternalServices")]
public class EPresDoctorClientsTests(ExternalServicesFixture fx)
{
    /// <summary>
    /// The clients hand back the inner object, so a reply built from this constant yields Status 1,
    /// which the delivery test asserts.
    /// </summary>
    private const string Data = """{"data":{"status":1,"data":{}}}""";

    /// <summary>A clinic with these ids and a doctor, saved.</summary>
    private async Task<(Clinic Clinic, Doctor Doctor)> AtClinicAsync(string paraId, string cid = null)
    {
        var context = fx.Get<ApplicationDbContext>();
        // The City, State and Organization chain is built inline so one save inserts the whole
        // graph, and a new UniqeId per call keeps repeated clinics from clashing.
        var clinic = new Clinic
        {
            Name = "epres", UniqeId = Guid.NewGuid(), TaminParaId = paraId, Cid = cid,
            City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } },
        };
        // Eight characters of a new Guid give each doctor a different MedicalSystemCode across the
        // many doctors saved into the shared database.
        var doctor = new Doctor { MedicalSystemCode = Guid.NewGuid().ToString()[..8], User = new User(), Expertise = new Expertise { Title = "e" } };
        context.AddRange(clinic, doctor);
        // The save assigns the Ids that As and the setting rows read afterwards.
        await context.SaveChangesAsync();
        return (clinic, doctor);
    }

    /// <summary>The rest of the test runs as this doctor's request at this clinic.</summary>
    private HttpRequest As((Clinic Clinic, Doctor Doctor) at, IServiceProvider services = null)
    {
        // The center token names center "c-5" and this clinic. The optional provider lets the
        // new-auth test take request services from its own start instead of the fixture's.
        var context = fx.AsRequest("Bearer " + fx.Get<IJwtService>().CreateCenterToken(new BaseCenterDto { CenterId = "c-5", ClinicId = at.Clinic.Id }).Token, services);
        // DefaultHttpContext runs no authentication, so the ClinicId claim is placed on User by
        // hand.
        context.User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(CustomClaimTypes.ClinicId, at.Clinic.Id.ToString())]));
        // Without this header the delivery clients refuse with the first message checked in the
        // first test.
        context.Request.Headers["DoctorId"] = at.Doctor.Id.ToString();
        // The request is returned so a test can later change its Path and change what the client
        // sends.
        return context.Request;
    }

    /// <summary>
    /// A context from a new scope each time, so nothing tracked by earlier steps is saved again.
    /// </summary>
    private async Task SaveAsync(object entity)
    {
        var context = fx.Get<ApplicationDbContext>();
        context.Add(entity);
        await context.SaveChangesAsync();
    }

    /// <summary>
    /// Single throws unless exactly one request arrived since the last Answer, so every checked
    /// call must make one request and no more.
    /// </summary>
    private Loopback.Call Sent => fx.Api.Calls.Single();

    [Fact]
    public async Task A_delivery_call_of_either_version_needs_the_doctor_header_the_centers_para_id_and_the_doctors_delivery_login()
    {
        var deliver = fx.Get<IEPresTaminDeliverServiceApi>();
        var v1 = fx.Get<IEPresTaminDeliverServiceApiV1>();
        // Both delivery versions must refuse the same call with the same message.
        async Task Refused(string message)
        {
            Assert.Equal(message, (await Assert.ThrowsAsync<BadRequestException>(() => deliver.DelEprescAsync("1"))).Message);
            Assert.Equal(message, (await Assert.ThrowsAsync<BadRequestException>(() => v1.DelEprescAsync("1"))).Message);
        }
        fx.Api.Answer(200, Data);
        // A request with no DoctorId header and no clinic claim gives the first refusal.
        fx.AsRequest("Bearer x");
        await Refused(" هدر اطلاعات پزشک به درستی تنظیم نشده است");

        // A clinic with no para id is the next refusal, even with the doctor header present.
        As(await AtClinicAsync(paraId: null));
        await Refused("شناسه پاراکلینیکی مرکز وارد نشده است");

        var (clinic, doctor) = await AtClinicAsync("para-1");
        As((clinic, doctor));
        // With a para id but no TaminDoctorSetting row for this doctor at this clinic, the refusal
        // is about the missing setting.
        await Refused("تنظیمات ارائه خدمات پاراکلینیکی پزشک انجام نشده است");

        // A username with no password is still refused.
        await SaveAsync(new TaminDoctorSetting { ClinicId = clinic.Id, DoctorId = doctor.Id, ServiceDeliveryUsername = "du" });
        await Refused("اطلاعات پزشک جهت ارائه خدمات پاراکلینیک وارد نشده است");
        // None of the refusals reached the loopback, so every check runs before anything is sent.
        Assert.Empty(fx.Api.Calls);
    }

    [Fact]
    public async Task Both_delivery_versions_send_the_doctors_login_and_the_para_id_by_get_post_put_and_delete()
    {
        var (clinic, doctor) = await AtClinicAsync("para-2");
        As((clinic, doctor));
        // The doctor's login at another clinic is not sent here.
        await SaveAsync(new TaminDoctorSetting { ClinicId = (await AtClinicAsync("para-x")).Clinic.Id, DoctorId = doctor.Id, ServiceDeliveryUsername = "xu", ServiceDeliveryPassword = "xp" });
        // Only this row, for the current clinic, may supply the login headers; the "xu" row saved
        // for another clinic must not.
        await SaveAsync(new TaminDoctorSetting { ClinicId = clinic.Id, DoctorId = doctor.Id, ServiceDeliveryUsername = "du", ServiceDeliveryPassword = "dp" });
        var deliver = fx.Get<IEPresTaminDeliverServiceApi>();
        var v1 = fx.Get<IEPresTaminDeliverServiceApiV1>();
        // Each entry pairs a call, reduced to its Status, with the method, path and query it must
        // produce; the paths are compared exactly as listed.
        var jobs = new (Func<Task<object>> Run, string Method, string Path, string Query)[]
        {
            (async () => (await deliver.GetParaEPrescListAsync("001", "t-1")).Status, "GET", "/api/TaminServiceDelivery/GetParaEPrescList", "?nationalCode=001&trackingCode=t-1"),
            (async () => (await deliver.CreateParPrescAsync(new TaminDeliverCreateParaClinicPresDto())).Status, "POST", "/api/TaminServiceDelivery/CreateParPresc", ""),
            (async () => (await deliver.CreatePhysioSessionAsync(new TaminApplyPhysioSessionDto())).Status, "PUT", "/api/TaminSerivceDeliveryController/CreatePhysioSession", ""),
            (async () => (await deliver.DeleteDialPresAsync(7)).Status, "DELETE", "/api/TaminServiceDelivery/DeleteDialPres/7", ""),
            (async () => (await v1.GetParaEPrescDetailAsync("r-1", "p-2")).Status, "GET", "/api/TaminSerivceDeliveryV1/GetParaEPrescDetail", "?requestId=r-1&parTypeCode=p-2"),
            (async () => (await v1.CreateLabPrescAsync(new TaminDeliverCreateParaClinicPresDtoV1())).Status, "POST", "/api/TaminSerivceDeliveryV1/CreateLabPresc", ""),
            (async () => (await v1.CreatePhysioSessionAsync(new TaminApplyPhysioSessionDto())).Status, "PUT", "/api/TaminSerivceDeliveryV1/CreatePhysioSession", ""),
            (async () => (await v1.DelEprescAsync("r-9")).Status, "DELETE", "/api/TaminSerivceDeliveryV1/DelEpresc/r-9", ""),
        };
        foreach (var (run, method, path, query) in jobs)
        {
            // Answering again before each job clears the previous job's request, which Sent needs.
            fx.Api.Answer(200, Data);
            var result = await run();
            Assert.Equal((method, path, query), (Sent.Method, Sent.Path, Sent.Query));
            // POST and PUT carry a JSON body, while the GET and DELETE bodies are empty.
            Assert.Equal(method is "POST" or "PUT", Sent.Body.StartsWith('{'));
            // Under the default settings NewAuthVersionRequired goes as "False" and the doctor's
            // delivery password is sent as a header.
            Assert.Equal(("para-2", "du", "dp", "False"), (Sent.Headers["TaminParaId"], Sent.Headers["ServiceDeliveryUsername"], Sent.Headers["ServiceDeliveryPassword"], Sent.Headers["NewAuthVersionRequired"]));
            Assert.Equal(1, result);
        }
    }

    [Fact]
    public async Task With_the_new_tamin_auth_a_doctor_sends_his_token_only_while_it_lasts()
    {
        // A second start that shares the database and loopback but sets UseNewTaminAuth to true;
        // await using disposes it when the test ends.
        await using var start = ExternalServicesFixture.Start(b =>
        {
            b.UseSetting("ConnectionStrings:VelraNoConnection", ExternalServicesFixture.Database);
            b.UseSetting("Setting:PrescribeUrl", fx.Api.Url);
            b.UseSetting("Setting:UseNewTaminAuth", "true");
        });
        var (clinic, doctor) = await AtClinicAsync("para-3");
        var request = As((clinic, doctor), start.Services);
        // The clients come from the new start so they read its setting; clients from fx would
        // still run the old auth.
        var scope = start.Services.CreateScope().ServiceProvider;
        var tamin = scope.GetRequiredService<IEPresTaminServiceApi>();
        var deliver = scope.GetRequiredService<IEPresTaminDeliverServiceApi>();
        fx.Api.Answer(200, Data);

        // Under the new auth a missing setting raises UnauthorizedException, not
        // BadRequestException.
        Assert.Equal("تنظیمات نسخه نویسی تامین اجتماعی پزشک انجام نشده است", (await Assert.ThrowsAsync<UnauthorizedException>(() => tamin.GetServices(1))).Message);
        // A token with thirty seconds left is still refused below, so the client's cutoff lies
        // beyond that margin.
        var setting = new TaminDoctorSetting { ClinicId = clinic.Id, DoctorId = doctor.Id, ServiceDeliveryUsername = "du", ServiceDeliveryPassword = "dp", AuthToken = "tk", AuthTokenExpireDate = DateTime.Now.AddSeconds(30) };
        await SaveAsync(setting);
        Assert.StartsWith("نشست پزشک", (await Assert.ThrowsAsync<UnauthorizedException>(() => tamin.GetServices(1))).Message);
        Assert.StartsWith("نشست پزشک", (await Assert.ThrowsAsync<UnauthorizedException>(() => deliver.DelEprescAsync("1"))).Message);
        Assert.Empty(fx.Api.Calls);

        // The expiry is moved through the request's own context, which belongs to the new start.
        var context = request.HttpContext.RequestServices.GetRequiredService<ApplicationDbContext>();
        context.TaminDoctorSettings.Find(setting.Id)!.AuthTokenExpireDate = DateTime.Now.AddHours(1);
        await context.SaveChangesAsync();
        await tamin.GetServices(1);
        // The prescription client sends the stored token as TaminEpresToken.
        Assert.Equal(("tk", "True"), (Sent.Headers["TaminEpresToken"], Sent.Headers["NewAuthVersionRequired"]));
        // Sent requires one call, so the calls are cleared before the delivery call.
        fx.Api.Answer(200, Data);
        await deliver.DelEprescAsync("1");
        // The delivery client sends the same token under a different header name, alongside the
        // para id, and drops the password header.
        Assert.Equal(("tk", "para-3", "True"), (Sent.Headers["TaminParaClinicToken"], Sent.Headers["TaminParaId"], Sent.Headers["NewAuthVersionRequired"]));
        Assert.False(Sent.Headers.ContainsKey("ServiceDeliveryPassword"));

        // The metric check is sent without the doctor's token.
        fx.Api.Answer(200, Data);
        // Only the current request's path changes and the same client instance is reused, so the
        // client reads the path on each call.
        request.Path = "/api/TaminInsurance/HastMetric";
        await tamin.GetServices(1);
        Assert.False(Sent.Headers.ContainsKey("TaminEpresToken"));
    }

    [Fact]
    public async Task Tamin_prescription_calls_post_without_a_body_or_get_with_a_query_under_the_base_headers()
    {
        // A center request with no doctor header and no clinic claim: only the base headers from
        // the token apply.
        fx.AsRequest("Bearer " + fx.Get<IJwtService>().CreateCenterToken(new BaseCenterDto { CenterId = "c-6", ClinicId = 1 }).Token);
        var tamin = fx.Get<IEPresTaminServiceApi>();

        fx.Api.Answer(200, """{"data":{"list":[1]}}""");
        var services = await tamin.GetServices(4);
        // The id goes into the path, the body is empty and CenterId comes from the token's center.
        Assert.Equal(("POST", "/api/Tamin/GetServices/4", "", "c-6"), (Sent.Method, Sent.Path, Sent.Body, Sent.Headers["CenterId"]));
        Assert.Contains("list", services!.ToString());

        fx.Api.Answer(200, """{"data":"3"}""");
        // The returned value is the inner data value as text.
        Assert.Equal("3", (await tamin.FindNoteReferral("001", "d-2", "t-3"))!.ToString());
        Assert.Equal(("GET", "/api/Tamin/FindNoteReferral", "?nationalCode=001&docId=d-2&trackingCode=t-3"), (Sent.Method, Sent.Path, Sent.Query));
        // Under the default settings no doctor token is added.
        Assert.False(Sent.Headers.ContainsKey("TaminEpresToken"));
    }

    [Fact]
    public async Task An_armed_forces_call_carries_the_doctors_session_except_on_the_login_steps()
    {
        var armed = fx.Get<IEpresArmedForcesService>();
        As(await AtClinicAsync("p", cid: null));
        // A clinic with no ArmedForcesDoctorSetting for this doctor is refused before anything is
        // sent.
        Assert.Equal("تنظیمات بیمه نیروهای مسلح پزشک انجام نشده است", (await Assert.ThrowsAsync<BadRequestException>(() => armed.GetCaptchaAsync(new()))).Message);

        var (clinic, doctor) = await AtClinicAsync("p", cid: null);
        As((clinic, doctor));
        await SaveAsync(new ArmedForcesDoctorSetting { ClinicId = clinic.Id, DoctorId = doctor.Id, Username = "u", Password = "p", RequestId = "rq", AccessToken = "tk", SessionId = "ss" });
        // With the setting saved but the clinic's Cid null, the refusal moves on to the missing
        // center id.
        Assert.Equal("شناسه مرکز وارد نشده است", (await Assert.ThrowsAsync<BadRequestException>(() => armed.GetCaptchaAsync(new()))).Message);

        (clinic, doctor) = await AtClinicAsync("p", cid: "cid-1");
        var request = As((clinic, doctor));
        await SaveAsync(new ArmedForcesDoctorSetting { ClinicId = clinic.Id, DoctorId = doctor.Id, Username = "u", Password = "p", RequestId = "rq", AccessToken = "tk", SessionId = "ss" });
        // The current request path decides which session headers are sent: none on SendOtp, only
        // requestId on LoginWithPassword, all three otherwise. Sent.Path stays CheckEligible, so
        // the called operation does not.
        foreach (var (path, sent) in new[] { ("/api/ArmedForces/SendOtp", ""), ("/api/ArmedForces/LoginWithPassword", "rq"), ("/api/ArmedForces/CheckEligible", "rq tk ss") })
        {
            request.Path = path;
            fx.Api.Answer(200, """{"data":[{}]}""");
            Assert.Single(await armed.CheckEligibleAsync(new ArmedForcesEligibleDto.Request()));
            // The headers that are present are joined in a fixed order, for example "rq tk ss"
            // when all three are there.
            var headers = new[] { "requestId", "Token", "sessionId" }.Where(Sent.Headers.ContainsKey).Select(h => Sent.Headers[h]);
            Assert.Equal((sent, "/api/ArmedForces/CheckEligible"), (string.Join(' ', headers), Sent.Path));
            // workStationId is sent on every one of these paths.
            Assert.NotEmpty(Sent.Headers["workStationId"]);
        }

        // A throttled check returns the captchas the insurer asks for, or throws them where a typed answer is due.
        fx.Api.Answer(429, """{"errors":["{\"data\":[{\"captcha\":\"c-1\"}]}"]}""");
        // The 429 body carries its captcha list as a JSON string inside errors, which the dynamic
        // call parses and returns.
        var captchas = (List<CaptchaItem>)await armed.CheckEligibleDynamicAsync(new ArmedForcesEligibleDto.Request());
        Assert.Equal("c-1", captchas.Single().Captcha);
        Assert.Contains("c-1", (await Assert.ThrowsAsync<BadRequestException>(() => armed.CheckEligibleAsync(new ArmedForcesEligibleDto.Request()))).Message);
    }

    [Fact]
    public async Task Every_delivery_job_of_either_version_calls_its_own_operation()
    {
        var (clinic, doctor) = await AtClinicAsync("para-4");
        As((clinic, doctor));
        await SaveAsync(new TaminDoctorSetting { ClinicId = clinic.Id, DoctorId = doctor.Id, ServiceDeliveryUsername = "du", ServiceDeliveryPassword = "dp" });
        // Every method of each delivery interface is called through reflection with Job.Arguments:
        // "a0", "a1" for text, 4 for numbers and new objects otherwise.
        foreach (var (contract, service) in new (Type, object)[] { (typeof(IEPresTaminDeliverServiceApi), fx.Get<IEPresTaminDeliverServiceApi>()), (typeof(IEPresTaminDeliverServiceApiV1), fx.Get<IEPresTaminDeliverServiceApiV1>()) })
            foreach (var job in contract.GetMethods())
            {
                fx.Api.Answer(200, Data);
                var arguments = Job.Arguments(job);
                Assert.NotNull(await Job.RunAsync(service, job, arguments));

                // A path such as "/api/X/DelEpresc/a0" splits into "", "api", "X", "DelEpresc",
                // "a0", so index 3 is the operation and the rest are route values.
                var path = Sent.Path.Split('/');
                Assert.Equal(job.Name[..^"Async".Length], path[3]);
                // Only the int arguments become route segments, except that methods starting with
                // "Del" put all their arguments there; for example DeleteDialPresAsync(4) must end
                // in "/4".
                Assert.Equal(arguments.Where(a => a is int || job.Name.StartsWith("Del")).Select(a => a.ToString()), path.Skip(4));
                Assert.Equal(("para-4", "du"), (Sent.Headers["TaminParaId"], Sent.Headers["ServiceDeliveryUsername"]));
            }
    }

    [Fact]
    public async Task Every_armed_forces_job_posts_to_its_operation_with_the_doctors_session()
    {
        var (clinic, doctor) = await AtClinicAsync("p", cid: "cid-2");
        As((clinic, doctor));
        await SaveAsync(new ArmedForcesDoctorSetting { ClinicId = clinic.Id, DoctorId = doctor.Id, Username = "u", Password = "p", RequestId = "rq", AccessToken = "tk", SessionId = "ss" });
        var armed = fx.Get<IEpresArmedForcesService>();
        // The operations whose path does not follow the method name: one keyed by method name, one
        // keyed by the type that declares the parameter's DTO.
        var operations = new Dictionary<string, string>
        {
            [nameof(IEpresArmedForcesService.CheckEligibleDynamicAsync)] = "CheckEligible",
            [nameof(ArmedForcesDeleteUploadedDocumentFileDto)] = "DeleteUploadedDocument",
        };
        // Only one-parameter methods are run here; UpdateArmedForcesServices takes none and is
        // checked after the loop.
        foreach (var job in typeof(IEpresArmedForcesService).GetMethods().Where(m => m.GetParameters().Length == 1))
        {
            var result = job.ReturnType.GetGenericArguments()[0];
            // The reply follows T in Task<T>. A plain T gets an object, a generic T of string gets
            // ["s"] and any other generic T gets [{}], so each result deserializes to something
            // non-null.
            var answer = !result.IsGenericType ? """{"data":{}}""" : result.GetGenericArguments()[0] == typeof(string) ? """{"data":["s"]}""" : """{"data":[{}]}""";
            fx.Api.Answer(200, answer);
            Assert.NotNull(await Job.RunAsync(armed, job, Job.Arguments(job)));

            // The lookup tries the method name, then the parameter's declaring type, and falls
            // back to the name minus "Async". For ArmedForcesEligibleDto.Request the declaring
            // type is ArmedForcesEligibleDto, which is not mapped, so the fallback applies.
            var operation = operations.GetValueOrDefault(job.Name) ?? operations.GetValueOrDefault(job.GetParameters()[0].ParameterType.DeclaringType?.Name ?? "") ?? job.Name[..^"Async".Length];
            Assert.Equal(("POST", "/api/ArmedForces/" + operation), (Sent.Method, Sent.Path));
            // Every one-parameter job carries the saved requestId, Token and sessionId.
            Assert.Equal(("rq", "tk", "ss"), (Sent.Headers["requestId"], Sent.Headers["Token"], Sent.Headers["sessionId"]));
        }

        fx.Api.Answer(200, """{"data":{"list":[]}}""");
        Assert.NotNull(await armed.UpdateArmedForcesServices());
        // This call goes under /api/drugs instead of /api/ArmedForces.
        Assert.Equal("/api/drugs/UpdateArmedForcesServicesFromApi/00000000-0000-0000-0000-000000000000", Sent.Path);
    }
}
