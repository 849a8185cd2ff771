/*
 * Tests how a center's service rows are priced and handled, through ICenterServiceDetailService
 * resolved from a per-office request scope of the shared Clinics fixture. NewContract builds the
 * data most tests start from. It makes a fresh office whose organization has a KPrice of 10, a
 * tariff pricing one service detail at 1500, and an active contract paying 70% of a 1000 cost for
 * that detail. The pricing tests trace those figures through the k, contract and tariff
 * calculations. The other tests copy a service to a second office, toggle its settings and hold
 * custom prices and discounts to the office's price setting.
 */
using Microsoft.EntityFrameworkCore;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CenterService;
using VelraNo.Application.DTOs.Requests.DoctorService;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Tests.Clinics;

/// <summary>
/// A center's services: their prices (k, contract and difference tariff), copies, settings and the price rules.
/// </summary>
[Collection("Clinics")]
public class CenterServiceDetailTests(ClinicsFixture fx)
{
    /// <summary>
    /// An office whose organization's k is 10, with a contract that pays 70% of a 1000 service and whose
    /// difference tariff prices it 1500.
    /// </summary>
    private async Task<(Office Office, ServiceDetail Detail, CenterServiceDetail Service)> NewContract(bool diff = false)
    {
        // Guid titles keep each call's office and service detail apart from records made by other
        // tests in the collection.
        var office = await fx.SaveAsync(new Office { Title = "Center " + Guid.NewGuid(),
            City = new City { Name = "Qom", State = new State { Name = "Qom", Organization = new Organization { Name = "Health", KPrice = 10 } } } });
        var detail = await fx.SaveAsync(new ServiceDetail { Title = "Echo " + Guid.NewGuid() });
        // The tariff is active and ends a year from today, so it is in force now. When diff is
        // true, the same tariff also serves as the contract's difference tariff.
        var tariff = await fx.SaveAsync(new CenterTariff { Title = "Diff", OfficeId = office.Id, EndDate = DateTime.Today.AddYears(1), IsActive = true,
            Services = [new() { ServiceDetailId = detail.Id, Price = 1500 }] });
        // StartDate is yesterday, so today falls inside the contract. Its only service row costs
        // 1000, with 70% paid by insurance.
        var contract = await fx.SaveAsync(new InsuranceContract { Title = "Contract", OfficeId = office.Id, MainCenterTariffId = tariff.Id, DiffCenterTariffId = diff ? tariff.Id : null,
            StartDate = DateTime.Today.AddDays(-1), EndDate = DateTime.Today.AddYears(1), IsActive = true,
            Services = [new() { ServiceDetailId = detail.Id, OfficeId = office.Id, ServiceCost = 1000, InsurancePercent = 70 }] });
        // Hands back the contract's one service row, which is the CenterServiceDetail the tests
        // price.
        return (office, detail, contract.Services.Single());
    }

    [Fact]
    public async Task A_service_is_priced_by_k_by_its_contract_and_by_the_difference_tariff()
    {
        var (office, _, service) = await NewContract();
        // The scope is a request for the new office, and the service is resolved from it.
        using var scope = fx.Request(office.Id);
        var centerServices = scope.Get<ICenterServiceDetailService>();

        // The expected 50 fits (TechnicalK 3 + ProfessionalK 2) × KPrice 10. Leaving TechnicalK
        // unset, or naming a clinic that doesn't exist, is refused.
        Assert.Equal(50, await centerServices.GetServicePriceWithKAsync(new GetCenterServicePriceWithKDto { OfficeId = office.Id, TechnicalK = 3, ProfessionalK = 2 }));
        await Assert.ThrowsAsync<BadRequestException>(() => centerServices.GetServicePriceWithKAsync(new GetCenterServicePriceWithKDto { OfficeId = office.Id, ProfessionalK = 2 }));
        await Assert.ThrowsAsync<BadRequestException>(() => centerServices.GetServicePriceWithKAsync(new GetCenterServicePriceWithKDto { ClinicId = int.MaxValue, TechnicalK = 1, ProfessionalK = 1 }));

        // A contract row gives its own ServiceCost, and a row with UseK goes through the same k
        // sum as above. A NewServiceCost whose start date is today takes the place of the old 600.
        Assert.Equal(1000, await centerServices.GetCenterServiceCostAsync(service));
        Assert.Equal(50, await centerServices.GetCenterServiceCostAsync(new CenterServiceDetail { OfficeId = office.Id, UseK = true, TechnicalK = 3, ProfessionalK = 2 }));
        Assert.Equal(700, await centerServices.GetCenterServiceCostAsync(new CenterServiceDetail { ServiceCost = 600, NewServiceCost = 700, NewServiceCostStartDate = DateTime.Today }));

        // For Count 2 the main price is 2 × 1000 = 2000. Insurance pays 70% of that, 1400, and the
        // patient pays the remaining 600.
        var amount = await centerServices.CalculateServiceAmountAsync(new CalculateDoctorServiceAmountDto { CenterServiceDetailId = service.Id, Count = 2 });
        Assert.Equal((2000L, 1400L, 600L), (amount.MainPrice, amount.InsuranceShareAmount, amount.PatientShareAmount));
        await Assert.ThrowsAsync<BadRequestException>(() => centerServices.CalculateServiceAmountAsync(new CalculateDoctorServiceAmountDto { CenterServiceDetailId = int.MaxValue, Count = 1 }));
        // A discount of 1001 exceeds the single unit's 1000 price, and a bare row with no contract
        // behind it can't be priced, so both are refused.
        await Assert.ThrowsAsync<BadRequestException>(() => centerServices.GetCenterServiceCostUseTariffAsync(new GetCenterServiceCostUserTariffDto { CenterServiceDetail = service, Count = 1, Discount = 1001 }));
        await Assert.ThrowsAsync<BadRequestException>(() => centerServices.GetCenterServiceCostUseTariffAsync(new GetCenterServiceCostUserTariffDto { CenterServiceDetail = new CenterServiceDetail(), Count = 1 }));

        // With the difference tariff set, two units cost 2 × 1500 = 3000 by the tariff against
        // 2000 by contract. The 1000 gap is DiffAmount and is added to the patient's 600, giving
        // 1600, while insurance keeps 1400.
        var (diffOffice, _, diffService) = await NewContract(diff: true);
        using var diffScope = fx.Request(diffOffice.Id);
        var price = await diffScope.Get<ICenterServiceDetailService>().GetCenterServiceCostUseTariffAsync(new GetCenterServiceCostUserTariffDto { CenterServiceDetail = diffService, Count = 2 });
        Assert.Equal((2000L, 3000L, 1400L, 1600L, (long?)1000), (price.MainPrice, price.DiffTariffPrice, price.InsuranceShare, price.PatientShare, price.DiffAmount));
    }

    [Fact]
    public async Task A_contract_price_in_hand_takes_its_ceiling_and_the_difference_tariff()
    {
        // No office is needed here, because the synchronous overload prices a contract object
        // already in memory.
        using var scope = fx.Request(null);
        var centerServices = scope.Get<ICenterServiceDetailService>();
        var contract = new InsuranceContract { Services = [new() { ServiceCost = 1000, InsurancePercent = 70, InsurancePaymentCeiling = 500 }] };

        // 70% of 1000 is 700, but InsurancePaymentCeiling caps insurance at 500, so the patient
        // pays the other 500.
        var price = centerServices.GetCenterServiceCostUseTariff(contract, null);
        Assert.Equal((500L, 500L), (price.InsuranceShare, price.PatientShare));
        // A tariff price of 1200 adds a DiffAmount of 1200 − 1000 = 200 to the patient's 500,
        // giving 700, while the capped insurance share stays 500.
        price = centerServices.GetCenterServiceCostUseTariff(contract, new CenterTariffService { Price = 1200 });
        Assert.Equal((500L, 700L, (long?)200), (price.InsuranceShare, price.PatientShare, price.DiffAmount));
        // A contract with no service rows gives nothing to price and is refused.
        Assert.Throws<BadRequestException>(() => centerServices.GetCenterServiceCostUseTariff(new InsuranceContract { Services = [] }, null));
    }

    [Fact]
    public async Task A_center_service_is_copied_to_another_center_once_and_its_settings_are_kept()
    {
        // target is a second, unrelated office that receives the copy.
        var (office, detail, service) = await NewContract();
        var target = await fx.Office();
        using var scope = fx.Request(office.Id);
        var centerServices = scope.Get<ICenterServiceDetailService>();
        var context = fx.Context(scope);

        // A copy needs at least one target office and at least one service id. After the first
        // copy the target holds the row with its 1000 cost. Repeating the same copy is refused, so
        // a service reaches each office once.
        await Assert.ThrowsAsync<BadRequestException>(() => centerServices.CopyCenterServiceAsync(new CopyCenterServiceDto { CenterServiceIds = [service.Id] }));
        await Assert.ThrowsAsync<BadRequestException>(() => centerServices.CopyCenterServiceAsync(new CopyCenterServiceDto { Offices = [target.Id], CenterServiceIds = [] }));
        await centerServices.CopyCenterServiceAsync(new CopyCenterServiceDto { Offices = [target.Id], CenterServiceIds = [service.Id] });
        Assert.Equal(1000, (await context.CenterServiceDetails.SingleAsync(x => x.OfficeId == target.Id)).ServiceCost);
        await Assert.ThrowsAsync<BadRequestException>(() => centerServices.CopyCenterServiceAsync(new CopyCenterServiceDto { Offices = [target.Id], CenterServiceIds = [service.Id] }));

        // Each toggle flips its flag, so one call from the starting false turns HasQuestionnaire
        // and ChangeablePrice on.
        await centerServices.UpdateDeliveryDurationAsync(new UpdateDeliveryTimeDto { Id = service.Id, DeliveryDurationInMinutes = 90 });
        await centerServices.ToggleHasQuestionnaireAsync(service.Id);
        await centerServices.ToggleChangeablePrice(service.Id);
        var read = await centerServices.GetWithServiceDetails(service.Id);
        Assert.Equal((90, true, true, detail.Title), (read.DeliveryDurationInMinutes, read.HasQuestionnaire, read.ChangeablePrice, read.ServiceDetail.Title));
        // The copy made earlier keeps its own flags. AsNoTracking reads the stored row rather than
        // an entity the context already holds.
        Assert.False((await context.CenterServiceDetails.AsNoTracking().SingleAsync(x => x.OfficeId == target.Id)).HasQuestionnaire);
        using (var next = fx.Request(office.Id))
        {
            // A second toggle, from another request, turns ChangeablePrice back off, and the first
            // scope's read sees the change.
            await next.Get<ICenterServiceDetailService>().ToggleChangeablePrice(service.Id);
            Assert.False((await centerServices.GetWithServiceDetails(service.Id)).ChangeablePrice);
        }
        // An id that matches no row is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => centerServices.UpdateDeliveryDurationAsync(new UpdateDeliveryTimeDto { Id = int.MaxValue }));

        // The Excel export, filtered by title, holds the service detail's title among its cells.
        Assert.Contains(detail.Title, Seed.Cells(await centerServices.GetServicesExportToExcelAsync(new GetCenterServiceParamteres { Title = detail.Title })));
    }

    [Fact]
    public async Task A_custom_price_and_a_discount_are_held_to_the_price_setting()
    {
        var (office, detail, service) = await NewContract();
        using var scope = fx.Request(office.Id);
        var centerServices = scope.Get<ICenterServiceDetailService>();

        // Without ChangeablePrice, a price of 1100 above the 1000 cost is refused, as is an
        // unknown id. ignoreCustomServiceCostValidation lets the same 1100 through.
        await Assert.ThrowsAsync<BadRequestException>(() => centerServices.ValidatePriceInUsageAsync(service.Id, 1100, 0));
        await Assert.ThrowsAsync<BadRequestException>(() => centerServices.ValidatePriceInUsageAsync(int.MaxValue, 1100, 0));
        await centerServices.ValidatePriceInUsageAsync(service.Id, 1100, 0, ignoreCustomServiceCostValidation: true);

        // The second update overwrites the first. That leaves one setting row for the office,
        // holding IncreasableAmount 100 and MaxDiscountAmount 20.
        await centerServices.UpdatePriceSettingAsync(new UpdateCenterServicePriceSettingDto { ServiceDetailId = detail.Id, IncreasableAmount = 50 });
        await centerServices.UpdatePriceSettingAsync(new UpdateCenterServicePriceSettingDto { ServiceDetailId = detail.Id, IncreasableAmount = 100, MaxDiscountAmount = 20 });
        Assert.Equal((100L, 20L), (await fx.Context(scope).ServiceDetailPriceSettings.Where(x => x.OfficeId == office.Id).Select(x => new { x.IncreasableAmount, x.MaxDiscountAmount })
            .SingleAsync() is var s ? (s.IncreasableAmount.Value, s.MaxDiscountAmount.Value) : default));
        // With ChangeablePrice on, 1000 + 100 = 1100 and a discount of 20 sit exactly at the
        // limits and pass. 1101, or a discount of 21, goes one past and raises a WarningException
        // rather than a BadRequestException.
        var changeable = new CenterServiceDetail { ServiceDetailId = detail.Id, ServiceDetail = detail, ServiceCost = 1000, ChangeablePrice = true };
        await centerServices.ValidatePriceInUsageAsync(changeable, 1100, 20);
        await Assert.ThrowsAsync<WarningException>(() => centerServices.ValidatePriceInUsageAsync(changeable, 1101, 0));
        await Assert.ThrowsAsync<WarningException>(() => centerServices.ValidatePriceInUsageAsync(changeable, null, 21));
    }
}
