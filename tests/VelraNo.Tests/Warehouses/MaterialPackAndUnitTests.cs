/*
 * Tests the material pack service and the material unit service, each in a fresh office per test,
 * with the scope's office used as the center. Packs are created from tariff ids at a count of 1.5
 * each. The pack tests cover saving, replacing materials, listing by office, reading with material
 * titles, a filtered select list, delete and toggle. The unit tests cover the unit tree built
 * through ParentId: create, rename, listing top units only, reading, toggle, and delete refused
 * for units that have children or materials.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.MaterialPacks;
using VelraNo.Application.DTOs.Requests.MaterialUnitType;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Tests.Warehouses;

[Collection("Warehouses")]
public class MaterialPackServiceTests(WarehousesFixture fx)
{
    /// <summary>
    /// Seeds an office, a Box unit and a Gauze material with its tariff, which pack materials refer
    /// to by id.
    /// </summary>
    private async Task<(Office Office, MaterialInsuranceAmount Amount)> NewAmountAsync()
    {
        var office = await fx.SaveAsync(new Office
        {
            Title = "Packs", City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } }
        });
        var unit = await fx.SaveAsync(new MaterialUnitType { Title = "Box", OfficeId = office.Id });
        var amount = await fx.SaveAsync(new MaterialInsuranceAmount
        {
            Material = new Material { Name = "Gauze", MaterialUnitTypeId = unit.Id, OfficeId = office.Id },
            Insurance = new Insurance { Name = "Health", CenterCode = "P-1" }, OfficeId = office.Id
        });
        return (office, amount);
    }

    /// <summary>
    /// Gives every listed tariff a count of 1.5. With no ids, the pack is empty.
    /// </summary>
    private static CreateMaterialPackRequest Pack(string name, params int[] amountIds)
        => new() { Name = name, Materials = amountIds.Select(id => new MaterialPackMaterialDto { MaterialInsuranceAmountId = id, Count = 1.5m }).ToList() };

    [Fact]
    public async Task Create_saves_the_pack_with_its_materials_in_the_center_and_rejects_an_unknown_material()
    {
        var (office, amount) = await NewAmountAsync();
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialPackService>();

        var pack = await service.CreateAsync(Pack("Dressing", amount.Id));

        // The pack is read back without tracking so the stored row is checked. Include loads its
        // materials.
        var saved = await fx.Context(scope).MaterialPacks.AsNoTracking().Include(x => x.Materials).SingleAsync(x => x.Id == pack.Id);
        // OfficeId comes from the scope's office, not from the request.
        Assert.Equal((office.Id, amount.Id, 1.5m), (saved.OfficeId, saved.Materials.Single().MaterialInsuranceAmountId, saved.Materials.Single().Count));
        // amount.Id + 1000 matches no tariff, so creation is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.CreateAsync(Pack("Other", amount.Id + 1000)));
    }

    [Fact]
    public async Task Update_renames_the_pack_and_replaces_its_materials()
    {
        var (office, amount) = await NewAmountAsync();
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialPackService>();
        var pack = await service.CreateAsync(Pack("Dressing", amount.Id));

        // The new materials list replaces the old one, so exactly one material with count 3
        // remains.
        await service.UpdateAsync(new UpdateMaterialPackRequest { Id = pack.Id, Name = "Suture", Materials = [new() { MaterialInsuranceAmountId = amount.Id, Count = 3 }] });

        var saved = await fx.Context(scope).MaterialPacks.AsNoTracking().Include(x => x.Materials).SingleAsync(x => x.Id == pack.Id);
        Assert.Equal(("Suture", 3m), (saved.Name, saved.Materials.Single().Count));
    }

    [Fact]
    public async Task Get_lists_the_packs_of_the_center_only()
    {
        var (office, amount) = await NewAmountAsync();
        var (other, _) = await NewAmountAsync();
        // This pack belongs to another office, so the listing below must leave it out.
        await fx.SaveAsync(new MaterialPack { Name = "Elsewhere", OfficeId = other.Id, Materials = [] });
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialPackService>();
        var pack = await service.CreateAsync(Pack("Dressing", amount.Id));

        Assert.Equal([(pack.Id, "Dressing")], (await service.GetAsync()).Select(x => (x.Id, x.Name)));
    }

    [Fact]
    public async Task GetById_reads_a_pack_of_the_center_with_its_materials()
    {
        var (office, amount) = await NewAmountAsync();
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialPackService>();
        var pack = await service.CreateAsync(Pack("Dressing", amount.Id));

        var read = await service.GetByIdAsync(pack.Id);
        // Title comes from the material's name, Gauze.
        Assert.Equal(("Dressing", amount.Id, "Gauze", 1.5m), (read.Name, read.Materials.Single().MaterialInsuranceAmountId, read.Materials.Single().Title, read.Materials.Single().Count));
        // An id matching no pack in the center is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetByIdAsync(pack.Id + 1000));
    }

    [Fact]
    public async Task GetSelectList_gives_the_active_packs_whose_name_holds_the_text()
    {
        var (office, amount) = await NewAmountAsync();
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialPackService>();
        await service.CreateAsync(Pack("Dressing small", amount.Id));
        await service.CreateAsync(Pack("Suture", amount.Id));
        var hidden = await service.CreateAsync(Pack("Dressing large", amount.Id));
        // Toggling hides "Dressing large", so it drops out of the select list even though its name
        // matches.
        await service.ToggleAsync(hidden.Id);

        // "Dress" matches two names, but only the active one is returned.
        Assert.Equal(["Dressing small"], (await service.GetSelectListAsync("Dress")).Select(x => x.Name));
        // A blank search text filters nothing, so both active packs come back.
        Assert.Equal(2, (await service.GetSelectListAsync(" ")).Count());
    }

    [Fact]
    public async Task Delete_removes_an_empty_pack_and_flags_a_pack_with_materials()
    {
        var (office, amount) = await NewAmountAsync();
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialPackService>();
        var empty = await service.CreateAsync(Pack("Empty"));
        var full = await service.CreateAsync(Pack("Full", amount.Id));

        await service.DeleteAsync(empty.Id);
        await service.DeleteAsync(full.Id);

        var left = await fx.Context(scope).MaterialPacks.AsNoTracking().Include(x => x.Materials).Where(x => x.OfficeId == office.Id).ToListAsync();
        // The empty pack is removed outright. The pack with materials stays, with IsDelete set on
        // both it and its material.
        Assert.Equal(("Full", true, true), (left.Single().Name, left.Single().IsDelete, left.Single().Materials.Single().IsDelete));
    }

    [Fact]
    public async Task Toggle_hides_and_restores_a_pack()
    {
        var (office, amount) = await NewAmountAsync();
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialPackService>();
        var pack = await service.CreateAsync(Pack("Dressing", amount.Id));

        // Each toggle flips IsDelete, so two toggles bring the pack back.
        await service.ToggleAsync(pack.Id);
        Assert.True((await fx.Context(scope).MaterialPacks.AsNoTracking().SingleAsync(x => x.Id == pack.Id)).IsDelete);
        await service.ToggleAsync(pack.Id);
        Assert.False((await fx.Context(scope).MaterialPacks.AsNoTracking().SingleAsync(x => x.Id == pack.Id)).IsDelete);
    }
}

[Collection("Warehouses")]
public class MaterialUnitServiceTests(WarehousesFixture fx)
{
    /// <summary>
    /// A new office for each test keeps unit listings apart.
    /// </summary>
    private Task<Office> NewOfficeAsync() => fx.SaveAsync(new Office
    {
        Title = "Units", City = new City { Name = "Kerman", State = new State { Name = "Kerman", Organization = new Organization { Name = "Health" } } }
    });

    [Fact]
    public async Task Create_saves_the_unit_under_its_parent_in_the_center_and_rejects_an_unknown_parent()
    {
        var office = await NewOfficeAsync();
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialUnitService>();

        var box = await service.CreateAsync(new CreateMaterialUnitTypeRequest { Title = "Box" });
        // Description is stored as the unit's Comment, and the conversion rate of 10 is kept as
        // given.
        var strip = await service.CreateAsync(new CreateMaterialUnitTypeRequest { Title = "Strip", ParentId = box.Id, Description = "Ten a box", DefaultConversionRate = 10 });

        var saved = await service.GetByIdAsync(strip.Id);
        Assert.Equal((office.Id, box.Id, "Ten a box", 10m), (saved.OfficeId, saved.ParentId, saved.Comment, saved.DefaultConversionRate));
        // A parent id that matches no unit is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.CreateAsync(new CreateMaterialUnitTypeRequest { Title = "X", ParentId = box.Id + 1000 }));
    }

    [Fact]
    public async Task Update_renames_a_unit_of_the_center()
    {
        var office = await NewOfficeAsync();
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialUnitService>();
        var box = await service.CreateAsync(new CreateMaterialUnitTypeRequest { Title = "Box" });

        await service.UpdateAsync(new UpdateMaterialUnitTypeRequest { Id = box.Id, Title = "Carton" });

        Assert.Equal("Carton", (await fx.Context(scope).MaterialUnitType.AsNoTracking().SingleAsync(x => x.Id == box.Id)).Title);
        // Renaming a unit id that does not exist is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateAsync(new UpdateMaterialUnitTypeRequest { Id = box.Id + 1000, Title = "Y" }));
    }

    [Fact]
    public async Task Get_lists_the_top_units_of_the_center()
    {
        var office = await NewOfficeAsync();
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialUnitService>();
        var box = await service.CreateAsync(new CreateMaterialUnitTypeRequest { Title = "Box" });
        // Strip has Box as its parent, so only Box counts as a top unit.
        await service.CreateAsync(new CreateMaterialUnitTypeRequest { Title = "Strip", ParentId = box.Id });

        Assert.Equal(["Box"], (await service.GetAsync()).Select(x => x.Title));
    }

    [Fact]
    public async Task GetById_reads_a_unit_of_the_center()
    {
        var office = await NewOfficeAsync();
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialUnitService>();
        var box = await service.CreateAsync(new CreateMaterialUnitTypeRequest { Title = "Box" });

        Assert.Equal("Box", (await service.GetByIdAsync(box.Id)).Title);
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetByIdAsync(box.Id + 1000));
    }

    [Fact]
    public async Task GetSelectList_gives_the_active_top_units()
    {
        var office = await NewOfficeAsync();
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialUnitService>();
        var box = await service.CreateAsync(new CreateMaterialUnitTypeRequest { Title = "Box" });
        await service.CreateAsync(new CreateMaterialUnitTypeRequest { Title = "Strip", ParentId = box.Id });
        var vial = await service.CreateAsync(new CreateMaterialUnitTypeRequest { Title = "Vial" });
        // Vial is toggled hidden, and Strip is a child, so Box is the only active top unit left.
        await service.ToggleAsync(vial.Id);

        Assert.Equal(["Box"], (await service.GetSelectListAsync()).Select(x => x.Title));
    }

    [Fact]
    public async Task Toggle_hides_and_restores_a_unit()
    {
        var office = await NewOfficeAsync();
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialUnitService>();
        var box = await service.CreateAsync(new CreateMaterialUnitTypeRequest { Title = "Box" });

        // GetByIdAsync still reads the unit while it is hidden, and shows IsDelete flipping on
        // each toggle.
        await service.ToggleAsync(box.Id);
        Assert.True((await service.GetByIdAsync(box.Id)).IsDelete);
        await service.ToggleAsync(box.Id);
        Assert.False((await service.GetByIdAsync(box.Id)).IsDelete);
    }

    [Fact]
    public async Task Delete_removes_a_free_unit_and_refuses_one_with_children_or_materials()
    {
        var office = await NewOfficeAsync();
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialUnitService>();
        var box = await service.CreateAsync(new CreateMaterialUnitTypeRequest { Title = "Box" });
        var strip = await service.CreateAsync(new CreateMaterialUnitTypeRequest { Title = "Strip", ParentId = box.Id });
        var vial = await service.CreateAsync(new CreateMaterialUnitTypeRequest { Title = "Vial" });
        // This material uses Vial, so Vial cannot be deleted.
        await fx.SaveAsync(new Material { Name = "Serum", MaterialUnitTypeId = vial.Id, OfficeId = office.Id });

        // Box has Strip as a child, and Vial has a material, so both deletes are refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(box.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(vial.Id));
        // The successful delete runs in a fresh scope, after the two refused calls made in the
        // first scope.
        using var next = fx.Scope(officeId: office.Id);
        await next.ServiceProvider.GetRequiredService<IMaterialUnitService>().DeleteAsync(strip.Id);

        // Strip had no children and no materials, so its row is gone entirely rather than flagged.
        Assert.False(await fx.Context(next).MaterialUnitType.AnyAsync(x => x.Id == strip.Id));
    }
}
