/*
 * Checks CopyCenterServiceAsync in the "CenterTariffs" fixture. One center service is copied from
 * a source office to two other offices and one clinic. Each target is then read through
 * FilterCenter, and each must hold exactly one service for that detail at the source's cost.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterService;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Persistence.Extensions;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.Clinics;

[Collection("CenterTariffs")]
public class CenterServiceCopyTests(CenterTariffsFixture fx)
{
    /// <summary>
    /// Every center needs a full City, State and Organization chain, so each call builds a new one.
    /// </summary>
    private static City City() => new() { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health" } } };

    [Fact]
    public async Task A_center_service_is_copied_to_each_office_and_clinic_asked_under_that_center()
    {
        var (source, first, second) = (await fx.SaveAsync(new Office { Title = "A", City = City() }), await fx.SaveAsync(new Office { Title = "B", City = City() }), await fx.SaveAsync(new Office { Title = "C", City = City() }));
        var clinic = await fx.SaveAsync(new Clinic { Name = "D", UniqeId = Guid.NewGuid(), City = City() });
        var detail = await fx.SaveAsync(new ServiceDetail { Title = "Dressing" });
        var service = await fx.SaveAsync(new CenterServiceDetail { ServiceDetailId = detail.Id, OfficeId = source.Id, ServiceCost = 1000 });
        // The scope is bound to the source office, the owner of the service that is copied.
        using var scope = fx.Scope(0, source.Id);

        await scope.ServiceProvider.GetRequiredService<ICenterServiceDetailService>().CopyCenterServiceAsync(new CopyCenterServiceDto { Offices = [first.Id, second.Id], Clinics = [clinic.Id], CenterServiceIds = [service.Id] });

        // BaseCenterDto takes the clinic id first and the office id second, so each target is
        // filtered on its own kind of center.
        foreach (var center in new[] { new BaseCenterDto(null, first.Id), new BaseCenterDto(null, second.Id), new BaseCenterDto(clinic.Id, null) })
            Assert.Equal(1000, (await fx.Context(scope).CenterServiceDetails.AsNoTracking().FilterCenter(center).SingleAsync(x => x.ServiceDetailId == detail.Id)).ServiceCost);
    }
}
