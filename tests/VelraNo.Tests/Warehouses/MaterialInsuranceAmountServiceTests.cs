/*
 * Covers the material insurance amount (tariff) service. The tests check adding, editing and
 * reading a tariff, including its material price and group and its supplementary insurer. They
 * also check how a price is split between the insurer, the supplementary insurer and the patient,
 * and that a tariff used by a center service cannot be deleted. Each tariff comes from
 * NewAmountAsync, which seeds a Serum material in group Fluids under a new Health insurer.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.MaterialInsuranceAmount;
using VelraNo.Application.Exceptions;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests.Warehouses;

[Collection("Warehouses")]
public class MaterialInsuranceAmountServiceTests(WarehousesFixture fx)
{
    /// <summary>
    /// Seeds a Serum material at the given sale price and its tariff under a new insurer. A new
    /// office is created only when none is passed in, which lets two tariffs share one office.
    /// </summary>
    private async Task<(Office Office, MaterialInsuranceAmount Amount)> NewAmountAsync(decimal salePrice, Office office = null)
    {
        office ??= await fx.SaveAsync(new Office
        {
            Title = "Pharmacy", City = new City { Name = "Sari", State = new State { Name = "Mazandaran", Organization = new Organization { Name = "Health" } } }
        });
        var unit = await fx.SaveAsync(new MaterialUnitType { Title = "Vial", OfficeId = office.Id });
        var amount = await fx.SaveAsync(new MaterialInsuranceAmount
        {
            Material = new Material { Name = "Serum", MaterialUnitTypeId = unit.Id, SalePrice = salePrice, OfficeId = office.Id, MaterialGroup = new MaterialGroup { Title = "Fluids" } },
            Insurance = new Insurance { Name = "Health", CenterCode = "I-3" }, OfficeId = office.Id
        });
        return (office, amount);
    }

    [Fact]
    public async Task A_tariff_is_added_once_per_material_and_insurer_edited_and_read_with_the_material_price()
    {
        var (office, existing) = await NewAmountAsync(300);
        var insurer = await fx.SaveAsync(new Insurance { Name = "Salamat", CenterCode = "I-4" });
        var supplement = await fx.SaveAsync(new VelraNo.Domain.Entities.SupplementaryInsurances.SupplementaryInsurance { Title = "Dana" });
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialInsuranceAmountService>();
        // Builds a 70 percent-of-amount tariff for the seeded material and the given insurer. It
        // is reused to test a duplicate add and an unknown insurer.
        AddMaterialInsuranceAmountDto Tariff(int insuranceId) => new()
        {
            MaterialId = existing.MaterialId, InsuranceId = insuranceId, PaymentMethod = ComputingDoctorServiceAmountType.PercentOfAmount, InsurancePercent = 70
        };

        var added = await service.AddAsync(Tariff(insurer.Id));
        // The update switches the tariff to a fixed amount of 120 and attaches the supplementary
        // insurer. The reads below check both changes.
        await service.UpdateAsync(new UpdateMaterialInsuranceAmountDto { Id = added.Id, MaterialId = existing.MaterialId, InsuranceId = insurer.Id, PaymentMethod = ComputingDoctorServiceAmountType.FixedAmount, InsuranceFixedAmount = 120, SupplementInsuranceId = supplement.Id });

        var read = await service.GetByIdAsync(added.Id);
        // Price is the material's sale price of 300. OfficeId comes from the scope, because Tariff
        // sets none.
        Assert.Equal((office.Id, "Serum", "Salamat", 300m, 120L), (added.OfficeId, read.MaterialName, read.InsuranceName, read.Price, read.InsuranceFixedAmount));
        Assert.Equal(("Fluids", "Dana"), (read.MaterialGroupName, read.SupplementInsuranceName));
        // Searching for "Ser" finds both the seeded tariff and the added one, since both belong to
        // Serum.
        Assert.Equal([existing.Id, added.Id], (await service.GetAsync(new GetMaterialInsuranceAmountDto { Name = "Ser" })).Select(x => x.Id).Order());
        // A second tariff for the same material and insurer is refused. The id insurer.Id + 1000
        // points at no insurer and is refused as well.
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddAsync(Tariff(insurer.Id)));
        await Assert.ThrowsAsync<BadRequestException>(() => service.AddAsync(Tariff(insurer.Id + 1000)));
    }

    [Fact]
    public async Task The_price_splits_between_the_insurer_the_supplementary_insurer_on_the_remainder_and_the_patient()
    {
        var (office, amount) = await NewAmountAsync(250);
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialInsuranceAmountService>();
        // Every split uses 4 units at 250 each, so the price is 1000. Only the payment methods
        // change between the three calls.
        CalculateMaterialInsuranceAmountDto Split(ComputingDoctorServiceAmountType main, ComputingDoctorServiceAmountType? supplement) => new()
        {
            MaterialId = amount.MaterialId, Count = 4, PaymentMethod = main, InsurancePercent = 70, InsurancePaymentCeiling = 500, InsuranceFixedAmount = 1200,
            SupplementInsurancePaymentMethod = supplement, SupplementInsurancePercent = 50, SupplementInsuranceFixedAmount = 400
        };

        // With percent for both: the insurer pays 70% of 1000, which is 700. The supplementary
        // insurer pays 50% of the remaining 300, which is 150, and the patient pays the last 150.
        var percent = await service.CalculatePriceAsync(Split(ComputingDoctorServiceAmountType.PercentOfAmount, ComputingDoctorServiceAmountType.PercentOfAmount));
        Assert.Equal((250m, 1000L, 700L, 150L, 150L), (percent.UnitPrice, percent.Price, percent.InsuranceShareAmount, percent.SupplementInsuranceShareAmount, percent.PatientShareAmount));

        // With a ceiling: 70% of 1000 would be 700, but it is capped at 500. The supplementary
        // insurer pays its fixed 400, and the patient pays 1000 − 500 − 400 = 100.
        var ceiling = await service.CalculatePriceAsync(Split(ComputingDoctorServiceAmountType.PercentWithCeiling, ComputingDoctorServiceAmountType.FixedAmount));
        Assert.Equal((500L, 400L, 100L), (ceiling.InsuranceShareAmount, ceiling.SupplementInsuranceShareAmount, ceiling.PatientShareAmount));

        // The fixed amount of 1200 exceeds the price, so the insurer's share is held to 1000 and
        // nothing is left for the others.
        var fixedOverTotal = await service.CalculatePriceAsync(Split(ComputingDoctorServiceAmountType.FixedAmount, ComputingDoctorServiceAmountType.FixedAmount));
        Assert.Equal((1000L, 0L, 0L), (fixedOverTotal.InsuranceShareAmount, fixedOverTotal.SupplementInsuranceShareAmount, fixedOverTotal.PatientShareAmount));
    }

    [Fact]
    public async Task An_unused_tariff_is_removed_and_one_a_service_uses_is_kept()
    {
        var (office, unused) = await NewAmountAsync(100);
        var (_, used) = await NewAmountAsync(100, office);
        // Only the used tariff is referenced by a center service material, and that reference is
        // what blocks its deletion.
        await fx.SaveAsync(new CenterServiceMaterial { MaterialInsuranceAmountId = used.Id, Count = 1, CenterServiceDetail = new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "Drip" }, OfficeId = office.Id } });
        using var scope = fx.Scope(officeId: office.Id);
        var service = scope.ServiceProvider.GetRequiredService<IMaterialInsuranceAmountService>();

        await service.DeleteAsync(unused.Id);
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(used.Id));

        // After deletion, FindAsync returns null for the removed tariff.
        Assert.Null(await service.FindAsync(unused.Id));
        Assert.NotNull(await service.FindAsync(used.Id));
        // Deleting the same tariff a second time is refused.
        await Assert.ThrowsAsync<BadRequestException>(() => service.DeleteAsync(unused.Id));
    }
}
