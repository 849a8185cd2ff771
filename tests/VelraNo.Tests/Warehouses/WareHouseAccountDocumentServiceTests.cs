/*
 * Values a warehouse release with the account document service, using a purchase factor saved
 * straight to the database. One material is bought in two lines, 1 at 100 and 9 at 200, and a
 * second material is never bought. An item without its own price is expected to take the plain
 * average of the purchase lines, (100 + 200) / 2 = 150, and not the count-weighted 190. An item
 * that brings its own price keeps it.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.WareHouseRelease;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.MaterialBuy;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Tests.Warehouses;

[Collection("Warehouses")]
public class WareHouseAccountDocumentServiceTests(WarehousesFixture fx)
{
    [Fact]
    public async Task A_release_is_valued_at_its_own_price_or_the_plain_average_purchase_price_of_the_center()
    {
        var office = await fx.SaveAsync(new Office
        {
            Title = "Depot", City = new City { Name = "Zanjan", State = new State { Name = "Zanjan", Organization = new Organization { Name = "Health" } } }
        });
        var warehouse = await fx.SaveAsync(new Warehouse { Title = "Main", Department = new Department { Title = "Ward", OfficeId = office.Id } });
        var unit = await fx.SaveAsync(new MaterialUnitType { Title = "Box", OfficeId = office.Id });
        var bought = await fx.SaveAsync(new Material { Name = "Catheter", MaterialUnitTypeId = unit.Id, OfficeId = office.Id });
        var never = await fx.SaveAsync(new Material { Name = "Drain", MaterialUnitTypeId = unit.Id, OfficeId = office.Id });
        // Line builds a purchase detail for the bought material with an expiry a year ahead.
        PurchaseFactorDetail Line(decimal price, decimal count) => new() { MaterialId = bought.Id, SubUnitPurchasePrice = price, SubUnitCount = count, ExpirationDate = DateTime.Today.AddYears(1) };
        await fx.SaveAsync(new PurchaseFactor { WareHouseId = warehouse.Id, OfficeId = office.Id, PurchaseDate = DateTime.Today, PurchaseFactorDetails = [Line(100, 1), Line(200, 9)] });
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IWareHouseAccountDocumentService>();
        var averaged = new WareHouseReleaseItemDto { MaterialId = bought.Id, Count = 3 };

        // Three of the averaged material at 150 give 450, and two of the unbought one at its own
        // 80 give 160, so the release costs 610 in all.
        Assert.Equal(450 + 2 * 80, await service.CalcMaterialCostForWareHouseReleaseAsync([averaged, new() { MaterialId = never.Id, Count = 2, UnitPrice = 80 }]));
        // The computed average is written back onto the item that was passed in.
        Assert.Equal(150, averaged.UnitPrice);
        // A material with no purchases and no price of its own can't be valued, so it is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.CalcMaterialCostForWareHouseReleaseAsync([new() { MaterialId = never.Id, Count = 1 }]));
        Assert.False(await service.AutoAddWareTransferAccountDocumentAsync());
    }
}
