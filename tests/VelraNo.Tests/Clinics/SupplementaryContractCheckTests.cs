/*
 * Checks the supplementary contract service's lookups for existence and unlimited payment. It uses
 * two contracts saved for one office under an active main tariff. The contracts differ only in
 * UnlimitedPayment, so IsUnlimitedPayment must read that flag per contract. Both contracts exist,
 * while the id -1 matches none.
 */
using VelraNo.Application.Contracts.Services;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.SupplementaryInsurances;

namespace VelraNo.Tests.Clinics;

/// <summary>ISupplementaryInsuranceContractService, which the supplementary contracts' service answers.</summary>
[Collection("Clinics")]
public class SupplementaryContractCheckTests(ClinicsFixture fx)
{
    [Fact]
    public async Task A_supplementary_contract_is_found_and_its_unlimited_payment_read()
    {
        var office = await fx.Office();
        var tariff = await fx.SaveAsync(new CenterTariff { Title = "Main", OfficeId = office.Id, EndDate = DateTime.Today.AddYears(1), IsActive = true });
        // Local helper; each call also creates a new SupplementaryInsurance for its contract.
        SupplementaryInsuranceContract Contract(bool unlimited) => new() { Title = "Extra", OfficeId = office.Id, MainCenterTariffId = tariff.Id, EndDate = DateTime.Today.AddYears(1),
            UnlimitedPayment = unlimited, SupplementaryInsurance = new SupplementaryInsurance { Title = "Dana" } };
        var unlimited = await fx.SaveAsync(Contract(true));
        var limited = await fx.SaveAsync(Contract(false));
        using var scope = fx.Request(office.Id);
        var contracts = scope.Get<ISupplementaryInsuranceContractService>();

        Assert.Equal((true, true, false), (await contracts.IsExist(unlimited.Id), await contracts.IsExist(limited.Id), await contracts.IsExist(-1)));
        Assert.Equal((true, false), (await contracts.IsUnlimitedPayment(unlimited.Id), await contracts.IsUnlimitedPayment(limited.Id)));
    }
}
