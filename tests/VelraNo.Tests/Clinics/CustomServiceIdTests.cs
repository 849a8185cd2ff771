/*
 * Checks that a center's service search by custom id only matches custom ids saved under its own
 * office. Two centers are saved, and custom id 77 is given twice. It goes to a new Scan service
 * under the first center's office, and to the first center's existing service detail under the
 * second office. A search in the first office must return only Scan.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterService;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Tests.Persistence;

namespace VelraNo.Tests.Clinics;

[Collection("Repositories")]
public class CustomServiceIdTests(RepositoriesFixture fixture)
{
    [Fact]
    public async Task A_centers_services_are_found_by_its_own_custom_id_only()
    {
        var (center, other) = (await ReceptionCenter.SaveAsync(fixture), await ReceptionCenter.SaveAsync(fixture));
        var scan = await fixture.SaveAsync(new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "Scan" }, InsuranceContractId = center.Service.InsuranceContractId, OfficeId = center.Office.Id });
        await fixture.SaveAsync(new ServiceDetailCustomId { ServiceDetailId = scan.ServiceDetailId, CustomId = 77, OfficeId = center.Office.Id });
        // Same custom id 77, but saved under the other office, for the detail of center.Service.
        await fixture.SaveAsync(new ServiceDetailCustomId { ServiceDetailId = center.Service.ServiceDetailId, CustomId = 77, OfficeId = other.Office.Id });
        using var scope = fixture.Scope(officeId: center.Office.Id);

        // The scope is opened with only the first center's office id.
        var page = await scope.ServiceProvider.GetRequiredService<ICenterServiceDetailService>().GetServicesAsync(new GetCenterServiceParamteres { CustomId = 77, PageNumber = 1, PageSize = 10 });

        Assert.Equal([scan.Id], page.List.Select(x => x.Id));
    }
}
