/*
 * Checks three jobs end to end. A reception's score is summed from its services' scores. A
 * material sale for a reception is recorded as used materials with their cost shares. A coupon
 * setting issues coupons from a patient's reception scores. Each test saves a fresh office with
 * its accounting setting, patient and department, calls the services in a scope of user 1 in that
 * office, and reads the results back from the database without tracking.
 */
using System.Net;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.CouponSettings;
using VelraNo.Application.DTOs.Requests.Reception;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.ServiceDetailSetting;
using VelraNo.Application.DTOs.Responses.InsuranceContract;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Receptions;

/// <summary>
/// What a reception scores and consumes reaches the reception, and a coupon setting made by its
/// job issues coupons, through the start's container on a database of its own.
/// </summary>
[Collection("ReceptionScores")]
public class ReceptionScoreMaterialsCouponTests(ReceptionScoresFixture fixture)
{
    /// <summary>
    /// Saves a new office with an empty accounting setting, a patient and a general department.
    /// Each test gets its own set, so lookups by office or patient see only that test's rows.
    /// </summary>
    private async Task<(Office Office, Patient Patient, Department Department)> SaveCenterAsync()
    {
        var office = await fixture.SaveAsync(new Office { Title = "Clinic", City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } } });
        await fixture.SaveAsync(new CenterSetting { OfficeId = office.Id, Accounting = new AccountingSetting() });
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Karimi", UniqueId = Guid.NewGuid() } });
        var department = await fixture.SaveAsync(new Department { Title = "General", Type = DepartmentType.General, OfficeId = office.Id });
        return (office, patient, department);
    }

    /// <summary>A request of user 1 in the office, from a known address (the reception log records it).</summary>
    private IServiceScope Scope(Office office)
    {
        var scope = fixture.Scope(1, office.Id);
        // The address is set on the scope's request before any service in the scope runs.
        scope.ServiceProvider.GetRequiredService<IHttpContextAccessor>().HttpContext!.Connection.RemoteIpAddress = IPAddress.Loopback;
        return scope;
    }

    [Fact]
    public async Task A_reception_of_two_scored_services_scores_their_sum()
    {
        // Worked through: the setting scores Visit 300 and Dressing 200, so a reception of one of
        // each scores 300 + 200 = 500.
        var (office, patient, department) = await SaveCenterAsync();
        // Both services are bound to this contract, which runs from today for a year.
        var contract = await fixture.SaveAsync(new InsuranceContract { MainCenterTariff = new CenterTariff { Title = "Free" }, StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1), OfficeId = office.Id });
        var visit = await fixture.SaveAsync(new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "Visit" }, ServiceCost = 1000, InsuranceContractId = contract.Id, OfficeId = office.Id });
        var dressing = await fixture.SaveAsync(new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "Dressing" }, ServiceCost = 500, InsuranceContractId = contract.Id, OfficeId = office.Id });
        using var scope = Scope(office);
        // Scores are set by service detail id, not by center service id.
        await scope.ServiceProvider.GetRequiredService<IServiceDetailSettingService>().UpdateAsync(new UpdateServiceDetailSettingRequest
        {
            Services = [new InsuranceContractServiceResponse { ServiceDetailId = visit.ServiceDetailId, Score = 300 }, new InsuranceContractServiceResponse { ServiceDetailId = dressing.ServiceDetailId, Score = 200 }]
        });

        var id = (await scope.ServiceProvider.GetRequiredService<IReceptionService>().CreateReceptionAsync(new AddReceptionDto
        {
            ReceptionInfo = new ReceptionDto { PatientId = patient.Id, DepartmentId = department.Id },
            DoneServices = [new ReceptionServiceDto { CenterServiceDetailId = visit.Id, Count = 1 }, new ReceptionServiceDto { CenterServiceDetailId = dressing.Id, Count = 1 }]
        })).ReceptionId;

        Assert.Equal(500m, (await fixture.Context(scope).Receptions.AsNoTracking().SingleAsync(x => x.Id == id)).Score);
    }

    [Fact]
    public async Task A_receptions_sale_of_two_materials_keeps_both_lines_and_the_reception_costs_their_total()
    {
        // Worked through: two bandages at 400 cost 800 and three syringes at 150 cost 450, 1250 in
        // all. The bandage's insurer pays 50% of 800 = 400 and the syringe line's supplementary
        // insurer a fixed 100. The patient pays the remaining 1250 - 400 - 100 = 750.
        var (office, patient, department) = await SaveCenterAsync();
        var store = await fixture.SaveAsync(new Warehouse { Title = "Counter", DepartmentId = department.Id });
        var unit = await fixture.SaveAsync(new MaterialUnitType { Title = "Pack", OfficeId = office.Id });
        var insurance = await fixture.SaveAsync(new Insurance { Name = "Free", CenterCode = "S-1" });
        // The bandage's insurer pays half, the syringe's supplementary insurer 100.
        async Task<MaterialInsuranceAmount> MaterialAsync(string name, long price, MaterialInsuranceAmount amount)
        {
            (amount.Material, amount.InsuranceId, amount.OfficeId) = (new Material { Name = name, MaterialUnitTypeId = unit.Id, SalePrice = price, OfficeId = office.Id }, insurance.Id, office.Id);
            // Saving the amount also saves the new material set on it, and its MaterialId is then
            // read for the stock row below.
            await fixture.SaveAsync(amount);
            // Ten of each material are in stock, more than the sale takes.
            await fixture.SaveAsync(new WareHouseMaterials { WarehouseId = store.Id, MaterialId = amount.MaterialId, InventoryCount = 10 });
            return amount;
        }
        var bandage = await MaterialAsync("Bandage", 400, new MaterialInsuranceAmount { PaymentMethod = ComputingDoctorServiceAmountType.PercentOfAmount, InsurancePercent = 50 });
        var syringe = await MaterialAsync("Syringe", 150, new MaterialInsuranceAmount { SupplementInsurancePaymentMethod = ComputingDoctorServiceAmountType.FixedAmount, SupplementInsuranceFixedAmount = 100 });
        // The reception is saved directly with no services, so its material price comes only from
        // the sale.
        var reception = await fixture.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, OfficeId = office.Id, DepartmentId = department.Id });
        using var scope = Scope(office);

        // Payable is passed as 1250, the total of the two lines.
        await scope.ServiceProvider.GetRequiredService<ISaleFactorService>().CreateAsync(new AddSaleFactorDto
        {
            WithoutInsurance = true, WareHouseId = store.Id, PatientId = patient.Id, ReceptionId = reception.Id, SaleDate = DateTime.Now, Payable = 1250,
            SaleFactorDetails = [new() { MaterialInsuranceAmountId = bandage.Id, Count = 2 }, new() { MaterialInsuranceAmountId = syringe.Id, Count = 3 }]
        });

        // Ordering by cost puts the syringe line (450) before the bandage line (800).
        var used = await fixture.Context(scope).UsedMaterials.AsNoTracking().Where(x => x.ReceptionId == reception.Id).OrderBy(x => x.MaterialCost).ToListAsync();
        Assert.Equal([(syringe.Id, 450L), (bandage.Id, 800L)], used.Select(x => (x.MaterialInsuranceAmountId, x.MaterialCost)));
        using var read = Scope(office);
        // The amount is read in a fresh scope, so it comes from what the sale saved.
        var price = (await read.ServiceProvider.GetRequiredService<IReceptionService>().GetReceptionAmountAsync(reception.Id)).MaterialPrice;
        Assert.Equal((1250L, 750L, 400L, 100L), (price.Cost, price.PatientShareAmount, price.InsuranceShareAmount, price.SupplementInsuranceShareAmount));
    }

    [Fact]
    public async Task A_coupon_setting_made_and_edited_by_its_job_issues_its_coupons_to_a_patient_whose_score_is_in_its_range()
    {
        // Worked through: the patient's receptions score 9100 and 400, 9500 together. 9100 lies in
        // both the created range (9000 to 9400) and the edited one (9000 to 9600), while 9500 lies
        // only in the edited one. Two coupons at 10% show that the edit's count of 2 is the one
        // applied.
        var (office, patient, _) = await SaveCenterAsync();
        // The scores are saved on the receptions directly, so no service scoring is involved.
        await fixture.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, OfficeId = office.Id, Score = 9100 });
        await fixture.SaveAsync(new Reception { PatientId = patient.Id, CreatorId = patient.UserId, OfficeId = office.Id, Score = 400 });
        using var scope = Scope(office);
        var settings = scope.ServiceProvider.GetRequiredService<ICouponSettingService>();
        var setting = await settings.CreateAsync(new CreateCouponSettingRequest { Title = "Silver", DiscountPercent = 10, MinScore = 9000, MaxScore = 9400, CouponCount = 1 });
        await settings.UpdateAsync(new UpdateCouponSettingRequest { Id = setting.Id, Title = "Silver", DiscountPercent = 10, MinScore = 9000, MaxScore = 9600, CouponCount = 2 });

        // Coupons are generated for this one patient.
        await scope.ServiceProvider.GetRequiredService<ICouponService>().GenerateCouponFromReceptionScoresAsync(patient.Id);

        var coupons = await fixture.Context(scope).Coupons.AsNoTracking().Where(x => x.PatientId == patient.Id).ToListAsync();
        Assert.Equal(2, coupons.Count);
        Assert.All(coupons, x => Assert.Equal((setting.Id, 10m), (x.CouponSettingId, x.DiscountPercent)));
    }
}
