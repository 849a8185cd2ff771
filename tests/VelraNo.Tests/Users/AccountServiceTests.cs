/*
 * Exercises the account services against the host built by the Users collection's fixture. Each
 * test saves its own rows through the fixture and opens a scope acting as a chosen user. It
 * resolves IAccountService, or the sign-on, panel or user service, from that scope, then checks
 * both the returned values and the rows read back through the fixture's context with AsNoTracking.
 * Tests that reach an outside server start a Loopback server, point the host's setting at its Url
 * through WithWebHostBuilder, script its reply with Answer and inspect the requests it recorded in
 * Calls.
 */
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Responses.Automation;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.EvraFen;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;
using VelraNo.Tests.ExternalServices;

namespace VelraNo.Tests.Users;

/// <summary>
/// xUnit gives every test in the "Users" collection one shared fixture instance, so rows saved by
/// one test stay visible to the others; each test therefore uses its own user names, codes and
/// clinics.
/// </summary>
[Collection("Users")]
public class AccountServiceTests(UsersFixture fixture)
{
    [Fact]
    public async Task A_user_changes_the_password_only_with_the_current_one_and_logs_in_with_the_new_one_only()
    {
        // The old password is written with CreateSha256Hash so ChangePasswordAsync has a real
        // current password to compare OldPassword against.
        var user = await fixture.SaveAsync(new User { UserName = "acc1", Password = "old".CreateSha256Hash(), UserTypes = [new UserType { UserTypeId = AppUserType.SuperAdmin }] });
        // The scope acts as this user; the DTO carries no user id, so the scope is what tells the
        // service whose password to change.
        using var scope = fixture.Scope(user.Id);
        var service = scope.ServiceProvider.GetRequiredService<IAccountService>();

        // The wrong current password is refused first, and the later success with "old" shows the
        // refused attempt left the stored password untouched.
        await Assert.ThrowsAsync<BadRequestException>(() => service.ChangePasswordAsync(new ChangePasswordDto { OldPassword = "wrong", NewPassword = "new" }));
        await service.ChangePasswordAsync(new ChangePasswordDto { OldPassword = "old", NewPassword = "new" });

        // A fresh AsNoTracking read shows what was saved in the database, not an entity object the
        // service may still hold.
        var saved = await fixture.Context(scope).Users.AsNoTracking().SingleAsync(x => x.Id == user.Id);
        // VerifyPassword is used rather than string equality because the stored value need not
        // match any fixed hash of "new", as the next test shows.
        Assert.True("new".VerifyPassword(saved.Password));
        // "ACC1" against the saved "acc1" shows user names match without regard to case, while the
        // replaced password "old" now fails.
        await Assert.ThrowsAsync<BadRequestException>(() => service.LoginAsync(new LoginDto { Username = "ACC1", Password = "old" }));

        // A successful login returns a non-empty token and stamps LastLogin, read back from the
        // database two lines below.
        var login = await service.LoginAsync(new LoginDto { Username = "ACC1", Password = "new" });
        Assert.False(string.IsNullOrEmpty(login.Token.Token));
        Assert.NotNull((await fixture.Context(scope).Users.AsNoTracking().SingleAsync(x => x.Id == user.Id)).LastLogin);
    }

    [Fact]
    public async Task One_password_set_for_two_users_is_stored_as_two_values_and_both_log_in_as_does_a_user_stored_as_plain_sha256()
    {
        // The password here is the upper-case hex of a bare SHA-256 over the UTF-8 bytes, so the
        // final login must accept a value written this way next to values written by
        // ResetPasswordAsync.
        var legacy = await fixture.SaveAsync(new User { UserName = "acc-sha", Password = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("same"))), UserTypes = [new UserType { UserTypeId = AppUserType.SuperAdmin }] });
        // These users start with no password and a confirm code valid for five minutes, which
        // ResetPasswordAsync needs to set one.
        foreach (var name in new[] { "acc-salt1", "acc-salt2" })
            await fixture.SaveAsync(new User { UserName = name, ConfirmCode = "1234", ConfirmCodeExpireDate = DateTime.Now.AddMinutes(5), UserTypes = [new UserType { UserTypeId = AppUserType.SuperAdmin }] });
        using var scope = fixture.Scope(legacy.Id);
        var service = scope.ServiceProvider.GetRequiredService<IAccountService>();

        foreach (var name in new[] { "acc-salt1", "acc-salt2" })
            await service.ResetPasswordAsync(new ResetPasswordDto { Username = name, ConfirmCode = "1234", NewPassword = "same" });

        // The "acc-salt" prefix is used by no other user in this class, so the filter picks
        // exactly the two reset users.
        var stored = await fixture.Context(scope).Users.AsNoTracking().Where(x => x.UserName.StartsWith("acc-salt")).Select(x => x.Password).ToListAsync();
        // One password stored as two different values means stored passwords can't be compared
        // with each other; each login below has to verify against its own value.
        Assert.NotEqual(stored[0], stored[1]);
        // All three users log in with "same": the two reset ones and the one stored as plain
        // SHA-256 hex.
        foreach (var name in new[] { "acc-salt1", "acc-salt2", "acc-sha" })
            Assert.False(string.IsNullOrEmpty((await service.LoginAsync(new LoginDto { Username = name, Password = "same" })).Token.Token));
    }

    [Fact]
    public async Task A_secretary_logs_in_with_its_name_and_the_doctors_it_works_for_by_name_and_expertise()
    {
        // The secretary is tied to this department, and each doctor below is tied both to the same
        // department and directly to the secretary.
        var department = await fixture.SaveAsync(new Department { Title = "login" });
        var user = await fixture.SaveAsync(new User { UserName = "acc-sec", FirstName = "Sima", LastName = "Rad", Password = "p".CreateSha256Hash(), UserTypes = [new UserType { UserTypeId = AppUserType.Secretary }] });
        await fixture.SaveAsync(new SecretaryDepartment { SecretaryId = user.Id, DepartmentId = department.Id });
        foreach (var (first, code) in new[] { ("Reza", "ls1"), ("Nima", "ls2") })
        {
            // Each doctor gets its own nested user and expertise row, so both carry the title
            // "heart" through separate rows.
            var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = code, User = new User { FirstName = first, LastName = "Kia" }, Expertise = new Expertise { Title = "heart" } });
            await fixture.SaveAsync(new DoctorDepartment { DoctorId = doctor.Id, DepartmentId = department.Id });
            await fixture.SaveAsync(new DoctorsSecretary { DoctorId = doctor.Id, SecretaryId = user.Id });
        }
        using var scope = fixture.Scope(user.Id);

        var login = await scope.ServiceProvider.GetRequiredService<IAccountService>().LoginAsync(new LoginDto { Username = "acc-sec", Password = "p" });

        Assert.Equal(("Sima", "Rad"), (login.UserInfo.FirstName, login.UserInfo.LastName));
        // Ordering by first name fixes the comparison order whatever order the service returns
        // doctors in.
        Assert.Equal([("Nima", "Kia", "ls2", "heart"), ("Reza", "Kia", "ls1", "heart")], login.AvailableDoctors.OrderBy(x => x.UserFirstName)
            .Select(x => (x.UserFirstName, x.UserLastName, x.MedicalSystemCode, x.ExpertiseTitle)));
    }

    [Fact]
    public async Task A_super_admin_gets_a_token_for_a_clinic_only_under_a_type_the_user_has()
    {
        // The user holds only the SuperAdmin type, which decides which of the two token requests
        // below succeeds.
        var clinic = await fixture.ClinicAsync("center token");
        var user = await fixture.SaveAsync(new User { UserName = "acc2", UserTypes = [new UserType { UserTypeId = AppUserType.SuperAdmin }] });
        using var scope = fixture.Scope(user.Id);
        // A bearer header is put on the scope's request so the token call runs as it would in a
        // logged-in request.
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext.Request.Headers.Authorization = "Bearer login-token";
        var service = scope.ServiceProvider.GetRequiredService<IAccountService>();

        // Entering the clinic as Doctor, a type the user lacks, is refused; SuperAdmin, which the
        // user has, succeeds.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetCenterTokenAsync(new LogInToCenterRequestDto { UserType = AppUserType.Doctor, ClinicId = clinic.Id }));
        var token = await service.GetCenterTokenAsync(new LogInToCenterRequestDto { UserType = AppUserType.SuperAdmin, ClinicId = clinic.Id });

        Assert.False(string.IsNullOrEmpty(token.Token));
        // The type the user entered the center under is what the center's requests are served as.
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext.Request.Headers.Authorization = "Bearer " + token.Token;
        // CurrentUserTypeId is resolved after the header swap, so it reads the type from the new
        // center token.
        Assert.Equal(AppUserType.SuperAdmin, scope.ServiceProvider.GetRequiredService<IUserService>().CurrentUserTypeId());
    }

    [Fact]
    public async Task A_single_sign_on_ticket_is_checked_with_the_login_server_before_the_local_login()
    {
        // The Loopback server plays the sign-on server; WithWebHostBuilder builds a separate host
        // whose EvraFen:AuthBaseUrl points at it, and disposing the factory drops that host.
        await using var cas = new Loopback();
        await cas.StartAsync();
        using var factory = fixture.Factory.WithWebHostBuilder(b => b.UseSetting("EvraFen:AuthBaseUrl", cas.Url));
        using var scope = factory.Services.CreateScope();
        // A bare DefaultHttpContext with a loopback remote address serves as the incoming request;
        // it carries no user claims.
        var request = new DefaultHttpContext();
        request.Connection.RemoteIpAddress = System.Net.IPAddress.Loopback;
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = request;
        var service = scope.ServiceProvider.GetRequiredService<IEvraFenAccountService>();
        // The given service URL, query included, is URL-encoded whole into the service parameter;
        // "/login" and "/Logout" differ in case exactly as asserted.
        Assert.Equal(cas.Url + "/login?service=" + HttpUtility.UrlEncode("https://c/b?a=1"), service.GetSSoLoginRedirectUrl("https://c/b?a=1"));
        Assert.Equal(cas.Url + "/Logout?service=" + HttpUtility.UrlEncode("https://c/b?a=1"), service.GetSSoLogOutRedirectUrl("https://c/b?a=1"));

        // The failure arrives with status 200, so the refusal must come from reading the JSON
        // body, not from the status code.
        cas.Answer(200, """{"serviceResponse":{"authenticationFailure":{"code":"INVALID_TICKET"}}}""");
        await Assert.ThrowsAsync<BadRequestException>(() => service.LoginAsync("ST-1", "https://c/b"));
        // The recorded call shows the ticket check goes to /cas/serviceValidate with the service
        // URL encoded in lower-case hex, the ticket, and JSON format requested.
        Assert.Equal(("/cas/serviceValidate", "?service=https%3a%2f%2fc%2fb&ticket=ST-1&format=JSON"), (cas.Calls[0].Path, cas.Calls[0].Query));

        // The server accepts the ticket for " NoSuchUser "; the name is trimmed and lower-cased
        // before the local lookup, and the refusal message names the user that was not found.
        cas.Answer(200, """{"serviceResponse":{"authenticationSuccess":{"user":" NoSuchUser "}}}""");
        var refused = await Assert.ThrowsAsync<BadRequestException>(() => service.LoginAsync("ST-2", "https://c/b"));
        Assert.Contains("nosuchuser", refused.Message);
    }

    [Fact]
    public async Task A_super_admin_or_manager_sets_another_users_name_and_password_and_a_taken_name_is_refused()
    {
        // The acting user is a Manager; the target has no type and later acts as a plain user.
        var manager = await fixture.SaveAsync(new User { UserName = "acc-manager", UserTypes = [new UserType { UserTypeId = AppUserType.Manager }] });
        var user = await fixture.SaveAsync(new User { UserName = "acc-old" });
        using var scope = fixture.Scope(manager.Id);
        var service = scope.ServiceProvider.GetRequiredService<IAccountService>();

        // The padded, mixed-case name is saved trimmed and lower-cased, and the password is stored
        // in a form VerifyPassword accepts.
        await service.UpdateAccountInfoAsync(new ChangeUserPasswordDto { UserId = user.Id, Username = " ACC-New ", Password = "pw" });

        var saved = await fixture.Context(scope).Users.AsNoTracking().SingleAsync(x => x.Id == user.Id);
        Assert.Equal(("acc-new", true), (saved.UserName, "pw".VerifyPassword(saved.Password)));
        // Taking a name another user already holds is refused, as is int.MaxValue, an id no row
        // saved here has.
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateAccountInfoAsync(new ChangeUserPasswordDto { UserId = user.Id, Username = "acc-manager", Password = "pw" }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateAccountInfoAsync(new ChangeUserPasswordDto { UserId = int.MaxValue, Username = "x", Password = "pw" }));
        // A scope acting as the type-less user tries to change the manager's account and is
        // refused.
        using var plain = fixture.Scope(user.Id);
        await Assert.ThrowsAsync<BadRequestException>(() => plain.ServiceProvider.GetRequiredService<IAccountService>()
            .UpdateAccountInfoAsync(new ChangeUserPasswordDto { UserId = manager.Id, Username = "mine", Password = "pw" }));
    }

    [Fact]
    public async Task A_password_is_reset_only_with_the_users_confirm_code_before_it_expires()
    {
        // Both users share the code "1234" and differ only in expiry, five minutes ahead versus
        // one minute past, so the second refusal below comes from the date alone.
        var user = await fixture.SaveAsync(new User { UserName = "acc-reset", ConfirmCode = "1234", ConfirmCodeExpireDate = DateTime.Now.AddMinutes(5) });
        var late = await fixture.SaveAsync(new User { UserName = "acc-late", ConfirmCode = "1234", ConfirmCodeExpireDate = DateTime.Now.AddMinutes(-1) });
        // No user id is given, yet the reset below succeeds: it is checked by user name and code,
        // not by the caller.
        using var scope = fixture.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IAccountService>();

        // The three refusals cover a wrong code, an expired code and an unknown user name, in that
        // order.
        await Assert.ThrowsAsync<BadRequestException>(() => service.ResetPasswordAsync(new ResetPasswordDto { Username = "acc-reset", ConfirmCode = "9999", NewPassword = "n" }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.ResetPasswordAsync(new ResetPasswordDto { Username = "acc-late", ConfirmCode = "1234", NewPassword = "n" }));
        await Assert.ThrowsAsync<BadRequestException>(() => service.ResetPasswordAsync(new ResetPasswordDto { Username = "acc-nobody", ConfirmCode = "1234", NewPassword = "n" }));
        // The padded upper-case name still finds "acc-reset", so names are matched trimmed and
        // without regard to case.
        await service.ResetPasswordAsync(new ResetPasswordDto { Username = " ACC-RESET ", ConfirmCode = "1234", NewPassword = "n" });

        Assert.True("n".VerifyPassword((await fixture.Context(scope).Users.AsNoTracking().SingleAsync(x => x.Id == user.Id)).Password));
        // The expired user's Password is still null, so the refused reset wrote nothing.
        Assert.Null((await fixture.Context(scope).Users.AsNoTracking().SingleAsync(x => x.Id == late.Id)).Password);
    }

    [Fact]
    public async Task A_logout_is_logged_with_the_doctor_or_patient_it_was()
    {
        var clinic = await fixture.ClinicAsync("logout");
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "out", User = new User(), Expertise = new Expertise { Title = "e" } });
        var patient = await fixture.SaveAsync(new Patient { User = new User() });
        // Each logout runs in a scope acting as that user in the clinic and passes UserType, which
        // lets the log row name the doctor or the patient.
        using (var doctors = fixture.Scope(doctor.UserId, clinic.Id))
            await doctors.ServiceProvider.GetRequiredService<IAccountService>().LogOutAsync(new LogOutDto { UserId = doctor.UserId, ClinicId = clinic.Id, UserType = AppUserType.Doctor });
        using var scope = fixture.Scope(patient.UserId, clinic.Id);
        await scope.ServiceProvider.GetRequiredService<IAccountService>().LogOutAsync(new LogOutDto { UserId = patient.UserId, ClinicId = clinic.Id, UserType = AppUserType.Patient });

        // Filtering by this test's clinic and the Logout type isolates exactly the two rows
        // written here.
        var logs = await fixture.Context(scope).History.AsNoTracking().Where(x => x.ClinicId == clinic.Id && x.LogType == PrilalorLogType.Logout).ToListAsync();
        Assert.Equal(2, logs.Count);
        Assert.Contains(logs, x => x.DoctorId == doctor.Id);
        Assert.Contains(logs, x => x.PatientId == patient.Id);
    }

    [Fact]
    public async Task A_doctors_automation_token_comes_from_the_automation_server_with_the_doctors_credentials()
    {
        // The doctor saved as bare has no automation credentials; the other has AutomationUsername
        // and AutomationPassword, which the token request is expected to send.
        var bare = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "auto-0", User = new User(), Expertise = new Expertise { Title = "e" } });
        var doctor = await fixture.SaveAsync(new Doctor { MedicalSystemCode = "auto-1", User = new User(), Expertise = new Expertise { Title = "e" }, AutomationUsername = "dr", AutomationPassword = "pw" });
        await using var automation = new Loopback();
        await automation.StartAsync();
        using var factory = fixture.Factory.WithWebHostBuilder(b => b.UseSetting("Setting:AutomationBaseUrl", automation.Url));
        using var scope = factory.Services.CreateScope();
        // A bare DefaultHttpContext with no user is enough for GetAutomationTokenAsync.
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext();
        var service = scope.ServiceProvider.GetRequiredService<IAccountService>();
        // The scripted reply hands back the token the first assertion expects.
        automation.Answer(200, """{"token":"auto-token"}""");

        Assert.Equal("auto-token", await service.GetAutomationTokenAsync(new GetAutomationTokenDto { DoctorId = doctor.Id }));
        // Single() also proves exactly one request was made, to /account/login, with the doctor's
        // AutomationUsername in its JSON body.
        Assert.Equal("/account/login", automation.Calls.Single().Path);
        Assert.Contains("\"dr\"", automation.Calls.Single().Body);
        // The doctor without credentials is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetAutomationTokenAsync(new GetAutomationTokenDto { DoctorId = bare.Id }));
        // Once the server answers 401, the same doctor's request becomes a BadRequestException
        // instead of an empty token.
        automation.Answer(401, "");
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetAutomationTokenAsync(new GetAutomationTokenDto { DoctorId = doctor.Id }));
    }

    [Fact]
    public async Task A_patient_signs_in_to_the_panel_as_the_patient_of_the_national_code_when_two_share_a_phone()
    {
        // Two patients share one SMS phone, so the phone alone cannot pick a patient.
        const string mobile = "09135550001";
        await fixture.SaveAsync(new Patient { SmsPhone = mobile, User = new User { NationalCode = "5550000011" } });
        var second = await fixture.SaveAsync(new Patient { SmsPhone = mobile, User = new User { NationalCode = "5550000012" } });
        using var scope = fixture.Scope();
        // The code "5555" is put in the cache under the phone number before the login, which then
        // accepts it.
        scope.ServiceProvider.GetRequiredService<ICacheService>().Set(mobile, "5555", 3);

        // The national code decides between the two: the PatientId claim holds the second
        // patient's id.
        var (signedIn, _) = await scope.ServiceProvider.GetRequiredService<IPanelAuthService>().LoginPatientWithOtpAsync(mobile, "5550000012", "5555");
        Assert.Equal(second.Id.ToString(), signedIn.FindFirst("PatientId")!.Value);
    }
}
