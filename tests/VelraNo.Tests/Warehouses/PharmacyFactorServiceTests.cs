/*
 * Checks the pharmacy factor service against two sale factors of one office: one flagged as
 * pharmacy and carrying a description, and a plain one without the flag. Reading and deleting are
 * expected to work only on the flagged factor. Deleting its account document is refused because it
 * has none. The delete is confirmed by querying the context of the same scope.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.MaterialSale;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Tests.Warehouses;

[Collection("Warehouses")]
public class PharmacyFactorServiceTests(WarehousesFixture fx)
{
    [Fact]
    public async Task A_pharmacy_factor_of_the_center_is_read_has_no_document_to_delete_and_is_deleted_while_a_plain_sale_is_not_one()
    {
        var office = await fx.SaveAsync(new Office
        {
            Title = "Pharmacy", City = new City { Name = "Ilam", State = new State { Name = "Ilam", Organization = new Organization { Name = "Health" } } }
        });
        var warehouse = await fx.SaveAsync(new Warehouse { Title = "Drugs", Department = new Department { Title = "Pharmacy", OfficeId = office.Id } });
        // The Pharmacy flag is what sets this factor apart from the plain sale below.
        var factor = await fx.SaveAsync(new SaleFactor { Pharmacy = true, WareHouseId = warehouse.Id, OfficeId = office.Id, CustomId = 3, FactorSum = 900, Description = "night shift" });
        var sale = await fx.SaveAsync(new SaleFactor { WareHouseId = warehouse.Id, OfficeId = office.Id });
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IPharmacyFactorService>();

        Assert.NotNull(await service.GetByIdAsync(factor.Id));
        Assert.Equal("night shift", (await service.GetByIdAsync(factor.Id)).Description);
        // The plain sale isn't a pharmacy factor, so reading it through this service is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetByIdAsync(sale.Id));
        // The factor has no account document, so deleting its document is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAccountDocumentAsync(factor.Id));

        await service.DeleteAsync(factor.Id);
        Assert.False(await fx.Context(scope).SaleFactors.AnyAsync(x => x.Id == factor.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(sale.Id));
    }
}
