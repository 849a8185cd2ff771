/*
 * Checks how the list of services in a reception service group is set, toggled, deleted and
 * offered as a priced select list. Each test saves its own group and services on the shared
 * reception fixture, then drives the group's service through a default scope. The rows are read
 * back through the same service.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.ReceptionServiceGroupService;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;

namespace VelraNo.Tests.Receptions;

/// <summary>The services of a reception service group, through the start's container on the reception tests' own database.</summary>
[Collection("Receptions")]
public class ReceptionServiceGroupServiceServiceTests(ReceptionsFixture fixture)
{
    [Fact]
    public async Task A_groups_services_are_replaced_toggled_and_deleted_and_an_unknown_service_is_refused()
    {
        var group = await fixture.SaveAsync(new ReceptionServiceGroup { Name = "Check-up" });
        var first = await fixture.SaveAsync(new ServiceDetail { Title = "Visit" });
        var second = await fixture.SaveAsync(new ServiceDetail { Title = "Blood test" });
        using var scope = fixture.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IReceptionServiceGroupServiceService>();

        // Worked through: setting [Visit] and then [Visit, Blood test] leaves two rows, not three,
        // so the second update sets the list rather than adding to it.
        await service.UpdateAsync(new CreateReceptionServiceGroupServiceDto { GroupId = group.Id, ServiceDetailIds = [first.Id] });
        await service.UpdateAsync(new CreateReceptionServiceGroupServiceDto { GroupId = group.Id, ServiceDetailIds = [first.Id, second.Id] });
        var rows = (await service.GetAsync(group.Id)).ToList();
        Assert.Equal(["Blood test", "Visit"], rows.Select(x => x.ServiceDetailName).Order());

        // rows[0] is whichever row the list returned first, and the checks don't depend on which
        // one it is. Toggling keeps the row listed but marks it IsDelete, and deleting then drops
        // it from the list.
        await service.ToggleAsync(rows[0].Id);
        Assert.Single(await service.GetAsync(group.Id), x => x.IsDelete);
        await service.DeleteAsync(rows[0].Id);
        Assert.Single(await service.GetAsync(group.Id));
        // An id that matches no service detail is refused. The list still holds its one row
        // afterwards, so the failed update changed nothing.
        await Assert.ThrowsAsync<BadRequestException>(() => service.UpdateAsync(new CreateReceptionServiceGroupServiceDto { GroupId = group.Id, ServiceDetailIds = [int.MaxValue] }));
        Assert.Single(await service.GetAsync(group.Id));
    }

    [Fact]
    public async Task The_select_list_offers_the_groups_services_of_the_contract_priced_and_refuses_an_unknown_contract()
    {
        // The contract is saved without an office and with a new tariff of its own.
        var contract = await fixture.SaveAsync(new InsuranceContract { MainCenterTariff = new CenterTariff { Title = "Base" }, StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1) });
        var group = await fixture.SaveAsync(new ReceptionServiceGroup { Name = "Dental" });
        // The center service detail is priced 90000 under the contract, and the group is given its
        // service detail id.
        var detail = await fixture.SaveAsync(new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "Filling" }, InsuranceContractId = contract.Id, ServiceCost = 90000 });
        using var scope = fixture.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IReceptionServiceGroupServiceService>();
        await service.UpdateAsync(new CreateReceptionServiceGroupServiceDto { GroupId = group.Id, ServiceDetailIds = [detail.ServiceDetailId] });

        // The select item's Id is the group row's id, not the center service detail's, and its
        // cost is the contract's 90000.
        var item = Assert.Single(await service.GetSelectListAsync(new GetReceptionServiceGroupServiceParams { GroupId = group.Id, InsuranceContractId = contract.Id, TaminSrvCodes = [] }));
        Assert.Equal((await service.GetAsync(group.Id)).Single().Id, item.Id);
        Assert.Equal(90000, item.ServiceCost);
        // A contract id that no row has is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.GetSelectListAsync(new GetReceptionServiceGroupServiceParams { GroupId = group.Id, InsuranceContractId = int.MaxValue, TaminSrvCodes = [] }));
    }

    [Fact]
    public async Task The_select_list_without_a_contract_offers_the_groups_services()
    {
        var group = await fixture.SaveAsync(new ReceptionServiceGroup { Name = "Eyes" });
        // Here the detail has no contract and the request names none, and the item is priced at
        // the detail's own 70000.
        var detail = await fixture.SaveAsync(new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "Eye exam" }, ServiceCost = 70000 });
        using var scope = fixture.Scope();
        var service = scope.ServiceProvider.GetRequiredService<IReceptionServiceGroupServiceService>();
        await service.UpdateAsync(new CreateReceptionServiceGroupServiceDto { GroupId = group.Id, ServiceDetailIds = [detail.ServiceDetailId] });

        var item = Assert.Single(await service.GetSelectListAsync(new GetReceptionServiceGroupServiceParams { GroupId = group.Id, TaminSrvCodes = [] }));
        Assert.Equal(70000, item.ServiceCost);
    }
}
