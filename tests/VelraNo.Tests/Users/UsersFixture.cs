using System.Net;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.Common;

namespace VelraNo.Tests.Users;

/// <summary>
/// The start on a database of its own, created empty once for the user tests.
/// </summary>
public sealed class UsersFixture() : GroupFixture("velrano_users")
{
    /// <summary>
    /// A scope whose request is made by the given user, in the given clinic or in no center.
    /// </summary>
    public new IServiceScope Scope(int userId = 0, int? clinicId = null)
    {
        var scope = Factory.Services.CreateScope();
        List<Claim> claims = [new Claim(ClaimTypes.NameIdentifier, userId.ToString())];
        if (clinicId != null)
            claims.Add(new Claim(CustomClaimTypes.ClinicId, clinicId.ToString()));
        var context = new DefaultHttpContext { User = new ClaimsPrincipal(new ClaimsIdentity(claims, "Bearer")) };
        context.Connection.RemoteIpAddress = IPAddress.Loopback;
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = context;
        return scope;
    }

    /// <summary>
    /// A clinic of its own, with the city, state and organization it needs.
    /// </summary>
    public Task<Clinic> ClinicAsync(string name) => SaveAsync(new Clinic
    {
        Name = name, UniqeId = Guid.NewGuid(),
        City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } }
    });
}

[CollectionDefinition("Users")]
public class UsersCollection : ICollectionFixture<UsersFixture>;
