/*
 * Drives the warehouse service through a Ward: a fresh office with one department, two stores in
 * it, and one material with no stock rows yet. Stock changes go through the service. LogAsync
 * reads the material's transaction rows untracked, in id order, as tuples of type, count and
 * inventory after the move, and each test checks the log this way. Flags on the calls change the
 * usual path: ignoreTransaction raises stock without a log row, ignoreInventoryCountValidation
 * lets a decrease larger than the stock go through, and saveNow saves a logged move by itself.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Material;
using VelraNo.Application.DTOs.Requests.WareHouse;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Warehouses;

/// <summary>
/// A material's stock in the two stores of one department: raised, lowered, taken across the
/// department, logged, rolled back, asked for and checked against its order limit.
/// </summary>
[Collection("Warehouses")]
public class WarehouseServiceTests(WarehousesFixture fx)
{
    /// <summary>
    /// Holds the rows each test starts from, and both stores belong to the one department.
    /// </summary>
    private record Ward(Office Office, Department Department, Warehouse First, Warehouse Second, Material Material);

    private async Task<Ward> SaveWardAsync()
    {
        var office = await fx.SaveAsync(new Office
        {
            Title = "Stock", City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } }
        });
        var department = await fx.SaveAsync(new Department { Title = "Ward", OfficeId = office.Id });
        var first = await fx.SaveAsync(new Warehouse { Title = "First", DepartmentId = department.Id });
        var second = await fx.SaveAsync(new Warehouse { Title = "Second", DepartmentId = department.Id });
        var unit = await fx.SaveAsync(new MaterialUnitType { Title = "Box", OfficeId = office.Id });
        // The material starts with no WareHouseMaterials row in either store.
        var material = await fx.SaveAsync(new Material { Name = "Gauze", MaterialUnitTypeId = unit.Id, OfficeId = office.Id });
        return new Ward(office, department, first, second, material);
    }

    private static IWarehouseService Service(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<IWarehouseService>();

    /// <summary>
    /// Builds a stock change of the given number of sub-units of the ward's material in the given
    /// store.
    /// </summary>
    private static UpdateMaterialInventoryCountDto Change(Ward ward, Warehouse store, decimal count) =>
        new() { MaterialId = ward.Material.Id, WareHouseId = store.Id, SubUnitCount = count };

    /// <summary>
    /// Ordering by Id lists the moves in the order their rows were written, and the query runs
    /// before the projection into tuples.
    /// </summary>
    private async Task<List<(WareHouseTransactionType, decimal, decimal)>> LogAsync(IServiceScope scope, Ward ward) =>
        (await fx.Context(scope).WarehouseTransactions.AsNoTracking().Where(x => x.MaterialId == ward.Material.Id).OrderBy(x => x.Id).ToListAsync())
            .Select(x => (x.TransactionType, x.Count, x.CurrentInventory)).ToList();

    [Fact]
    public async Task Stock_is_raised_into_a_new_row_lowered_within_it_clamped_when_asked_and_each_move_is_logged()
    {
        var ward = await SaveWardAsync();
        using var scope = fx.Scope(officeId: ward.Office.Id);

        // The first increase creates the First store's row at 10, and the decrease of 4 then
        // leaves 6.
        await Service(scope).IncreaseMaterialInventoryCountAsync(Change(ward, ward.First, 10));
        await Service(scope).DecreaseMaterialInventoryCountAsync(Change(ward, ward.First, 4));
        // Taking 7 from 6 is refused, and so is taking 1 from the Second store, which has no row.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).DecreaseMaterialInventoryCountAsync(Change(ward, ward.First, 7)));
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).DecreaseMaterialInventoryCountAsync(Change(ward, ward.Second, 1)));
        Assert.Equal(6m, await Service(scope).InventoryInquiryByWareHouseAsync(ward.Material.Id, ward.First.Id));
        // With the check switched off, taking 9 from 6 stops at 0 instead of going negative,
        // although the log still records a move of 9.
        await Service(scope).DecreaseMaterialInventoryCountAsync(Change(ward, ward.First, 9), ignoreInventoryCountValidation: true);

        Assert.Equal(0m, await Service(scope).InventoryInquiryByWareHouseAsync(ward.Material.Id, ward.First.Id));
        Assert.Equal([(WareHouseTransactionType.Incoming, 10m, 10m), (WareHouseTransactionType.Outgoing, 4m, 6m), (WareHouseTransactionType.Outgoing, 9m, 0m)],
            await LogAsync(scope, ward));
    }

    [Fact]
    public async Task A_logged_move_is_saved_on_its_own_and_a_rollback_undoes_the_moves_of_the_same_references_without_a_trace()
    {
        var ward = await SaveWardAsync();
        using var scope = fx.Scope(officeId: ward.Office.Id);
        // ignoreTransaction raises the stock to 8 without writing a log row, so the log holds only
        // the move added next.
        await Service(scope).IncreaseMaterialInventoryCountAsync(Change(ward, ward.First, 8), ignoreTransaction: true);
        // This call only logs the move and leaves the stock at 8, which is why the rollback below
        // reaches 11.
        await Service(scope).AddWareHouseTransactionAsync(new AddWareHouseTransactionDto
        {
            TransactionType = WareHouseTransactionType.Outgoing, Count = 3, MaterialId = ward.Material.Id, WareHouseId = ward.First.Id, CurrentInventory = 5
        }, saveNow: true);
        Assert.Single(await LogAsync(scope, ward));

        // The logged outgoing move of 3 is put back, so the store holds 11 and the log is empty.
        await Service(scope).RollBackWareHouseOperationAsync(new RollbackWarehouseOperationDto { MaterialId = ward.Material.Id });

        Assert.Equal(11m, await Service(scope).InventoryInquiryByWareHouseAsync(ward.Material.Id, ward.First.Id));
        Assert.Empty(await LogAsync(scope, ward));
    }

    [Fact]
    public async Task A_department_is_served_from_its_stores_in_turn_and_its_stock_is_summed_by_department_and_center()
    {
        var ward = await SaveWardAsync();
        using var scope = fx.Scope(officeId: ward.Office.Id);
        // The department starts with 4 in First and 6 in Second, 10 in all, and no log rows.
        await Service(scope).IncreaseMaterialInventoryCountAsync(Change(ward, ward.First, 4), ignoreTransaction: true);
        await Service(scope).IncreaseMaterialInventoryCountAsync(Change(ward, ward.Second, 6), ignoreTransaction: true);
        Assert.Equal(10m, await Service(scope).InventoryInquiryByDepartmentAsync(ward.Material.Id, ward.Department.Id));
        // Asking for 11 from the department's 10 is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => Service(scope).DecreaseMaterialInventoryCountByDepartmentAsync(
            new UpdateMaterialInventoryCountByDepartmentDto { MaterialId = ward.Material.Id, DepartmentId = ward.Department.Id, Count = 11 }));

        await Service(scope).DecreaseMaterialInventoryCountByDepartmentAsync(
            new UpdateMaterialInventoryCountByDepartmentDto { MaterialId = ward.Material.Id, DepartmentId = ward.Department.Id, Count = 7 });

        // After taking 7, the two stores together hold 3; the test checks only the sum, not how
        // the 7 was split between them.
        var stores = await fx.Context(scope).WareHouseMaterials.AsNoTracking().Where(x => x.MaterialId == ward.Material.Id).ToDictionaryAsync(x => x.WarehouseId, x => x.InventoryCount);
        Assert.Equal(3m, stores[ward.First.Id] + stores[ward.Second.Id]);
        var log = await LogAsync(scope, ward);
        // Taking 7 is more than either store held, so both are drawn on, giving two log rows that
        // add up to 7.
        Assert.Equal((2, 7m), (log.Count, log.Sum(x => x.Item2)));
        // The center-wide figure for the material is the same 3, and passing the Second store's id
        // narrows it to that store's stock.
        Assert.Equal(3m, await Service(scope).InventoryInquiryByCentersAsync(ward.Material.Id));
        Assert.Equal(stores[ward.Second.Id], await Service(scope).InventoryInquiryByCentersAsync(ward.Material.Id, ward.Second.Id));
    }

    [Fact]
    public async Task Stores_at_or_under_their_order_limit_are_reported_for_the_center_and_the_material()
    {
        var ward = await SaveWardAsync();
        // First sits exactly at its limit of 2 and counts as reached, while Second holds 9 against
        // a limit of 5 and does not.
        var low = await fx.SaveAsync(new WareHouseMaterials { WarehouseId = ward.First.Id, MaterialId = ward.Material.Id, InventoryCount = 2, OrderLimit = 2 });
        await fx.SaveAsync(new WareHouseMaterials { WarehouseId = ward.Second.Id, MaterialId = ward.Material.Id, InventoryCount = 9, OrderLimit = 5 });
        using var scope = fx.Scope(officeId: ward.Office.Id);

        // The result is the id of the WareHouseMaterials row, not the id of the warehouse.
        Assert.Equal([low.Id], await Service(scope).WareHousesReachedOrderLimitAsync(ward.Material.Id, null, ward.Office.Id));
        // The report row names the material, store and department of the one store that reached
        // its limit.
        var reached = Assert.Single(await Service(scope).MaterialsReachedOrderLimitAsync(new BaseCenterDto(null, ward.Office.Id)));
        Assert.Equal(("Gauze", "First", "Ward", 2m, (int?)2), (reached.MaterilName, reached.WareHouseName, reached.DepartmentName, reached.InventoryCount, reached.OrderLimit));
    }
}
