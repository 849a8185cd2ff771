using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.Common;

namespace VelraNo.Tests.I17;

public sealed class I17Fixture() : GroupFixture("velrano_i17")
{
    /// <summary>A clinic of its own and a scope whose request is made by the given user in it.</summary>
    public async Task<(Clinic Clinic, IServiceScope Scope)> ClinicScopeAsync(string name, int userId = 0)
    {
        var clinic = await SaveAsync(new Clinic
        {
            Name = name, UniqeId = Guid.NewGuid(),
            City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } }
        });
        var scope = Factory.Services.CreateScope();
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext
        {
            User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, userId.ToString()), new Claim(CustomClaimTypes.ClinicId, clinic.Id.ToString())], "Bearer"))
        };
        return (clinic, scope);
    }
}

[CollectionDefinition("I17")]
public class I17Collection : ICollectionFixture<I17Fixture>;
