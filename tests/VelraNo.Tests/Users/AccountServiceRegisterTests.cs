/*
 * Runs first sign-in registration against a fresh fixture and a local HTTP server standing for the
 * bus. The login path is given a fixed token reply, and the profile is set as the server's answer.
 * The secretary case checks the saved user: the user name trimmed and lower-cased, the mobile
 * rewritten to a leading 0, and links to a department and to the seeded role. The doctor and
 * assistant cases must be refused with a message containing the given text, and no user may be
 * left behind.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.Users;

/// <summary>A person known to the municipality's login service is registered on first sign-in (RegisterDoctorAssistantSecretary).</summary>
public class AccountServiceRegisterTests
{
    /// <summary>The job takes the first clinic and department it finds, so it runs on a database holding only this test's center.</summary>
    private sealed class OwnDatabase() : GroupFixture("velrano_users_register");

    /// <summary>
    /// Runs the job on a database holding one clinic with one department (and a role and an
    /// expertise), in a request from this machine, against a login service that gives this profile.
    /// </summary>
    private static async Task SignInAsync(string profile, Func<IServiceScope, Loopback, Task> job)
    {
        // The fixture is made per call rather than shared, and it is initialized before its
        // factory or SaveAsync are used.
        var fixture = new OwnDatabase();
        await fixture.InitializeAsync();
        // await using disposes the fixture's factory when the job has finished.
        await using var _ = fixture.Factory;
        var clinic = await fixture.SaveAsync(new Clinic { Name = "register", UniqeId = Guid.NewGuid(), City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } } });
        await fixture.SaveAsync(new Department { Title = "register", ClinicId = clinic.Id });
        // The fixed role id lets the secretary case look up the role link by 880101.
        await fixture.SaveAsync(new Role { Id = 880101, Name = "register", DisplayName = "register" });
        await fixture.SaveAsync(new Expertise { Title = "General" });
        // The local server is started before its Url is placed in EvraFen:EsbBaseUrl below.
        await using var esb = new Loopback();
        await esb.StartAsync();
        esb.Fixed["/API/AM/Public/v1/Token/Login"] = (200, """{"Token":"t"}""");
        esb.Answer(200, profile);
        // Only the bus base URL is overridden; the derived factory and its scope are disposed when
        // the method ends.
        using var factory = fixture.Factory.WithWebHostBuilder(b => b.UseSetting("EvraFen:EsbBaseUrl", esb.Url));
        using var scope = factory.Services.CreateScope();
        var request = new DefaultHttpContext();
        // The request carries no user; only its remote address is set, to loopback.
        request.Connection.RemoteIpAddress = IPAddress.Loopback;
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = request;
        await job(scope, esb);
    }

    [Fact]
    public Task A_secretary_is_registered_from_the_bus_profile_as_a_secretary_of_the_first_department_with_every_role() =>
        SignInAsync("""{"NationalCode":"0012345678","FirstName":"Ali","LastName":"Rad","MobileNumber":"+989121234567","BirthDate":"1990-01-02"}""", async (scope, esb) =>
        {
            // The user name is passed with spaces and capitals, but the lookup below finds it as
            // reg-ali.
            await scope.ServiceProvider.GetRequiredService<IAccountService>().LoginAsync(" Reg-Ali ", AppUserType.Secretary);

            var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
            var user = await context.Users.AsNoTracking().SingleAsync(x => x.UserName == "reg-ali");
            var userId = user.Id;
            // The mobile +989121234567 is stored as 09121234567, with the +98 prefix replaced by
            // 0; the profile's BirthDate 1990-01-02 is stored as a date.
            Assert.Equal(("reg-ali", "09121234567", "Ali", new DateTime(1990, 1, 2)), (user.UserName, user.Mobile, user.FirstName, user.BirthDate));
            Assert.True(await context.SecretaryDepartments.AnyAsync(x => x.SecretaryId == userId));
            Assert.True(await context.UserRoles.AnyAsync(x => x.UserId == userId && x.RoleId == 880101));
            // The last request the server received must be the profile lookup by user name.
            Assert.Equal("/api/CAS/GetProfileByUsername", esb.Calls.Last().Path);
        });

    [Theory]
    [InlineData(AppUserType.Doctor, "لایسنس")]
    [InlineData(AppUserType.Assistant, "لایسنس")]
    public Task A_doctor_or_assistant_is_registered_in_one_transaction_that_refuses_them_here_and_keeps_nothing(AppUserType type, string refusal) =>
        SignInAsync("""{"NationalCode":"0012345679","FirstName":"Reza","LastName":"Amini","MobileNumber":"+989121234568","BirthDate":"1990-01-02"}""", async (scope, _) =>
        {
            // Even with a valid profile, login for a doctor or an assistant throws
            // BadRequestException.
            var refused = await Assert.ThrowsAsync<BadRequestException>(() => scope.ServiceProvider.GetRequiredService<IAccountService>().LoginAsync("reg-reza", type));

            Assert.Contains(refusal, refused.Message);
            // No user row with this name exists afterward, so nothing written before the refusal
            // persisted.
            Assert.False(await scope.ServiceProvider.GetRequiredService<ApplicationDbContext>().Users.AnyAsync(x => x.UserName == "reg-reza"));
        });
}
