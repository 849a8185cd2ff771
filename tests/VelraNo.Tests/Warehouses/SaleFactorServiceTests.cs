/*
 * Tests the sale factor service: sales that take stock out of a store, reading, editing and
 * deleting them, pricing lines, the sales overviews, and sales tied to a reception. NewShopAsync
 * builds a fresh office with one store holding 10 of a material priced at 400 under a free
 * insurer, plus a patient. Sale builds an uninsured sale of a given count, and StockAsync reads
 * the store's count back. The assertions mostly follow the stock from 10 through each create, edit
 * and delete.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.SaleFactors;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Tests.Warehouses;

[Collection("Warehouses")]
public class SaleFactorServiceTests(WarehousesFixture fx)
{
    /// <summary>
    /// Returns everything a sale needs; each call makes new rows, so tests do not share stock.
    /// </summary>
    private async Task<(Office Office, Warehouse Store, MaterialInsuranceAmount Amount, Patient Patient)> NewShopAsync()
    {
        var office = await fx.SaveAsync(new Office
        {
            Title = "Shop", City = new City { Name = "Kerman", State = new State { Name = "Kerman", Organization = new Organization { Name = "Health" } } }
        });
        // The store's department belongs to the office; the reception test books its visit to this
        // department.
        var store = await fx.SaveAsync(new Warehouse { Title = "Counter", Department = new Department { Title = "Sales", OfficeId = office.Id } });
        var unit = await fx.SaveAsync(new MaterialUnitType { Title = "Pack", OfficeId = office.Id });
        var amount = await fx.SaveAsync(new MaterialInsuranceAmount
        {
            Material = new Material { Name = "Bandage", MaterialUnitTypeId = unit.Id, SalePrice = 400, OfficeId = office.Id },
            Insurance = new Insurance { Name = "Free", CenterCode = "S-1" }, OfficeId = office.Id
        });
        // The starting stock of 10 that each test takes from and gives back to.
        await fx.SaveAsync(new WareHouseMaterials { WarehouseId = store.Id, MaterialId = amount.MaterialId, InventoryCount = 10 });
        // The national code is the first ten hex characters of a new Guid, giving each patient a
        // different code.
        var patient = await fx.SaveAsync(new Patient
        {
            User = new User { FirstName = "Nima", LastName = "Saberi", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() }
        });
        return (office, store, amount, patient);
    }

    /// <summary>
    /// Payable is 400 times the count, the material's sale price; a count of 3 gives 1200.
    /// </summary>
    private static AddSaleFactorDto Sale(Warehouse store, MaterialInsuranceAmount amount, Patient patient, decimal count) => new()
    {
        WithoutInsurance = true, WareHouseId = store.Id, PatientId = patient.Id, SaleDate = DateTime.Now, Payable = (long)(400 * count),
        SaleFactorDetails = [new() { MaterialInsuranceAmountId = amount.Id, Count = count }]
    };

    /// <summary>
    /// FirstAsync fails if the store has no stock row for the material.
    /// </summary>
    private Task<decimal> StockAsync(IServiceScope scope, Warehouse store, MaterialInsuranceAmount amount) =>
        fx.Context(scope).WareHouseMaterials.AsNoTracking().Where(x => x.WarehouseId == store.Id && x.MaterialId == amount.MaterialId)
            .Select(x => x.InventoryCount).FirstAsync();

    [Fact]
    public async Task A_sale_takes_its_lines_out_of_the_store_is_read_back_edited_and_deleted_with_its_stock_returned()
    {
        var (office, store, amount, patient) = await NewShopAsync();
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<ISaleFactorService>();

        // Selling 3 leaves 10 - 3 = 7.
        var factor = await service.CreateAsync(Sale(store, amount, patient, 3));

        Assert.Equal(7m, await StockAsync(scope, store, amount));
        var read = await service.GetByIdAsync(factor.Id);
        // PersonFullName joins the patient's first and last names with a space; the single line's
        // unit price is the sale price 400.
        Assert.Equal(("Nima Saberi", 400L), (read.PersonFullName, read.SaleFactorDetails.Single().UnitPrice));
        Assert.Single(await service.GetDetailByCustomIdAsync(factor.CustomId!.Value));
        Assert.Contains(await service.GetAsync(new SearchFactorParams()), x => x.Id == factor.Id);
        // Deleting the accounting voucher of this new factor is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAccountDocumentAsync(factor.Id));

        var edit = Sale(store, amount, patient, 5);
        // Editing the line to 5 leaves 10 - 5 = 5, not 7 - 5 = 2: the old 3 are returned before
        // the new 5 are taken.
        await service.UpdateAsync(new EditSaleFactorDto { Id = factor.Id, WithoutInsurance = true, WareHouseId = store.Id, SaleFactorDetails = edit.SaleFactorDetails });
        Assert.Equal(5m, await StockAsync(scope, store, amount));

        await service.DeleteAsync(factor.Id);
        // Deleting the factor returns all 5, back to 10.
        Assert.Equal(10m, await StockAsync(scope, store, amount));
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(factor.Id));
        // A sale of 11 is more than the 10 in stock and is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.CreateAsync(Sale(store, amount, patient, 11)));
    }

    [Fact]
    public async Task Lines_are_priced_through_their_insurance_amount_and_an_unknown_one_is_refused()
    {
        var (office, _, amount, _) = await NewShopAsync();
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<ISaleFactorService>();

        // Two at the sale price of 400 give a line price of 800.
        var priced = await service.CalculateFactorDetailsAsync(new CalculateFactorDetailsDto { Materials = [new() { MaterialInsuranceAmountId = amount.Id, Count = 2 }] });

        Assert.Equal(("Bandage", 800L), (priced.Materials.Single().MaterialName, priced.Materials.Single().Price));
        // An id 1000 past the saved amount is used as one that does not exist.
        await Assert.ThrowsAsync<BadRequestException>(() => service.CalculateFactorDetailsAsync(new CalculateFactorDetailsDto
        {
            Materials = [new() { MaterialInsuranceAmountId = amount.Id + 1000, Count = 1 }]
        }));
    }

    [Fact]
    public async Task The_overviews_sum_a_sale_per_warehouse_customer_and_material()
    {
        var (office, store, amount, patient) = await NewShopAsync();
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<ISaleFactorService>();
        await service.CreateAsync(Sale(store, amount, patient, 2));
        // PersianCalendar gives today's year and month in that calendar for the monthly fields;
        // From and UpTo span today until tomorrow.
        var today = new System.Globalization.PersianCalendar();
        var request = new SalesOverviewRequest
        {
            From = DateTime.Today, UpTo = DateTime.Today.AddDays(1), Year = today.GetYear(DateTime.Now), Month = today.GetMonth(DateTime.Now)
        };

        // Single asserts that each overview holds only this sale: 2 units out of the store, and 2
        // x 400 = 800 for the customer and for the material.
        var byStore = (await service.SalesOverviewByWareHouseAsync(request)).Details.Single();
        var byCustomer = (await service.SalesOverviewByCustomerAsync(request)).List.Single();
        var byMaterial = await service.SalesOverviewByMaterialAsync(request);

        Assert.Equal((store.Id, 2m), (byStore.WareHouseId, byStore.OutputFirstUnitCount));
        Assert.Equal((patient.Id, "Nima Saberi", 800L), (byCustomer.Id, byCustomer.CustomerName, byCustomer.SaleAmount));
        Assert.Equal((800m, "Bandage"), (byMaterial.Sum, byMaterial.Materials.Single().Name));
        Assert.NotEmpty((await service.ExportToExcelAsync(new SearchFactorParams())).ToArray());
        // The sale has no accounting person, so that overview is empty, while profit and loss has
        // one detail.
        Assert.Empty((await service.SalesOverviewByAccountingPersonAsync(request)).List);
        Assert.Single((await service.SalesOverviewByProfitAndLossAsync(request)).Details);
    }

    [Fact]
    public async Task A_receptions_sale_books_its_materials_to_the_visit_from_the_departments_stock_and_an_edit_replaces_them_or_gives_them_back_to_the_store()
    {
        var (office, store, amount, patient) = await NewShopAsync();
        // A reception of the patient in the store's department gives the sale a visit to book its
        // materials to.
        var reception = await fx.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, OfficeId = office.Id, DepartmentId = store.DepartmentId });
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<ISaleFactorService>();
        var sale = Sale(store, amount, patient, 2);
        // Only the created sale carries the reception; the edit sale is used just for its lines.
        sale.ReceptionId = reception.Id;
        var edit = Sale(store, amount, patient, 1);

        var factor = await service.CreateAsync(sale);
        // Creating with 2 leaves 8.
        Assert.Equal(8m, await StockAsync(scope, store, amount));
        await service.UpdateAsync(new EditSaleFactorDto { Id = factor.Id, ReceptionId = reception.Id, WithoutInsurance = true, WareHouseId = store.Id, SaleFactorDetails = edit.SaleFactorDetails });

        // Editing to 1 gives one unit back, making 9, and the visit's used materials become one
        // row of count 1 costing 400.
        Assert.Equal(9m, await StockAsync(scope, store, amount));
        var used = Assert.Single(await fx.Context(scope).UsedMaterials.AsNoTracking().Where(x => x.ReceptionId == reception.Id).ToListAsync());
        Assert.Equal((1m, 400L), (used.Count, used.MaterialCost));

        // An edit with no lines returns the last unit, back to 10, and leaves the visit with no
        // used materials.
        await service.UpdateAsync(new EditSaleFactorDto { Id = factor.Id, ReceptionId = reception.Id, WithoutInsurance = true, WareHouseId = store.Id, SaleFactorDetails = [] });
        Assert.Equal(10m, await StockAsync(scope, store, amount));
        Assert.False(await fx.Context(scope).UsedMaterials.AnyAsync(x => x.ReceptionId == reception.Id));
    }
}
