using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Tests.Accounting;

public sealed class AccountingOfficeFixture() : GroupFixture("velrano_accounting_office")
{
    /// <summary>An office of its own, registered with the accounting server (its key and a live token).</summary>
    public async Task<Office> Office()
    {
        var office = await SaveAsync(new Office { Title = "Center " + Guid.NewGuid(), AccountingSecretKey = "key",
            City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } } });
        await SaveAsync(new CenterAccountingToken { OfficeId = office.Id, AccessToken = "tok", ExpireDate = DateTime.Now.AddDays(1) });
        return office;
    }

    /// <summary>A request of the office's user from this machine (logs read the caller's address).</summary>
    public IServiceScope Request(Office office, int userId = 0)
    {
        var scope = Scope(userId, office.Id);
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext!.Connection.RemoteIpAddress = IPAddress.Loopback;
        return scope;
    }
}

[CollectionDefinition("AccountingOffice")]
public class AccountingOfficeCollection : ICollectionFixture<AccountingOfficeFixture>;
