using VelraNo.Shared.Common;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.SalamatUi;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.I9;

/// <summary>The doctor's Salamat session, kept for the day in the doctor's setting.</summary>
[Collection("I9")]
public class SalamatUiServiceTests(I9Fixture fx)
{
    [Fact]
    public async Task A_session_of_today_is_reused_and_a_forced_two_step_login_keeps_its_session_without_the_date()
    {
        var context = fx.Get<ApplicationDbContext>();
        var clinic = new Clinic { Name = "salamat", UniqeId = Guid.NewGuid(), City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } } };
        var doctor = new Doctor { MedicalSystemCode = "91", User = new User(), Expertise = new Expertise { Title = "e" } };
        var setting = new SalamatDoctorSetting { Clinic = clinic, Doctor = doctor, DoctorUsername = "dr", DoctorPassword = "pw", DoctorSession = "old", SessionCreateDate = DateTime.Today };
        context.Add(setting);
        await context.SaveChangesAsync();
        fx.AsRequest("Bearer " + fx.Get<IJwtService>().CreateCenterToken(new BaseCenterDto { CenterId = "c-9", ClinicId = clinic.Id }).Token);
        fx.Get<IHttpContextAccessor>().HttpContext!.User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(CustomClaimTypes.ClinicId, clinic.Id.ToString())]));
        var service = fx.Get<ISalamatUiService>();
        fx.Api.Answer(200, """{"data":{"resCode":0,"info":{"isTwoStep":true,"sessionId":"s-2"}}}""");

        Assert.Equal("old", (await service.GetDoctorSessionAsync(new GetDoctorSessionDto(), doctor.Id)).Session);
        Assert.Empty(fx.Api.Calls);

        var forced = await service.GetDoctorSessionAsync(new GetDoctorSessionDto { ForceUpdate = true }, doctor.Id);

        Assert.Equal(("s-2", true), (forced.Session, forced.IsTwoStep));
        Assert.Contains("\"cpartyUsername\":\"dr\"", fx.Api.Calls.Single().Body);
    }
}
