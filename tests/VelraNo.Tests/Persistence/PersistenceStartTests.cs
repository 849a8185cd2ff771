using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Domain.Repository;
using VelraNo.Persistence;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Tests.Persistence;

public class PersistenceStartTests(WebApplicationFactory<Program> factory) : IClassFixture<WebApplicationFactory<Program>>
{
    [Fact]
    public void The_start_resolves_the_context_the_unit_of_work_and_every_repository_of_AddPersistence()
    {
        // The services AddPersistence registers are read from a collection of their own, then
        // each is resolved from the start's container.
        var registered = new ServiceCollection()
            .AddPersistence(factory.Services.GetRequiredService<IConfiguration>())
            .Where(d => d.Lifetime == ServiceLifetime.Scoped)
            .Select(d => d.ServiceType)
            .ToList();
        // The unit of work must be among the scoped registrations, or the loop below would never
        // resolve it.
        Assert.Contains(typeof(IUnitOfWork), registered);

        using var scope = factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        // The context is scoped, so one scope hands back one instance.
        Assert.Same(context, scope.ServiceProvider.GetRequiredService<ApplicationDbContext>());
        // Only scoped registrations are checked, and each must resolve in the start's own
        // container, not in the bare collection.
        foreach (var serviceType in registered)
            Assert.NotNull(scope.ServiceProvider.GetRequiredService(serviceType));
    }
}
