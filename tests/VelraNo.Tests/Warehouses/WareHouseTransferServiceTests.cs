/*
 * Integration tests for the warehouse transfer service, run against a shared fixture that saves
 * entities, opens service scopes for an office and exposes a database context. Each test seeds its
 * own office, warehouses and stock through NewStoresAsync, resolves IWareHouseTransferService from
 * a scope for that office, calls it, and then checks stock counts and saved rows by reading the
 * database directly. The tests cover adding, reading, exporting and deleting transfers, plus the
 * refusals for over-drawn stock, a self-transfer, a missing document and a repeated delete.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.WareHouseTransfer;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Tests.Warehouses;

/// <summary>
/// Tests in the same xUnit collection share one WarehousesFixture instance and run one after
/// another.
/// </summary>
[Collection("Warehouses")]
public class WareHouseTransferServiceTests(WarehousesFixture fx)
{
    /// <summary>
    /// Seeds a full office chain with one department holding two warehouses. Only the source
    /// warehouse gets a stock row, holding 10 of the material, so the target starts with no row at
    /// all.
    /// </summary>
    private async Task<(Office Office, Warehouse Source, Warehouse Target, Material Material, User User)> NewStoresAsync()
    {
        var office = await fx.SaveAsync(new Office
        {
            Title = "Stores", City = new City { Name = "Arak", State = new State { Name = "Markazi", Organization = new Organization { Name = "Health" } } }
        });
        var ward = await fx.SaveAsync(new Department { Title = "Ward", OfficeId = office.Id });
        var source = await fx.SaveAsync(new Warehouse { Title = "Main", DepartmentId = ward.Id });
        var target = await fx.SaveAsync(new Warehouse { Title = "Emergency", DepartmentId = ward.Id });
        var unit = await fx.SaveAsync(new MaterialUnitType { Title = "Box", OfficeId = office.Id });
        var material = await fx.SaveAsync(new Material { Name = "Mask", MaterialUnitTypeId = unit.Id, OfficeId = office.Id });
        await fx.SaveAsync(new WareHouseMaterials { WarehouseId = source.Id, MaterialId = material.Id, InventoryCount = 10 });
        // A fresh Guid feeds both NationalCode, cut to ten characters, and UniqueId, so repeated
        // seeding in the shared fixture gets new values.
        var user = await fx.SaveAsync(new User { FirstName = "Omid", LastName = "Fazel", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() });
        return (office, source, target, material, user);
    }

    [Fact]
    public async Task A_transfer_moves_stock_from_one_warehouse_of_the_center_to_another_without_a_document_and_reads_back_its_materials()
    {
        var (office, source, target, material, user) = await NewStoresAsync();
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IWareHouseTransferService>();
        // Builds the same source-to-target transfer with only the count changing, so the later
        // over-draw check reuses the exact request shape.
        AddWarehouseTransferDto Move(decimal count) => new()
        {
            SourceWareHouseId = source.Id, DestinationWareHouseId = target.Id, TransfereeUserId = user.Id, DeliveryUserId = user.Id,
            Materials = [new() { MaterialId = material.Id, Count = count }]
        };

        var transfer = await service.AddAsync(Move(4));

        // AsNoTracking reads the stored counts rather than any entity the context already tracks.
        // Moving 4 of 10 should leave 6 in the source and create a target row holding 4.
        var stock = await fx.Context(scope).WareHouseMaterials.AsNoTracking().Where(x => x.MaterialId == material.Id).ToDictionaryAsync(x => x.WarehouseId, x => x.InventoryCount);
        Assert.Equal((6m, 4m), (stock[source.Id], stock[target.Id]));
        Assert.Null(transfer.AccountDocumentId);
        var read = await service.GetByIdAsync(transfer.Id);
        Assert.Equal((4m, "Main", "Emergency", "Omid Fazel"), (read.Count, read.SourceWarehouseTitle, read.DestinationWareHouseTitle, read.DeliveryUserName));
        Assert.Equal((material.Id, "Mask", 4m), (read.Materials.Single().MaterialId, read.Materials.Single().MaterialName, read.Materials.Single().Count));
        // The export is filtered by the department both warehouses share. The test expects the
        // transfer's source, destination and delivery user in row 3, columns 2 to 4.
        using var sheet = new OfficeOpenXml.ExcelPackage(await service.ExportToExcelAsync(new GetWareHouseTransferParams { DepartmentId = source.DepartmentId }));
        var cells = sheet.Workbook.Worksheets.First().Cells;
        Assert.Equal(("Main", "Emergency", "Omid Fazel"), (cells[3, 2].Text, cells[3, 3].Text, cells[3, 4].Text));
        // Only 6 remain in the source after the first move, so asking for 7 must be refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddAsync(Move(7)));
    }

    [Fact]
    public async Task A_transfer_into_its_own_warehouse_is_refused_and_a_saved_one_without_a_document_is_deleted_once()
    {
        var (office, source, target, material, user) = await NewStoresAsync();
        // Saved straight through the fixture rather than the service, so no stock moves and no
        // accounting document is attached.
        var saved = await fx.SaveAsync(new WarehouseTransfer { SourceWareHouseId = source.Id, DestinationWareHouseId = target.Id, TransfereeUserId = user.Id, DeliveryUserId = user.Id, Count = 1 });
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IWareHouseTransferService>();

        // Source and destination are the same warehouse, so the request is rejected;
        // DeliveryUserId is left unset here.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddAsync(new AddWarehouseTransferDto
        {
            SourceWareHouseId = source.Id, DestinationWareHouseId = source.Id, TransfereeUserId = user.Id, Materials = [new() { MaterialId = material.Id, Count = 1 }]
        }));
        // The saved transfer has no accounting document, so deleting one is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAccountDocumentAsync(saved.Id));

        await service.DeleteAsync(saved.Id);
        Assert.False(await fx.Context(scope).WarehouseTransfers.AnyAsync(x => x.Id == saved.Id));
        // The row is already gone, so a second delete of the same id is refused rather than
        // ignored.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(saved.Id));
        Assert.Equal([1, 2], service.GetTransferTypes().Select(x => x.Id));
    }

    [Fact]
    public async Task Deleting_a_transfer_that_moved_stock_moves_it_back()
    {
        var (office, source, target, material, user) = await NewStoresAsync();
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IWareHouseTransferService>();
        var transfer = await service.AddAsync(new AddWarehouseTransferDto
        {
            SourceWareHouseId = source.Id, DestinationWareHouseId = target.Id, TransfereeUserId = user.Id, DeliveryUserId = user.Id, Materials = [new() { MaterialId = material.Id, Count = 4 }]
        });

        // Deleting reverses the move: source goes from 6 back to 10 and target from 4 to 0. The
        // target row stays in place at zero, which is why the lookup below still finds it.
        await service.DeleteAsync(transfer.Id);

        var stock = await fx.Context(scope).WareHouseMaterials.AsNoTracking().Where(x => x.MaterialId == material.Id).ToDictionaryAsync(x => x.WarehouseId, x => x.InventoryCount);
        Assert.Equal((10m, 0m), (stock[source.Id], stock[target.Id]));
        Assert.False(await fx.Context(scope).WarehouseTransfers.AnyAsync(x => x.Id == transfer.Id));
    }
}
