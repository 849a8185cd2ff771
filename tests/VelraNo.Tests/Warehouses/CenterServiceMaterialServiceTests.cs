/*
 * Tests the service that attaches insurer-priced materials to center service entries, in the
 * shared warehouse database. Each test saves its own office, insurer, material unit, priced
 * material and entries of one service, then calls the service through a scope opened for that
 * office. The first test follows one material through add, list, update and delete. The second
 * checks that an add does not give a second row to a sibling entry that already holds the
 * material. Siblings here share the service, office and insurer; an entry of the same service
 * under another insurer must not receive the material.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterServiceMaterial;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Tests.Warehouses;

/// <summary>
/// Tests in the Warehouses collection share one fixture instance with the other warehouse test
/// classes, and xUnit does not run them in parallel with each other.
/// </summary>
[Collection("Warehouses")]
public class CenterServiceMaterialServiceTests(WarehousesFixture fx)
{
    [Fact]
    public async Task A_material_joins_the_entries_of_the_service_under_the_same_insurer_is_listed_with_its_price_and_leaves_with_all_of_them_while_its_other_materials_stay()
    {
        // Each test saves its own office, with the city, state and organization chain it needs, so
        // its entries and materials stay apart from those of other tests.
        var office = await fx.SaveAsync(new Office
        {
            Title = "Clinic", City = new City { Name = "Rasht", State = new State { Name = "Gilan", Organization = new Organization { Name = "Health" } } }
        });
        // This insurer only gives the third entry a different insurer; no material amount is saved
        // for it.
        var otherInsurer = await fx.SaveAsync(new Insurance { Name = "Other", CenterCode = "I-0" });
        var insurer = await fx.SaveAsync(new Insurance { Name = "Armed forces", CenterCode = "I-2" });
        var unit = await fx.SaveAsync(new MaterialUnitType { Title = "Piece", OfficeId = office.Id });
        var amount = await fx.SaveAsync(new MaterialInsuranceAmount
        {
            Material = new Material { Name = "Suture", MaterialUnitTypeId = unit.Id, SalePrice = 700, OfficeId = office.Id }, InsuranceId = insurer.Id, OfficeId = office.Id
        });
        var service = await fx.SaveAsync(new ServiceDetail { Title = "Stitching" });
        // Builds an entry of the same service and office whose insurance fund points at the given
        // insurer, so entry and sibling share one insurer and the third entry does not.
        CenterServiceDetail Entry(Insurance by) => new() { ServiceDetailId = service.Id, OfficeId = office.Id, InsuranceFunds = new InsuranceFunds { Name = by.Name, InsuranceId = by.Id } };
        var entry = await fx.SaveAsync(Entry(insurer));
        var sibling = await fx.SaveAsync(Entry(insurer));
        await fx.SaveAsync(Entry(otherInsurer));
        using var scope = fx.Scope(officeId: office.Id);
        var materials = scope.ServiceProvider.GetRequiredService<ICenterServiceMaterialService>();

        // Adding to one entry must also add the material to the sibling under the same insurer,
        // but not to the other insurer's entry; the next assertion compares the sorted entry ids
        // of all rows of this amount.
        await materials.AddCenterServiceMaterialAsync(new AddCenterServiceMaterialDto { CenterServiceDetailId = entry.Id, MaterialInsuranceAmountId = amount.Id, Count = 2 });

        var rows = fx.Context(scope).CenterServiceMaterials.Where(x => x.MaterialInsuranceAmountId == amount.Id);
        Assert.Equal([entry.Id, sibling.Id], (await rows.Select(x => x.CenterServiceDetailId).OrderBy(x => x).ToListAsync()));
        // The search text "Sut" must match the material's name; the single listed row carries the
        // count of 2, the insurer's name and the material's sale price of 700.
        var listed = Assert.Single(await materials.GetCenterServiceMaterialsAsync(entry.Id, "Sut"));
        Assert.Equal(("Suture", "Armed forces", 2, 700m), (listed.Name, listed.InsuranceName, listed.Count, listed.Price));
        // A second add of the same material to the same entry is refused, even with a different
        // count.
        await Assert.ThrowsAsync<BadRequestException>(() =>
            materials.AddCenterServiceMaterialAsync(new AddCenterServiceMaterialDto { CenterServiceDetailId = entry.Id, MaterialInsuranceAmountId = amount.Id, Count = 1 }));

        // listed.Id is the row on the entry; the one-argument GetCenterServiceMaterialsAsync reads
        // that single row back with its new count.
        await materials.UpdateCenterServiceMaterialAsync(new UpdateCenterServiceMaterialDto { Id = listed.Id, Count = 5 });
        var one = await materials.GetCenterServiceMaterialsAsync(listed.Id);
        Assert.Equal((5, "Armed forces"), (one.Count, one.InsuranceName));
        // An id 100000 past the row's id is used as one that does not exist, and update refuses
        // it.
        await Assert.ThrowsAsync<BadRequestException>(() => materials.UpdateCenterServiceMaterialAsync(new UpdateCenterServiceMaterialDto { Id = listed.Id + 100000, Count = 1 }));

        // The entry's other material stays when this one leaves.
        var gauze = await fx.SaveAsync(new CenterServiceMaterial
        {
            CenterServiceDetailId = entry.Id, Count = 1,
            MaterialInsuranceAmount = new() { Material = new Material { Name = "Gauze", MaterialUnitTypeId = unit.Id, OfficeId = office.Id }, InsuranceId = insurer.Id, OfficeId = office.Id }
        });
        // rows is a query and runs again here: deleting the listed row must remove the material
        // from every entry it joined, including the sibling.
        await materials.DeleteCenterServiceMaterialAsync(listed.Id);
        Assert.False(await rows.AnyAsync());
        Assert.True(await fx.Context(scope).CenterServiceMaterials.AnyAsync(x => x.Id == gauze.Id));
        // Reading the deleted row by id afterwards is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => materials.GetCenterServiceMaterialsAsync(listed.Id));
    }

    [Fact]
    public async Task A_material_is_not_given_twice_to_a_sibling_entry_that_holds_it_already()
    {
        var office = await fx.SaveAsync(new Office
        {
            Title = "Clinic", City = new City { Name = "Rasht", State = new State { Name = "Gilan", Organization = new Organization { Name = "Health" } } }
        });
        var insurer = await fx.SaveAsync(new Insurance { Name = "Armed forces", CenterCode = "I-3" });
        var unit = await fx.SaveAsync(new MaterialUnitType { Title = "Piece", OfficeId = office.Id });
        var amount = await fx.SaveAsync(new MaterialInsuranceAmount
        {
            Material = new Material { Name = "Gauze", MaterialUnitTypeId = unit.Id, SalePrice = 300, OfficeId = office.Id }, InsuranceId = insurer.Id, OfficeId = office.Id
        });
        var service = await fx.SaveAsync(new ServiceDetail { Title = "Dressing" });
        CenterServiceDetail Entry() => new() { ServiceDetailId = service.Id, OfficeId = office.Id, InsuranceFunds = new InsuranceFunds { Name = insurer.Name, InsuranceId = insurer.Id } };
        var entry = await fx.SaveAsync(Entry());
        var sibling = await fx.SaveAsync(Entry());
        // The sibling already holds the material before the add is made on the other entry.
        await fx.SaveAsync(new CenterServiceMaterial { CenterServiceDetailId = sibling.Id, MaterialInsuranceAmountId = amount.Id, Count = 1 });
        using var scope = fx.Scope(officeId: office.Id);

        await scope.ServiceProvider.GetRequiredService<ICenterServiceMaterialService>()
            .AddCenterServiceMaterialAsync(new AddCenterServiceMaterialDto { CenterServiceDetailId = entry.Id, MaterialInsuranceAmountId = amount.Id, Count = 2 });

        // Exactly one row per entry, in sorted id order, shows the sibling was not given a second
        // row.
        var rows = await fx.Context(scope).CenterServiceMaterials.Where(x => x.MaterialInsuranceAmountId == amount.Id).Select(x => x.CenterServiceDetailId).OrderBy(x => x).ToListAsync();
        Assert.Equal([entry.Id, sibling.Id], rows);
    }
}
