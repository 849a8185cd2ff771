using System.Net;
using System.Security.Claims;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.Common;

namespace VelraNo.Tests.Users;

public sealed class ClinicStaffFixture() : GroupFixture("velrano_clinic_staff")
{
    /// <summary>A clinic of its own, with the city, state and organization it needs.</summary>
    public Task<Clinic> ClinicAsync(string name) => SaveAsync(new Clinic
    {
        Name = name, UniqeId = Guid.NewGuid(),
        City = new City { Name = "c", State = new State { Name = "s", Organization = new Organization { Name = "o" } } }
    });

    /// <summary>A scope whose request is made by the given user in the given clinic, from this machine.</summary>
    public IServiceScope ClinicScope(int clinicId, int userId = 0)
    {
        var scope = Factory.Services.CreateScope();
        var context = new DefaultHttpContext
        {
            User = new ClaimsPrincipal(new ClaimsIdentity([new Claim(ClaimTypes.NameIdentifier, userId.ToString()), new Claim(CustomClaimTypes.ClinicId, clinicId.ToString())], "Bearer"))
        };
        context.Connection.RemoteIpAddress = IPAddress.Loopback;
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext = context;
        return scope;
    }
}

[CollectionDefinition("ClinicStaff")]
public class ClinicStaffCollection : ICollectionFixture<ClinicStaffFixture>;
