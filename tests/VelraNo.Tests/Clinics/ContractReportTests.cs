/*
 * Tests contract reports and contract pricing through services resolved from a request scope,
 * using rows each test saves itself. Each test first seeds an office, service details, tariffs and
 * contracts with fx.SaveAsync. It then opens fx.Request for that office and calls
 * IInsuranceContractService or ISupplementInsuranceContractService from it. The report test
 * compares two date windows and a second office, and the pricing test checks worked amounts and
 * the lookup lists. The last test checks that creating a default contract leaves a tariff under
 * the office.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.InsuranceContract;
using VelraNo.Application.DTOs.Responses.SupplementInsurance;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.SupplementaryInsurances;
using VelraNo.Services.Dto.Requests;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// What the contracts' services cost and what was delivered under a contract and a supplementary contract.
/// </summary>
[Collection("Clinics")]
public class ContractReportTests(ClinicsFixture fx)
{
    [Fact]
    public async Task The_delivered_services_of_a_contract_and_of_a_supplementary_contract_are_listed_summed_and_exported_in_their_dates()
    {
        var office = await fx.Office();
        // The title carries a fresh Guid, so the export checks below can find this service by its
        // title alone.
        var detail = await fx.SaveAsync(new ServiceDetail { Title = "MRI " + Guid.NewGuid() });
        var tariff = await fx.SaveAsync(new CenterTariff { Title = "Main", OfficeId = office.Id, EndDate = DateTime.Today.AddYears(1), IsActive = true });
        var contract = await fx.SaveAsync(new InsuranceContract { Title = "Contract", OfficeId = office.Id, MainCenterTariffId = tariff.Id, EndDate = DateTime.Today.AddYears(1) });
        // The supplementary contract uses the same main tariff; the reception below links it
        // through SupplemetInuranceContractId.
        var supplement = await fx.SaveAsync(new SupplementaryInsuranceContract { Title = "Extra", OfficeId = office.Id, MainCenterTariffId = tariff.Id, EndDate = DateTime.Today.AddYears(1),
            SupplementaryInsurance = new SupplementaryInsurance { Title = "Dana" } });
        // One center service row, tied to the main contract, is shared by all three done services,
        // and each summary below is expected to come back as a single row for it.
        var centerService = new CenterServiceDetail { ServiceDetailId = detail.Id, OfficeId = office.Id, InsuranceContractId = contract.Id };
        // Each done service is one unit costing 1000, of which the contract covers 600 and the
        // supplement 300; days moves its CreateDate away from today.
        DoneService Done(int days) => new() { CenterServiceDetail = centerService, Count = 1, ServiceCost = 1000, InsuranceShareAmount = 600, SupplementInsuranceShareAmount = 300, CreateDate = DateTime.Today.AddDays(days) };
        var patient = Seed.NewUser(AppUserType.Patient);
        // All three done services belong to one reception dated now, so only their CreateDate
        // separates them for the date windows below.
        await fx.SaveAsync(new Reception { OfficeId = office.Id, InsuranceContractId = contract.Id, SupplemetInuranceContractId = supplement.Id, Patient = new Patient { User = patient }, Creator = patient,
            Doctor = new Doctor { MedicalSystemCode = "9", User = Seed.NewUser(AppUserType.Doctor), Expertise = new Expertise { Title = "General" } }, ReceptionDate = DateTime.Now, DoneServices = [Done(0), Done(0), Done(-5)] });
        using var scope = fx.Request(office.Id);
        var contracts = scope.Get<IInsuranceContractService>();
        // The window runs from yesterday to today. The two done services created today fall inside
        // it, and the one from five days ago does not.
        var report = new GetInsuranceContractServiceReportParams { InsuranceContractId = contract.Id, From = DateTime.Today.AddDays(-1), UpTo = DateTime.Today };

        var delivered = (await contracts.GetDeliveredServicesAsync(report)).ToList();
        // Two rows at 600 each, one for each done service in the window.
        Assert.Equal([(detail.Title, 600L), (detail.Title, 600L)], delivered.Select(x => (x.ServiceName, x.InsuranceShare)));
        var summary = Assert.Single(await contracts.GetDeliveredServicesSummaryAsync(report));
        // The summary of the window gives 2 services, a cost of 2 × 1000 = 2000 and a contract
        // share of 2 × 600 = 1200.
        Assert.Equal((2, 2000L, 1200L), (summary.Count, summary.TotalServiceCost, summary.TotalInsuranceShareAmount));
        // The Excel exports are only checked for containing the service title among the cells that
        // Seed.Cells gives for them.
        Assert.Contains(detail.Title, Seed.Cells(await contracts.GetDeliveredServicesExportToExcelAsync(report)));
        Assert.Contains(detail.Title, Seed.Cells(await contracts.GetDeliveredServicesSummaryExportToExcelAsync(report)));

        var supplements = scope.Get<ISupplementInsuranceContractService>();
        // A ten-day window also takes in the service from five days ago, so all three count for
        // the supplement.
        var supplementReport = new GetSupplementInsuranceReportParams { SupplementInsuranceContractId = supplement.Id, From = DateTime.Today.AddDays(-10), UpTo = DateTime.Today };
        Assert.Equal([300L, 300L, 300L], (await supplements.GetDeliveredServicesAsync(supplementReport)).Select(x => x.SupplementInsuranceShare));
        var supplementSummary = Assert.Single(await supplements.GetDeliveredServicesSummaryAsync(supplementReport));
        // 3 services cost 3 × 1000 = 3000. Here the summary's TotalInsuranceShareAmount is the
        // supplement's 3 × 300 = 900, not the contract's 600s.
        Assert.Equal((3, 3000L, 900L), (supplementSummary.Count, supplementSummary.TotalServiceCost, supplementSummary.TotalInsuranceShareAmount));
        Assert.Contains(detail.Title, Seed.Cells(await supplements.GetDeliveredServicesExportToExcelAsync(supplementReport)));
        Assert.Contains(detail.Title, Seed.Cells(await supplements.GetDeliveredServicesSummaryExportToExcelAsync(supplementReport)));
        // A window lying wholly after today returns nothing, even for the right contract.
        Assert.Empty(await supplements.GetDeliveredServicesAsync(new GetSupplementInsuranceReportParams { SupplementInsuranceContractId = supplement.Id, From = DateTime.Today.AddDays(1), UpTo = DateTime.Today.AddDays(2) }));
        // This request runs under the office from a second fx.Office() call. The empty results
        // below expect every report to be limited to the calling office as well as to the contract
        // id.
        using var other = fx.Request((await fx.Office()).Id);
        Assert.Empty(await other.Get<IInsuranceContractService>().GetDeliveredServicesAsync(report));
        Assert.Empty(await other.Get<IInsuranceContractService>().GetDeliveredServicesSummaryAsync(report));
        Assert.Empty(await other.Get<ISupplementInsuranceContractService>().GetDeliveredServicesAsync(supplementReport));
        Assert.Empty(await other.Get<ISupplementInsuranceContractService>().GetDeliveredServicesSummaryAsync(supplementReport));
    }

    [Fact]
    public async Task A_contract_prices_its_services_from_the_main_and_difference_tariffs_less_its_discount_and_exports_them()
    {
        var office = await fx.Office();
        var detail = await fx.SaveAsync(new ServiceDetail { Title = "CT " + Guid.NewGuid() });
        // Unpriced gets no row in either tariff.
        var unpriced = await fx.SaveAsync(new ServiceDetail { Title = "Unpriced" });
        var main = await fx.SaveAsync(new CenterTariff { Title = "Main", OfficeId = office.Id, EndDate = DateTime.Today.AddYears(1), IsActive = true, Services = [new() { ServiceDetailId = detail.Id, Price = 1000 }] });
        var diff = await fx.SaveAsync(new CenterTariff { Title = "Diff", OfficeId = office.Id, EndDate = DateTime.Today.AddYears(1), IsActive = true, Services = [new() { ServiceDetailId = detail.Id, Price = 1500 }] });
        // This tariff has no OfficeId, so it is not one of the requesting office's tariffs.
        var foreign = await fx.SaveAsync(new CenterTariff { Title = "Other", EndDate = DateTime.Today.AddYears(1) });
        using var scope = fx.Request(office.Id);
        var contracts = scope.Get<IInsuranceContractService>();
        // Prices two services against the given main tariff, the Diff tariff and a 10% discount:
        // one service is in both tariffs and one is in neither.
        CalculateServicePriceDto Request(int tariffId) => new() { MainCenterTariffId = tariffId, DiffCenterTariffId = diff.Id, DiscountPercent = 10,
            Services = [new(detail.Id, 70, 0, 0, 0), new(unpriced.Id, 70, 0, 0, 0)] };

        // The main price is 1000 and the diff price 1500. The expected amounts are an insurance
        // share of 70% of 1000 = 700, a discount of 10% of 1000 = 100, a difference of 1500 − 1000
        // = 500 and 700 payable.
        var prices = (await contracts.CalculateServicePriceAsync(Request(main.Id))).ToList();
        Assert.Equal((1000L, (long?)1500, 700L, 100L, 700L, (long?)500), (prices[0].ServiceCost, prices[0].DiffPrice, prices[0].InsuranceShare, prices[0].DiscountAmount, prices[0].Payable, prices[0].DiffAmount));
        // A service missing from the tariffs is priced at 0 and still comes back with its title,
        // rather than making the request fail.
        Assert.Equal(("Unpriced", 0L), (prices[1].ServiceName, prices[1].ServiceCost));
        // Naming the tariff with no office as the main one is refused with BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => contracts.CalculateServicePriceAsync(Request(foreign.Id)));

        var contract = await fx.SaveAsync(new InsuranceContract { Title = "Priced", OfficeId = office.Id, MainCenterTariffId = main.Id, EndDate = DateTime.Today.AddYears(1),
            Services = [new() { ServiceDetailId = detail.Id, OfficeId = office.Id, InsurancePercent = 70 }] });
        // The export of a saved contract lists its services by title.
        Assert.Contains(detail.Title, Seed.Cells(await contracts.GetInsuranceContractByIdExportToExcelAsync(contract.Id)));
        // An id that no contract has makes the export throw BadRequestException.
        await Assert.ThrowsAsync<BadRequestException>(() => contracts.GetInsuranceContractByIdExportToExcelAsync(int.MaxValue));

        // The contract types come back in enum order, and each Id is its InsuranceContractType
        // value as an int.
        Assert.Equal(Enum.GetValues<InsuranceContractType>().Select(x => (int)x), contracts.GetContractTypes().Select(x => x.Id));
        var supplements = scope.Get<ISupplementInsuranceContractService>();
        // The two supplement lookups are only checked for having one entry per enum value.
        Assert.Equal(Enum.GetValues<SupplementaryInsuranceContractType>().Length, supplements.GetCalculationTypes().Count());
        Assert.Equal(Enum.GetValues<SupplementInsuranceCalculationOrderType>().Length, supplements.GetCalculationOrderType().Count);
    }

    [Fact]
    public async Task A_new_center_gets_a_copy_of_the_default_tariff()
    {
        var office = await fx.Office();
        // This tariff has no office and is saved before the call. The test only checks that the
        // call leaves some tariff under the office.
        await fx.SaveAsync(new CenterTariff { Title = "Base", EndDate = DateTime.Today.AddYears(1), IsActive = true });
        // Unlike the other scopes in this file, this request also carries a user id.
        using var scope = fx.Request(office.Id, (await fx.User()).Id);

        await scope.Get<IInsuranceContractService>().CreateDefaultContractForCenterAsync(new BaseCenterDto { OfficeId = office.Id });
        // Reads through the scope's own DbContext to see the rows the service saved.
        Assert.True(await fx.Context(scope).CenterTariffs.AnyAsync(x => x.OfficeId == office.Id));
    }
}
