/*
 * Exercises the administrative cost service as the startup container builds it. Two cases build
 * their own host, pointed by connection string at the accounting tests' database, and seed or
 * change rows through a scope of that host. The listing case instead uses the shared accounting
 * fixture to create an office and open a scope for it. The cases cover deleting a cost and a
 * refused second delete, an add, update and read round trip, and listing an office's costs with a
 * title filter.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.AdministrativeCost;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Persistence.DataContext;

namespace VelraNo.Tests.Accounting;

/// <summary>Administrative costs, through the start's container on the accounting tests' own database.</summary>
[Collection("Accounting")]
public class AdministrativeCostServiceTests(AccountingFixture fx)
{
    /// <summary>
    /// The database name takes a suffix from an environment variable; when the variable is unset,
    /// the interpolation adds nothing and the base name is used.
    /// </summary>
    private static readonly string Database = $"Host=127.0.0.1;Port=5432;Database=velrano_accounting{Environment.GetEnvironmentVariable("VELRANO_TEST_DB_SUFFIX")};Username=velrano;Password=velrano";

    [Fact]
    public async Task A_stored_cost_is_deleted_and_deleting_it_again_is_refused()
    {
        // UseSetting replaces the connection string before the host is built, so the context and
        // the service resolved from this scope both use the database above.
        await using var factory = new WebApplicationFactory<Program>()
            .WithWebHostBuilder(b => b.UseSetting("ConnectionStrings:VelraNoConnection", Database));
        using var scope = factory.Services.CreateScope();
        var context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        var cost = new AdministrativeCost { Title = "Rent", Comment = "monthly" };
        context.AdministrativeCosts.Add(cost);
        // Saving gives the cost its generated Id, which the delete and the checks below rely on.
        await context.SaveChangesAsync();

        var service = scope.ServiceProvider.GetRequiredService<IAdministrativeCostService>();
        await service.DeleteAdministrativeCostAsync(cost.Id);
        // The existence check queries the database with no tracking, so it shows whether the
        // delete removed the row.
        Assert.False(await context.AdministrativeCosts.AsNoTracking().AnyAsync(x => x.Id == cost.Id));

        // The row is already gone, so a second delete of the same Id is expected to be refused
        // rather than ignored.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAdministrativeCostAsync(cost.Id));
    }

    [Fact]
    public async Task A_cost_is_added_read_back_and_renamed()
    {
        await using var factory = new WebApplicationFactory<Program>()
            .WithWebHostBuilder(b => b.UseSetting("ConnectionStrings:VelraNoConnection", Database));
        using var scope = factory.Services.CreateScope();
        var service = scope.ServiceProvider.GetRequiredService<IAdministrativeCostService>();

        // The add returns the stored cost, whose Id is then used for the update and the read back.
        var cost = await service.AddAdministrativeCostAsync(new AddAdministrativeCostDto { Title = "Rent", Comment = "monthly" });
        await service.UpdateAdministrativeCostAsync(new EditAdministrativeCostDto { Id = cost.Id, Title = "Power", Comment = "bill" });
        var read = await service.GetAdministrativeCostByIdAsync(cost.Id);
        // Both fields must carry the updated values, which shows the update replaced the title and
        // the comment together.
        Assert.Equal(("Power", "bill"), (read.Title, read.Comment));
    }

    [Fact]
    public async Task The_costs_of_a_center_are_listed_and_narrowed_by_a_part_of_their_title()
    {
        // A fresh office without a token keeps the listing free of costs from other cases.
        var office = await fx.NewOfficeAsync(withToken: false);
        await fx.SaveAsync(new AdministrativeCost { Title = "Rent of hall", Comment = "", OfficeId = office.Id });
        await fx.SaveAsync(new AdministrativeCost { Title = "Water", Comment = "", OfficeId = office.Id });
        // This cost has no OfficeId, so even though its title matches the filter below it must not
        // appear in the office's list.
        await fx.SaveAsync(new AdministrativeCost { Title = "Rent", Comment = "" });
        using var scope = fx.Scope(office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IAdministrativeCostService>();

        // Two of the three costs belong to the office. With Name "Rent", only "Rent of hall" is
        // left, so Name matches part of a title within the office.
        Assert.Equal(2, (await service.GetAdministrativeCostsAsync(new GetAdministrativeCostDto { OfficeId = office.Id })).Count());
        Assert.Equal(["Rent of hall"], (await service.GetAdministrativeCostsAsync(new GetAdministrativeCostDto { OfficeId = office.Id, Name = "Rent" })).Select(x => x.Title));
    }
}
