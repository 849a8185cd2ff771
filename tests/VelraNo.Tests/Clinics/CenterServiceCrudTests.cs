/*
 * Runs the center service and supplementary contract services through request scopes from the
 * "Clinics" fixture, each test on a fresh office. The first test covers one service under one
 * insurance fund through add, duplicate refusal, edit, the lookup variants, toggle, contract
 * pricing in the list, and delete. The second covers a supplementary insurance contract: its
 * tariff must belong to the center and its insurer must exist. It then goes through read, a full
 * replacement of its services, active filtering, toggling and a hard delete.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterService;
using VelraNo.Application.DTOs.Requests.SupplementaryInsuranceContract;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.SupplementaryInsurances;
using VelraNo.Services.Dto.Requests;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// A center's own services under a fund and its supplementary insurance contracts: added, read, edited, toggled and deleted.
/// </summary>
[Collection("Clinics")]
public class CenterServiceCrudTests(ClinicsFixture fx)
{
    [Fact]
    public async Task A_service_is_added_once_per_fund_read_edited_toggled_listed_and_deleted()
    {
        var office = await fx.Office();
        // The Insurance row is given its Id explicitly, drawn at random so runs sharing the store
        // are unlikely to pick the same key.
        var insurance = await fx.SaveAsync(new Insurance { Id = Random.Shared.Next(100_000, int.MaxValue), Name = "Fund owner", CenterCode = "8" });
        var fund = await fx.SaveAsync(new InsuranceFunds { Name = "Main", InsuranceId = insurance.Id });
        // The Guid makes the title unique, since the select list and the services page below
        // search by title.
        var detail = await fx.SaveAsync(new ServiceDetail { Title = "Dressing " + Guid.NewGuid() });
        using var scope = fx.Request(office.Id);
        var services = scope.Get<ICenterServiceDetailService>();
        AddCenterServiceDto Add(int detailId, int fundId) => new() { ServiceDetailId = detailId, InsuranceFundsId = fundId, OfficeId = office.Id, ServiceCost = 500 };
        // Either an unknown service detail or an unknown fund refuses the add.
        await Assert.ThrowsAsync<BadRequestException>(() => services.AddAsync(Add(int.MaxValue, fund.Id)));
        await Assert.ThrowsAsync<BadRequestException>(() => services.AddAsync(Add(detail.Id, int.MaxValue)));

        var service = await services.AddAsync(Add(detail.Id, fund.Id));
        // A second service for the same detail and fund is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => services.AddAsync(Add(detail.Id, fund.Id)));
        await services.UpdateAsync(new UpdateCenterServiceDto { Id = service.Id, ServiceCost = 800, InsurancePercent = 30, Comment = "after" });
        var read = await services.GetByIdAsync(service.Id);
        Assert.Equal((800L, 30f, detail.Title), (read.ServiceCost, read.InsurancePercent, read.ServiceDetailTitle));
        // The center-scoped GetById returns the detail's id and title as a pair.
        Assert.Equal((detail.Id, detail.Title), await services.GetById(new BaseCenterDto(null, office.Id), service.Id));
        Assert.Equal((detail.Title, false), await services.GetById(service.Id));
        // This overload returns null for an unknown id, while GetByIdAsync throws.
        Assert.Null(await services.GetById(int.MaxValue));
        Assert.Equal([detail.Id], (await services.GetSelectListAsync(detail.Title)).Select(x => x.ServiceDetailId));
        await Assert.ThrowsAsync<BadRequestException>(() => services.UpdateAsync(new UpdateCenterServiceDto { Id = int.MaxValue }));

        await services.ToggleAsync(service.Id);
        // The toggled service drops out of the title search of the select list.
        Assert.Empty(await services.GetSelectListAsync(detail.Title));
        await Assert.ThrowsAsync<BadRequestException>(() => services.ToggleAsync(int.MaxValue));
        var contract = await fx.SaveAsync(new InsuranceContract { Title = "Listed", OfficeId = office.Id, MainCenterTariff = new CenterTariff { Title = "T", OfficeId = office.Id },
            EndDate = DateTime.Today.AddYears(1), Services = [new() { ServiceDetailId = detail.Id, OfficeId = office.Id, ServiceCost = 100 }] });
        var page = await services.GetServicesAsync(new GetCenterServiceParamteres { Title = detail.Title, PageNumber = 1, PageSize = 10 });
        // The page shows one row for the detail, at the contract's cost of 100 rather than the
        // center service's 800.
        Assert.Equal([(detail.Id, 100L)], page.List.Select(x => (x.ServiceDetailId, x.ServiceCost)));

        await services.DeleteAsync(service.Id);
        await Assert.ThrowsAsync<BadRequestException>(() => services.GetByIdAsync(service.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => services.DeleteAsync(service.Id));
    }

    [Fact]
    public async Task A_supplementary_contract_needs_its_centers_tariff_and_is_read_edited_toggled_listed_and_deleted()
    {
        var office = await fx.Office();
        var (scan, test) = (await fx.SaveAsync(new ServiceDetail { Title = "Scan" }), await fx.SaveAsync(new ServiceDetail { Title = "Test" }));
        var tariff = await fx.SaveAsync(new CenterTariff { Title = "Main", OfficeId = office.Id, EndDate = DateTime.Today.AddYears(1), IsActive = true });
        // This tariff has no OfficeId, so it does not belong to the center and cannot be the main
        // tariff.
        var foreign = await fx.SaveAsync(new CenterTariff { Title = "Other", EndDate = DateTime.Today.AddYears(1) });
        var insurer = await fx.SaveAsync(new SupplementaryInsurance { Title = "Dana" });
        using var scope = fx.Request(office.Id);
        var contracts = scope.Get<ISupplementInsuranceContractService>();
        AddSupplementaryInsuranceContractDto Add(int tariffId, int insurerId) => new() { Title = "Gold", MainCenterTariffId = tariffId, SupplementaryInsuranceId = insurerId,
            StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1), IsActive = true, Services = [] };
        await Assert.ThrowsAsync<BadRequestException>(() => contracts.AddInsuranceContractAsync(Add(foreign.Id, insurer.Id)));
        await Assert.ThrowsAsync<BadRequestException>(() => contracts.AddInsuranceContractAsync(Add(tariff.Id, int.MaxValue)));

        var added = Add(tariff.Id, insurer.Id);
        (added.Comment, added.DiscountPercent, added.Services) = ("Staff", 10, [new() { ServiceDetailId = scan.Id, SupplementInsurancePercent = 40, Price = 700 }, new() { ServiceDetailId = test.Id, SupplementInsuranceFixedAmount = 90, Price = 300 }]);
        var contract = await contracts.AddInsuranceContractAsync(added);
        var read = await contracts.GetInsuranceContractByIdAsync(contract.Id);
        Assert.Equal(("Staff", 10), (read.Comment, read.DiscountPercent));
        // Sorting by price and reversing puts scan (700) before test (300) to match the expected
        // order.
        Assert.Equal([(scan.Id, (int?)40, (long?)null, 700L), (test.Id, null, 90L, 300L)], read.Services.OrderBy(x => x.Price).Reverse().Select(x => (x.ServiceDetailId, x.SupplementInsurancePercent, x.SupplementInsuranceFixedAmount, x.Price)));
        // The update sends only test, at 350.
        await contracts.UpdateInsuranceContractAsync(new UpdateSupplementaryInsuranceContractDto { Id = contract.Id, Title = "Platinum", MainCenterTariffId = tariff.Id,
            SupplementaryInsuranceId = insurer.Id, StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1), IsActive = true, Services = [new() { ServiceDetailId = test.Id, Price = 350 }] });
        read = await contracts.GetInsuranceContractByIdAsync(contract.Id);
        Assert.Equal("Platinum", read.Title);
        // Only test remains, so the update replaces the service list rather than merging into it.
        Assert.Equal([(test.Id, 350L)], read.Services.Select(x => (x.ServiceDetailId, x.Price)));
        await Assert.ThrowsAsync<BadRequestException>(() => contracts.GetInsuranceContractByIdAsync(int.MaxValue));
        Assert.Equal([("Platinum", "Dana", "Main")], (await contracts.GetInsuranceContractsAsync(new BaseCenterDto(null, office.Id) { IsActive = true })).Select(x => (x.Title, x.SupplementaryInsuranceName, x.MainCenterTariffName)));

        await contracts.ToggleActiveAsync(contract.Id);
        Assert.Empty(await contracts.GetInsuranceContractsAsync(new BaseCenterDto(null, office.Id) { IsActive = true }));
        // With getFreeContracts the list also holds an entry with Id -1, even though the contract
        // itself is now inactive.
        Assert.Contains(await contracts.GetInsuranceContractsAsync(new BaseCenterDto(null, office.Id), getFreeContracts: true), x => x.Id == -1);
        await Assert.ThrowsAsync<BadRequestException>(() => contracts.ToggleActiveAsync(int.MaxValue));

        using var next = fx.Request(office.Id);
        await next.Get<ISupplementInsuranceContractService>().DeleteInsuranceContractAsync(contract.Id);
        // The contract row is gone from the table after deletion.
        Assert.False(await fx.Context(next).SupplementaryInsuranceContracts.AnyAsync(x => x.Id == contract.Id));
        await Assert.ThrowsAsync<BadRequestException>(() => next.Get<ISupplementInsuranceContractService>().DeleteInsuranceContractAsync(contract.Id));
    }
}
