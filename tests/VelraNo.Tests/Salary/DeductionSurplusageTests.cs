/*
 * Checks create, rename, list, select-list and delete for deductions and surplusages. Each test
 * runs in the scope of an office created just for it, so the single-item assertions see only that
 * test's row.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Salary;

[Collection("Salary")]
public class DeductionSurplusageTests(SalaryFixture fx)
{
    [Fact]
    public async Task Deduction_is_created_renamed_listed_and_deleted_in_the_center()
    {
        // Only officeId is passed; the scope's user is left to the fixture's default.
        using var scope = fx.Scope(officeId: (await fx.NewOfficeAsync()).Id);
        var service = scope.ServiceProvider.GetRequiredService<IDeductionService>();
        var created = await service.CreateAsync(new() { Name = "insurance", Type = DeductionType.Insurance });
        // The update sends only Id and Name, and the listing below shows that Type keeps its
        // created value.
        await service.UpdateAsync(new() { Id = created.Id, Name = "insurance 7%" });

        var listed = Assert.Single(await service.GetAsync());
        Assert.Equal(("insurance 7%", DeductionType.Insurance), (listed.Name, listed.Type));
        Assert.Equal(created.Id, Assert.Single(await service.GetSelectListAsync()).Id);

        await service.DeleteAsync(created.Id);
        Assert.Empty(await service.GetAsync());
        // Deleting an id that is already gone is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(created.Id));
    }

    [Fact]
    public async Task Surplusage_is_created_renamed_listed_and_deleted_in_the_center()
    {
        using var scope = fx.Scope(officeId: (await fx.NewOfficeAsync()).Id);
        var service = scope.ServiceProvider.GetRequiredService<ISurplusageService>();
        var created = await service.CreateAsync(new() { Name = "bonus" });
        await service.UpdateAsync(new() { Id = created.Id, Name = "night bonus" });

        Assert.Equal("night bonus", Assert.Single(await service.GetAsync()).Name);
        Assert.Equal(created.Id, Assert.Single(await service.GetSelectListAsync()).Id);

        await service.DeleteAsync(created.Id);
        // The deleted surplusage drops out of the select list as well.
        Assert.Empty(await service.GetSelectListAsync());
        // Renaming a deleted surplusage is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateAsync(new() { Id = created.Id, Name = "x" }));
    }
}
