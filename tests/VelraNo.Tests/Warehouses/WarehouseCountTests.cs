/*
 * Covers stock corrections through three services. Each test starts from a fresh office built by
 * NewStoreAsync, with one store holding 10 of a material and a user to act. A release lowers stock
 * and deleting it restores the stock, a purchase factor raises stock and reports its totals, and a
 * count compares counted numbers with the stock on record. After each call the stock is checked
 * with StockAsync, which reads the database row directly. The count test runs on a factory rebuilt
 * with the OutsideApis fixture's host setup.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.WareHouseRelease;
using VelraNo.Application.DTOs.Requests.WareHouseRotation;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Tests.Warehouses;

/// <summary>
/// Releases, purchase receipts and warehouse counts: the three ways stock is corrected by hand.
/// </summary>
[Collection("Warehouses")]
public class WarehouseCountTests(WarehousesFixture fx, OutsideApis outside) : IClassFixture<OutsideApis>
{
    /// <summary>
    /// Each call makes its own office, so tests don't see each other's stock, and the national code
    /// is cut from a new Guid so it differs on every call.
    /// </summary>
    private async Task<(Office Office, Warehouse Store, Material Material, User User)> NewStoreAsync()
    {
        var office = await fx.SaveAsync(new Office
        {
            Title = "Counts", City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } }
        });
        var store = await fx.SaveAsync(new Warehouse { Title = "Main", Department = new Department { Title = "Ward", OfficeId = office.Id } });
        var unit = await fx.SaveAsync(new MaterialUnitType { Title = "Box", OfficeId = office.Id });
        var material = await fx.SaveAsync(new Material { Name = "Gauze", MaterialUnitTypeId = unit.Id, OfficeId = office.Id, SalePrice = 700 });
        await fx.SaveAsync(new WareHouseMaterials { WarehouseId = store.Id, MaterialId = material.Id, InventoryCount = 10 });
        var user = await fx.SaveAsync(new User { FirstName = "Sima", LastName = "Razi", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() });
        return (office, store, material, user);
    }

    /// <summary>
    /// Reads the stock untracked, so the value comes from the database and not from an entity the
    /// scope already tracks; FirstAsync throws if the store has no row for the material.
    /// </summary>
    private Task<decimal> StockAsync(IServiceScope scope, Warehouse store, Material material) =>
        fx.Context(scope).WareHouseMaterials.AsNoTracking().Where(x => x.WarehouseId == store.Id && x.MaterialId == material.Id)
            .Select(x => x.InventoryCount).FirstAsync();

    [Fact]
    public async Task A_release_takes_stock_out_and_its_deletion_puts_it_back()
    {
        var (office, store, material, user) = await NewStoreAsync();
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IWareHouseReleaseService>();

        // Releasing 4 of the 10 in stock should leave 6.
        var release = await service.CreateAsync(new AddWareHouseReleaseDto
        {
            WareHouseId = store.Id, ReleaserId = user.Id, Materials = [new() { MaterialId = material.Id, Count = 4, UnitPrice = 100 }]
        });

        Assert.Equal(6m, await StockAsync(scope, store, material));
        Assert.Single(await service.GetReleaseDetailsAsync(release.Id));
        // A fresh release has no account document, so deleting its document is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAccountDocumentAsync(release.Id));
        // Deleting the release puts the 4 back, which returns the stock to 10.
        await service.DeleteAsync(release.Id);
        Assert.Equal(10m, await StockAsync(scope, store, material));
    }

    [Fact]
    public async Task A_purchase_brings_stock_in_with_its_totals_and_cannot_be_deleted_once_its_material_left_the_store()
    {
        var (office, store, material, user) = await NewStoreAsync();
        using var scope = fx.Scope(officeId: office.Id);
        var purchases = scope.ServiceProvider.GetRequiredService<IPurchaseFactorService>();

        // Five sub-units at 200 each, with a line discount of 100 and a factor discount of 50.
        var factor = await purchases.CreateAsync(new AddPurchaseFactorDto
        {
            WareHouseId = store.Id, FactorType = Shared.AppEnums.PurchaseFactorType.Buy, Discount = 50,
            PurchaseFactorDetails = [new() { MaterialId = material.Id, SubUnitCount = 5, SubUnitPurchasePrice = 200, Discount = 100 }]
        });

        // Stock rises from 10 to 15, the factor sum is 5 × 200 = 1000, and its discount is 50 +
        // 100 = 150.
        Assert.Equal(15m, await StockAsync(scope, store, material));
        Assert.True(factor.CustomId > 0);
        Assert.Equal((1000m, 150m), (factor.FactorSum, factor.Discount));
        // The expected unit cost of 180 is the line total of 1000, less the line's 100 discount,
        // spread over 5 sub-units, so the factor's own 50 is left out of it.
        Assert.Equal(180m, (await purchases.GetDetailAsync(factor.Id, new() { OfficeId = office.Id })).Single().CalculatedUnitCost);

        // Releasing a single unit from the store after the purchase is enough to make the purchase
        // delete be refused.
        await scope.ServiceProvider.GetRequiredService<IWareHouseReleaseService>().CreateAsync(new AddWareHouseReleaseDto
        {
            WareHouseId = store.Id, ReleaserId = user.Id, Materials = [new() { MaterialId = material.Id, Count = 1 }]
        });
        await Assert.ThrowsAsync<BadRequestException>(() => purchases.DeleteAsync(factor.Id));
    }

    [Fact]
    public async Task A_count_saves_the_stock_on_record_a_surplus_comes_in_and_a_shortage_goes_out_each_with_its_document_and_a_material_not_in_the_store_is_refused()
    {
        var (office, store, material, user) = await NewStoreAsync();
        // A second material also starts at 10 in the store, so the count can produce both a
        // surplus and a shortage.
        var other = await fx.SaveAsync(new Material { Name = "Tape", MaterialUnitTypeId = material.MaterialUnitTypeId, OfficeId = office.Id });
        await fx.SaveAsync(new WareHouseMaterials { WarehouseId = store.Id, MaterialId = other.Id, InventoryCount = 10 });
        // The factory is rebuilt with the OutsideApis fixture's Point applied to its host builder,
        // and it is disposed at the end of the test.
        await using var factory = fx.Factory.WithWebHostBuilder(outside.Point);
        using var scope = factory.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IWareHouseRotationService>();

        // Counting 13 against 10 on record gives a surplus of 3, and counting 6 against 10 gives a
        // shortage of 4.
        var count = await service.CreateAsync(new CreateWareHouseRotationDto
        {
            WarehouseId = store.Id, UserId = user.Id, Date = DateTime.Today,
            Materials = [new() { MaterialId = material.Id, CountedNumber = 13, UnitPrice = 300 }, new() { MaterialId = other.Id, CountedNumber = 6, UnitPrice = 200 }]
        });

        var saved = await service.GetAsync(count.Id);
        // Both counted lines keep the 10 that was on record before the count.
        Assert.Equal([10m, 10m], saved.Materials.OrderBy(x => x.MaterialId).Select(x => x.CountInApp));
        // The shortage of 4 is the deduction and the surplus of 3 is the addition, and the store
        // now holds exactly the counted 13 and 6.
        Assert.Equal((4m, 3m), (saved.DeductionCount, saved.AdditionCount));
        Assert.Equal((13m, 6m), (await StockAsync(scope, store, material), await StockAsync(scope, store, other)));
        var context = fx.Context(scope);
        // The surplus is booked as a purchase factor and the shortage as a release, each linked to
        // the count, and SingleAsync requires exactly one of each.
        var purchase = await context.PurchaseFactors.AsNoTracking().SingleAsync(x => x.WarehouseRotationId == count.Id);
        var release = await context.WareHouseReleases.AsNoTracking().SingleAsync(x => x.WarehouseRotationId == count.Id);
        // Both carry an account document, and the release's document id must be higher than the
        // purchase's.
        Assert.True(purchase.AccountDocumentId > 0 && release.AccountDocumentId > purchase.AccountDocumentId);
        // After the count, the office must have an accounting secret key set.
        Assert.NotNull((await context.Offices.AsNoTracking().SingleAsync(x => x.Id == office.Id)).AccountingSecretKey);
        // A material id that has no row in the store is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.CreateAsync(new CreateWareHouseRotationDto
        {
            WarehouseId = store.Id, UserId = user.Id, Materials = [new() { MaterialId = material.Id + 1000, CountedNumber = 1 }]
        }));
    }
}
