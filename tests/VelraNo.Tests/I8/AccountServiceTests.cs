using System.Web;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.User;
using VelraNo.Application.Exceptions;
using VelraNo.Application.ExternalServices.EvraFen;
using VelraNo.Application.Helpers;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.DataContext;
using VelraNo.Shared.AppEnums;
using VelraNo.Tests.I9;

namespace VelraNo.Tests.I8;

[Collection("I8")]
public class AccountServiceTests(I8Fixture fixture)
{
    [Fact]
    public async Task A_user_changes_the_password_only_with_the_current_one_and_logs_in_with_the_new_one_only()
    {
        var user = await fixture.SaveAsync(new User { UserName = "acc1", Password = "old".CreateSha256Hash(), UserTypes = [new UserType { UserTypeId = AppUserType.SuperAdmin }] });
        using var scope = fixture.Scope(user.Id);
        var service = scope.ServiceProvider.GetRequiredService<IAccountService>();

        await Assert.ThrowsAsync<BadRequestException>(() => service.ChangePasswordAsync(new ChangePasswordDto { OldPassword = "wrong", NewPassword = "new" }));
        await service.ChangePasswordAsync(new ChangePasswordDto { OldPassword = "old", NewPassword = "new" });

        var saved = await fixture.Context(scope).Users.AsNoTracking().SingleAsync(x => x.Id == user.Id);
        Assert.Equal("new".CreateSha256Hash(), saved.Password);
        await Assert.ThrowsAsync<BadRequestException>(() => service.LoginAsync(new LoginDto { Username = "ACC1", Password = "old" }));

        var login = await service.LoginAsync(new LoginDto { Username = "ACC1", Password = "new" });
        Assert.False(string.IsNullOrEmpty(login.Token.Token));
        Assert.NotNull((await fixture.Context(scope).Users.AsNoTracking().SingleAsync(x => x.Id == user.Id)).LastLogin);
    }

    [Fact]
    public async Task A_super_admin_gets_a_token_for_a_clinic_only_under_a_type_the_user_has()
    {
        var clinic = await fixture.ClinicAsync("center token");
        var user = await fixture.SaveAsync(new User { UserName = "acc2", UserTypes = [new UserType { UserTypeId = AppUserType.SuperAdmin }] });
        using var scope = fixture.Scope(user.Id);
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext.Request.Headers.Authorization = "Bearer login-token";
        var service = scope.ServiceProvider.GetRequiredService<IAccountService>();

        await Assert.ThrowsAsync<BadRequestException>(() => service.GetCenterTokenAsync(new LogInToCenterRequestDto { UserType = AppUserType.Doctor, ClinicId = clinic.Id }));
        var token = await service.GetCenterTokenAsync(new LogInToCenterRequestDto { UserType = AppUserType.SuperAdmin, ClinicId = clinic.Id });

        Assert.False(string.IsNullOrEmpty(token.Token));
    }

    [Fact]
    public async Task A_single_sign_on_ticket_is_checked_with_the_login_server_before_the_local_login()
    {
        await using var cas = new Loopback();
        await cas.StartAsync();
        using var factory = fixture.Factory.WithWebHostBuilder(b => b.UseSetting("EvraFen:AuthBaseUrl", cas.Url));
        using var scope = factory.Services.CreateScope();
        var request = new DefaultHttpContext();
        request.Connection.RemoteIpAddress = System.Net.IPAddress.Loopback;
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = request;
        var service = scope.ServiceProvider.GetRequiredService<IEvraFenAccountService>();
        Assert.Equal(cas.Url + "/login?service=" + HttpUtility.UrlEncode("https://c/b?a=1"), service.GetSSoLoginRedirectUrl("https://c/b?a=1"));
        Assert.Equal(cas.Url + "/Logout?service=" + HttpUtility.UrlEncode("https://c/b?a=1"), service.GetSSoLogOutRedirectUrl("https://c/b?a=1"));

        cas.Answer(200, """{"serviceResponse":{"authenticationFailure":{"code":"INVALID_TICKET"}}}""");
        await Assert.ThrowsAsync<BadRequestException>(() => service.LoginAsync("ST-1", "https://c/b"));
        Assert.Equal(("/cas/serviceValidate", "?service=https%3a%2f%2fc%2fb&ticket=ST-1&format=JSON"), (cas.Calls[0].Path, cas.Calls[0].Query));

        cas.Answer(200, """{"serviceResponse":{"authenticationSuccess":{"user":" NoSuchUser "}}}""");
        var refused = await Assert.ThrowsAsync<BadRequestException>(() => service.LoginAsync("ST-2", "https://c/b"));
        Assert.Contains("nosuchuser", refused.Message);
    }
}
