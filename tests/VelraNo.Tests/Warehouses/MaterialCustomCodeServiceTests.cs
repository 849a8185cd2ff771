/*
 * Checks the material custom code service in one office. A material gets one code for each of two
 * insurers, one code is then edited, and listing by material returns each insurer's name with its
 * current code. Adding a second code for an insurer that already has one is refused.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.MaterialCustomCode;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Tests.Warehouses;

[Collection("Warehouses")]
public class MaterialCustomCodeServiceTests(WarehousesFixture fx)
{
    [Fact]
    public async Task A_material_takes_one_code_per_insurer_in_the_center_listed_with_the_insurers_name()
    {
        var office = await fx.SaveAsync(new Office
        {
            Title = "Codes", City = new City { Name = "Sari", State = new State { Name = "Mazandaran", Organization = new Organization { Name = "Health" } } }
        });
        var unit = await fx.SaveAsync(new MaterialUnitType { Title = "Box", OfficeId = office.Id });
        var material = await fx.SaveAsync(new Material { Name = "Gloves", MaterialUnitTypeId = unit.Id, OfficeId = office.Id });
        var health = await fx.SaveAsync(new Insurance { Name = "Health", CenterCode = "C-1" });
        var armed = await fx.SaveAsync(new Insurance { Name = "Armed", CenterCode = "C-2" });
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialCustomCodeService>();

        var id = await service.AddAsync(new AddMaterialCustomCodeDto { MaterialId = material.Id, InsuranceId = health.Id, Code = "H1" });
        await service.AddAsync(new AddMaterialCustomCodeDto { MaterialId = material.Id, InsuranceId = armed.Id, Code = "A1" });
        // The update keeps the same material and insurer and changes only the code. H1 therefore
        // becomes H2 in place, and no third row is added.
        await service.UpdateAsync(new UpdateMaterialCustomCodeDto { Id = id, MaterialId = material.Id, InsuranceId = health.Id, Code = "H2" });

        // The results are sorted by insurer name, so Armed comes before Health whatever order the
        // service returns.
        Assert.Equal([("Armed", "A1"), ("Health", "H2")], (await service.GetAsync(material.Id)).Select(x => (x.InsuranceName, x.Code)).OrderBy(x => x.InsuranceName));
        // Armed already has A1 for this material, so adding A2 is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddAsync(new AddMaterialCustomCodeDto { MaterialId = material.Id, InsuranceId = armed.Id, Code = "A2" }));
    }
}
