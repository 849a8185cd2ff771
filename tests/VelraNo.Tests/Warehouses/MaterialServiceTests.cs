/*
 * Exercises the material service against the database through the shared warehouses fixture. Each
 * test builds its own office with its place chain, unit, material and warehouse through
 * NewStockAsync, opens a scope bound to that office, and calls the service resolved from that
 * scope. Rows the service doesn't create, such as stock rows, transactions, transfers and purchase
 * factors, are written straight through the fixture, either before the scope is opened or between
 * calls. Every test makes a fresh office, so lookups by name or by the office in scope see only
 * that test's rows, even though the collection shares one fixture.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Warehouses;

/// <summary>
/// Runs in the Warehouses collection, so its tests share one WarehousesFixture instance with the
/// other classes in that collection and don't run in parallel with them.
/// </summary>
[Collection("Warehouses")]
public class MaterialServiceTests(WarehousesFixture fx)
{
    /// <summary>
    /// Saves a new office with its full city, state and organization chain, a Box unit, one
    /// material priced at salePrice (1000 unless given), and a warehouse in a new department of
    /// that office. The department is created inline through the navigation, so the warehouse's
    /// DepartmentId is known only after the save.
    /// </summary>
    private async Task<(Office Office, Warehouse Warehouse, Material Material)> NewStockAsync(string name, decimal? salePrice = 1000)
    {
        var office = await fx.SaveAsync(new Office
        {
            Title = "Stock", City = new City { Name = "Kerman", State = new State { Name = "Kerman", Organization = new Organization { Name = "Health" } } }
        });
        var unit = await fx.SaveAsync(new MaterialUnitType { Title = "Box", OfficeId = office.Id });
        // The material belongs to the office, which is what lets the office-scoped service see it;
        // passing a null salePrice leaves the price unset.
        var material = await fx.SaveAsync(new Material { Name = name, MaterialUnitTypeId = unit.Id, SalePrice = salePrice, OfficeId = office.Id });
        var warehouse = await fx.SaveAsync(new Warehouse { Title = "Main", Department = new Department { Title = "Ward", OfficeId = office.Id } });
        return (office, warehouse, material);
    }

    [Fact]
    public async Task A_material_is_added_to_the_center_with_its_custom_id_edited_and_listed_with_its_group_and_inventory()
    {
        // The helper's own material, named Unused, sits in the same office, and the later search
        // for roll must not match it.
        var (office, warehouse, _) = await NewStockAsync("Unused");
        var unit = await fx.SaveAsync(new MaterialUnitType { Title = "Pack", OfficeId = office.Id });
        // Strip is a child of Pack, which is the parent and child pair the service accepts as main
        // unit and sub-unit.
        var sub = await fx.SaveAsync(new MaterialUnitType { Title = "Strip", ParentId = unit.Id, OfficeId = office.Id });
        var group = await fx.SaveAsync(new MaterialGroup { Title = "Dressings" });
        // Binds the scope to this office, and the assertion below shows that AddAsync stamps this
        // office on the new material.
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialService>();

        var added = await service.AddAsync(new CreateMaterialDto { Name = "Plaster", MaterialGroupId = group.Id, MaterialUnitTypeId = unit.Id, SubUnitTypeId = sub.Id, CustomId = 77, SalePrice = 90 });
        // Stock is written directly rather than through a service, which gives the listing a known
        // count of 5 to report.
        await fx.SaveAsync(new WareHouseMaterials { WarehouseId = warehouse.Id, MaterialId = added.Id, InventoryCount = 5 });
        // The edit leaves CustomId and SubUnitTypeId out, and afterwards the test checks only the
        // new name and price.
        await service.UpdateAsync(new EditMaterialDto { Id = added.Id, Name = "Plaster roll", MaterialGroupId = group.Id, MaterialUnitTypeId = unit.Id, SalePrice = 95 });

        // The custom id 77 is kept as the single entry of the material's CustomIds collection, and
        // the material is tied to the office in scope.
        Assert.Equal((office.Id, 77), (added.OfficeId, Assert.Single(added.CustomIds).CustomId));
        // Searching roll finds the material only under its edited name, and the row carries the
        // group title and the stock of 5 from the warehouse row.
        var listed = Assert.Single(await service.GetMaterialsAsync("roll"));
        Assert.Equal(("Plaster roll", "Dressings", 5m), (listed.Name, listed.MaterialGroupName, listed.InventoryCount));
        Assert.Equal(95, (await service.GetMaterialAsync(added.Id)).SalePrice);
        // Swapping the pair, with the child as main unit and its parent as sub-unit, is refused.
        await Assert.ThrowsAsync<BadRequestException>(() =>
            service.AddAsync(new CreateMaterialDto { Name = "Odd", MaterialGroupId = group.Id, MaterialUnitTypeId = sub.Id, SubUnitTypeId = unit.Id }));
        // A group id that was never saved is refused as well.
        await Assert.ThrowsAsync<BadRequestException>(() =>
            service.AddAsync(new CreateMaterialDto { Name = "Odd", MaterialGroupId = group.Id + 1000, MaterialUnitTypeId = unit.Id }));
    }

    [Fact]
    public async Task The_sale_price_is_read_and_changed_in_the_center_and_a_zero_price_is_refused()
    {
        var (office, _, material) = await NewStockAsync("Gauze");
        // Two offices each own a material named Gauze, and only the first office is in scope, so
        // the second material must stay out of reach even with the same name.
        var (other, _, foreign) = await NewStockAsync("Gauze");
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialService>();

        // The price starts at the helper's default of 1000 and reads back as 1500 after the
        // change.
        Assert.Equal(1000, await service.GetMaterialPriceAsync(new GetMaterialPriceDto { MaterialId = material.Id }));
        await service.UpdateMaterialSalePriceAsync(new UpdateMaterialPriceDto { MaterialId = material.Id, SalePrice = 1500 });
        Assert.Equal(1500, await service.GetMaterialPriceAsync(new GetMaterialPriceDto { MaterialId = material.Id }));

        // A sale price of zero is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateMaterialSalePriceAsync(new UpdateMaterialPriceDto { MaterialId = material.Id, SalePrice = 0 }));
        // Reading the other office's material through this office's scope is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetMaterialPriceAsync(new GetMaterialPriceDto { MaterialId = foreign.Id }));
    }

    [Fact]
    public async Task The_order_limit_is_set_on_the_warehouse_row_and_the_select_list_finds_it_by_name()
    {
        var (office, warehouse, material) = await NewStockAsync("Syringe 5cc");
        // UpdateOrderLimitAsync writes the limit onto this warehouse row, which holds 12 in stock.
        await fx.SaveAsync(new WareHouseMaterials { WarehouseId = warehouse.Id, MaterialId = material.Id, InventoryCount = 12 });
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialService>();

        await service.UpdateOrderLimitAsync(new UpdateCenterOrderLimit { MaterialId = material.Id, WareHouseId = warehouse.Id, OrderLimit = 4 });

        // The row is read untracked, so the check sees the saved limit and not an entity held by
        // the scope.
        Assert.Equal(4, (await fx.Context(scope).WareHouseMaterials.AsNoTracking().SingleAsync(x => x.MaterialId == material.Id)).OrderLimit);
        // The select list matches on part of the name and returns the material id with the row's
        // stock of 12, while a name that doesn't occur gives an empty list.
        var item = Assert.Single(await service.GetWareHouseMaterialsSelectListAsync(warehouse.Id, "Syringe"));
        Assert.Equal((material.Id, 12m), (item.Id, item.InventoryCount));
        Assert.Empty(await service.GetWareHouseMaterialsSelectListAsync(warehouse.Id, "Bandage"));
        // A warehouse id that has no row for this material is refused.
        await Assert.ThrowsAsync<BadRequestException>(() =>
            service.UpdateOrderLimitAsync(new UpdateCenterOrderLimit { MaterialId = material.Id, WareHouseId = warehouse.Id + 1000, OrderLimit = 4 }));
    }

    [Fact]
    public async Task A_material_of_the_center_is_deleted_once()
    {
        var (office, _, material) = await NewStockAsync("Cotton");
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialService>();

        await service.DeleteAsync(material.Id);

        Assert.False(await fx.Context(scope).Materials.AnyAsync(x => x.Id == material.Id));
        // The first delete removed the row, so a second delete of the same id is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(material.Id));
    }

    [Fact]
    public async Task The_kardex_lists_transfers_newest_first_with_the_running_inventory()
    {
        // Two transfers are saved by hand against this material: 10 in from the side store two
        // days ago, then 3 out one day ago, both signed by the same user.
        var (office, warehouse, material) = await NewStockAsync("Glove");
        var user = await fx.SaveAsync(new User { FirstName = "Nima", LastName = "Sadr", NationalCode = "1234567890", UniqueId = Guid.NewGuid() });
        var other = await fx.SaveAsync(new Warehouse { Title = "Side", DepartmentId = warehouse.DepartmentId });
        // MoveAsync saves a transaction on the main warehouse together with its transfer, and each
        // transfer carries its own CreateDate, which is the only time given to the entries.
        async Task MoveAsync(int from, int to, decimal count, WareHouseTransactionType type, DateTime at) => await fx.SaveAsync(new WarehouseTransaction
        {
            WareHouseId = warehouse.Id, MaterialId = material.Id, Count = count, TransactionType = type,
            WarehouseTransfer = new WarehouseTransfer { SourceWareHouseId = from, DestinationWareHouseId = to, TransfereeUserId = user.Id, DeliveryUserId = user.Id, Count = count, CreateDate = at }
        });
        await MoveAsync(other.Id, warehouse.Id, 10, WareHouseTransactionType.Incoming, DateTime.Now.AddDays(-2));
        await MoveAsync(warehouse.Id, other.Id, 3, WareHouseTransactionType.Outgoing, DateTime.Now.AddDays(-1));
        using var scope = fx.Scope(officeId: office.Id);

        var kardex = await scope.ServiceProvider.GetRequiredService<IMaterialService>().GetMaterialKardex(new GetMaterialKardexParams
        {
            WareHouseId = warehouse.Id, MaterialId = material.Id, PageNumber = 1, PageSize = 10
        });

        // Newest first, the running inventory reads 7 for the outgoing move (10 − 3) and then 10
        // for the incoming one.
        Assert.Equal([7m, 10m], kardex.List.Select(x => x.CurrentInventory));
        Assert.Equal([MaterialKardexType.Outgoing, MaterialKardexType.Incoming], kardex.List.Select(x => x.KardexType));
        // The receiver name joins the user's first and last name with a space.
        Assert.Equal("Nima Sadr", kardex.List.First().ReceiverName);
    }

    [Fact]
    public async Task Kardex_entries_of_the_same_time_count_each_other_in_the_running_inventory()
    {
        var (office, warehouse, material) = await NewStockAsync("Mask");
        var user = await fx.SaveAsync(new User { FirstName = "Sami", LastName = "Naderi", NationalCode = "1234567891", UniqueId = Guid.NewGuid() });
        var other = await fx.SaveAsync(new Warehouse { Title = "Side", DepartmentId = warehouse.DepartmentId });
        // Both transfers get the same time, so the test can't rely on their order in the kardex.
        var at = DateTime.Now.AddDays(-1);
        foreach (var (from, to, count, type) in new[] { (other.Id, warehouse.Id, 10m, WareHouseTransactionType.Incoming), (warehouse.Id, other.Id, 3m, WareHouseTransactionType.Outgoing) })
            await fx.SaveAsync(new WarehouseTransaction
            {
                WareHouseId = warehouse.Id, MaterialId = material.Id, Count = count, TransactionType = type,
                WarehouseTransfer = new WarehouseTransfer { SourceWareHouseId = from, DestinationWareHouseId = to, TransfereeUserId = user.Id, DeliveryUserId = user.Id, Count = count, CreateDate = at }
            });
        using var scope = fx.Scope(officeId: office.Id);
        var kardex = await scope.ServiceProvider.GetRequiredService<IMaterialService>().GetMaterialKardex(new GetMaterialKardexParams
        {
            WareHouseId = warehouse.Id, MaterialId = material.Id, PageNumber = 1, PageSize = 10
        });

        // The values are sorted before comparing because entries with equal times may come back in
        // either order, yet the pair must still be 10 and 7, the same running values as when the
        // times differ.
        Assert.Equal([7m, 10m], kardex.List.Select(x => x.CurrentInventory).Order());
    }

    [Fact]
    public async Task A_stores_moved_materials_are_listed_and_exported_with_price_and_expiry_and_a_departments_stock_is_summed_over_its_stores()
    {
        // The material has 4 in the main store and 3 in a second store of the same department, but
        // an incoming transaction only in the main store.
        var (office, warehouse, material) = await NewStockAsync("Catheter");
        var second = await fx.SaveAsync(new Warehouse { Title = "Spare", DepartmentId = warehouse.DepartmentId });
        await fx.SaveAsync(new WareHouseMaterials { WarehouseId = warehouse.Id, MaterialId = material.Id, InventoryCount = 4 });
        await fx.SaveAsync(new WareHouseMaterials { WarehouseId = second.Id, MaterialId = material.Id, InventoryCount = 3 });
        await fx.SaveAsync(new WarehouseTransaction { WareHouseId = warehouse.Id, MaterialId = material.Id, Count = 4, TransactionType = WareHouseTransactionType.Incoming });
        var expiry = DateTime.Today.AddYears(1);
        // The purchase line sets an expiry a year ahead and a purchase price of 600, which differs
        // from the material's sale price of 1000.
        await fx.SaveAsync(new VelraNo.Domain.Entities.MaterialBuy.PurchaseFactor
        {
            WareHouseId = warehouse.Id, OfficeId = office.Id, PurchaseDate = DateTime.Today,
            PurchaseFactorDetails = [new() { MaterialId = material.Id, SubUnitPurchasePrice = 600, SubUnitCount = 4, ExpirationDate = expiry }]
        });
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialService>();

        // Only the main store lists the material, with its stock of 4, the sale price 1000 rather
        // than the 600 purchase price, and its one expiry date.
        var listed = Assert.Single((await service.GetWareHouseMaterials(new GetWareHouseMaterialsParams { WareHouseId = warehouse.Id, PageNumber = 1, PageSize = 10 })).List);
        Assert.Equal((material.Id, 4m, 1000m, expiry), (listed.MaterialId, listed.InventoryCount, listed.SalePrice, Assert.Single(listed.ExpireDates)));
        // The second store holds stock but has no transaction for the material, and its list comes
        // back empty.
        Assert.Empty((await service.GetWareHouseMaterials(new GetWareHouseMaterialsParams { WareHouseId = second.Id, PageNumber = 1, PageSize = 10 })).List);
        // The stream returned by ExportToExcelAsync is opened with EPPlus, and the first worksheet
        // is read.
        using var sheet = new OfficeOpenXml.ExcelPackage(await service.ExportToExcelAsync(new GetWareHouseMaterialsParams { WareHouseId = warehouse.Id }));
        var cells = sheet.Workbook.Worksheets.First().Cells;
        // Row 3 holds the material: name in column 2, unit in column 3, id in column 7, stock in
        // column 10 and sale price in column 11.
        Assert.Equal(("Catheter", "Box", material.Id, 4m, 1000L), (cells[3, 2].Text, cells[3, 3].Text, Convert.ToInt32(cells[3, 7].Value), Convert.ToDecimal(cells[3, 10].Value), Convert.ToInt64(cells[3, 11].Value)));

        // The department figure adds both stores, 4 + 3 = 7, and the filter Cath matches while
        // Gauze matches nothing in this department.
        var department = Assert.Single(await service.GetDepartmentMaterials(warehouse.DepartmentId, "Cath"));
        Assert.Equal((material.Id, 7m), (department.MaterialId, department.InventoryCount));
        Assert.Empty(await service.GetDepartmentMaterials(warehouse.DepartmentId, "Gauze"));
    }
}
