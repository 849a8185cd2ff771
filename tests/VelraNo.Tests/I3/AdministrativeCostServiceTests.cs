using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Tests.I3;

/// <summary>Administrative costs, through the start's container on I3's own database.</summary>
[Collection("I3")]
public class AdministrativeCostServiceTests
{
    private const string Database = "Host=127.0.0.1;Port=5432;Database=velrano_i3;Username=velrano;Password=velrano";

    [Fact]
    public async Task A_stored_cost_is_deleted_and_deleting_it_again_is_refused()
    {
        await using var factory = new WebApplicationFactory<Program>()
            .WithWebHostBuilder(b => b.UseSetting("ConnectionStrings:VelraNoConnection", Database));
        using var scope = factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        var cost = new AdministrativeCost { Title = "Rent", Comment = "monthly" };
        context.AdministrativeCosts.Add(cost);
        await context.SaveChangesAsync();

        var service = scope.ServiceProvider.GetRequiredService<IAdministrativeCostService>();
        await service.DeleteAdministrativeCostAsync(cost.Id);
        Assert.False(await context.AdministrativeCosts.AsNoTracking().AnyAsync(x => x.Id == cost.Id));

        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAdministrativeCostAsync(cost.Id));
    }
}
