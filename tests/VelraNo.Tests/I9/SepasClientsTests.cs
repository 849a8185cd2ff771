using VelraNo.Shared.Common;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.Ditas.Dtos;
using VelraNo.Application.ExternalServices.EPresServiceApi;
using VelraNo.Application.ExternalServices.Salamat.SalamatModels.dto;
using VelraNo.Application.ExternalServices.Tamin.TaminModels.dto;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Domain.Entities.Sepas;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.I9;

/// <summary>The Salamat and Ditas clients of the e-prescription service.</summary>
[Collection("I9")]
public class SepasClientsTests(I9Fixture fx)
{
    [Fact]
    public async Task CreateCPartySession_posts_the_login_and_returns_the_inner_envelope()
    {
        fx.AsRequest("Bearer " + fx.Get<IJwtService>().CreateCenterToken(new BaseCenterDto { CenterId = "c-1", ClinicId = 1 }).Token);
        fx.Api.Answer(200, """{"data":{"resCode":0,"info":{"isTwoStep":true,"sessionId":"s-7"}}}""");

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

        Assert.Equal("<html>bill</html>", await fx.Get<IEPresSalamtServiceApi>().PrintBill(new SalamatPrintBillDto()));
        Assert.Equal(("POST", "/api/Salamat/PrintBill"), (fx.Api.Calls.Single().Method, fx.Api.Calls.Single().Path));
    }

    [Fact]
    public async Task RegisterPrescription_posts_to_the_tamin_path_and_returns_the_inner_answer()
    {
        fx.AsRequest("Bearer " + fx.Get<IJwtService>().CreateCenterToken(new BaseCenterDto { CenterId = "c-3", ClinicId = 1 }).Token);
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
        context.Add(clinic);
        await context.SaveChangesAsync();
        context.Add(new SepasPackage { ClinicId = clinic.Id, ServiceId = "SimpleHasMetric", Pid = "pid-1" });
        await context.SaveChangesAsync();
        fx.AsRequest("Bearer " + fx.Get<IJwtService>().CreateCenterToken(new BaseCenterDto { CenterId = "c-2", ClinicId = clinic.Id }).Token);
        fx.Get<IHttpContextAccessor>().HttpContext!.User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(CustomClaimTypes.ClinicId, clinic.Id.ToString())]));
        var ditas = fx.Get<IEPresDitasServiceApi>();

        var incomplete = await Assert.ThrowsAsync<BadRequestException>(() => ditas.HasMetric(new DitasSimpleHasMetricRequestDto()));
        Assert.Equal("تنظیمات  سپاس ناقص است ", incomplete.Message);

        clinic.SepasSetting.Password = "p";
        await context.SaveChangesAsync();
        fx.Api.Answer(200, """{"data":{}}""");
        await ditas.HasMetric(new DitasSimpleHasMetricRequestDto());
        var call = fx.Api.Calls.Single();
        Assert.Equal(("/api/Ditas/HasMetric", "pid-1", "auth-1", "dTpw"), (call.Path, call.Headers["x-pid"], call.Headers["x-authCode"], call.Headers["x-credentials"]));

        // A request without a service id is looked up as CisOperationalMode, which this center lacks.
        var noPackage = await Assert.ThrowsAsync<BadRequestException>(() => ditas.GetProviderScheduling(new DitasGetProviderSchedulingRequest()));
        Assert.Equal("PID سرویس مورد نظر در این مرکز به ثبت نرسیده است", noPackage.Message);
    }
}
