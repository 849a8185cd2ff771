/*
 * Checks that the debt filter on sale factors and on pharmacy factors lists only the factors whose
 * paid amount falls short of the payable. One office is seeded with a warehouse, a unit, an
 * insurer, a material sold at 400 with its insurance amount, ten in stock, a patient and a doctor.
 * A loop then creates one sale factor and one pharmacy factor paid in full, and another pair paid
 * only 100, and records the ids of the short ones. Both services are queried with DebtMoreThan =
 * 1, and the combined ids must equal the recorded ones.
 */
using Microsoft.Extensions.DependencyInjection;
using VelraNo.Application.Contracts.Services;
using VelraNo.Application.DTOs.Requests.Factor;
using VelraNo.Application.DTOs.Requests.Pharmacy;
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.AccountingObjects;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Tests.Salary;

namespace VelraNo.Tests.Warehouses;

[Collection("SalaryEdits")]
public class FactorBalanceTests(SalaryEditsFixture fx)
{
    [Fact]
    public async Task Of_two_sales_and_two_pharmacy_factors_only_the_ones_left_owing_are_listed_as_debts()
    {
        var office = await fx.NewOfficeAsync();
        var store = await fx.SaveAsync(new Warehouse { Title = "Counter", Department = new Department { Title = "Sales", OfficeId = office.Id } });
        var unit = await fx.SaveAsync(new MaterialUnitType { Title = "Pack", OfficeId = office.Id });
        var insurance = await fx.SaveAsync(new Insurance { Name = "Free", CenterCode = "B-1" });
        var amount = await fx.SaveAsync(new MaterialInsuranceAmount
        {
            Material = new Material { Name = "Syrup", MaterialUnitTypeId = unit.Id, SalePrice = 400, OfficeId = office.Id }, InsuranceId = insurance.Id, OfficeId = office.Id
        });
        // Ten in stock covers the four factors of one unit each.
        await fx.SaveAsync(new WareHouseMaterials { WarehouseId = store.Id, MaterialId = amount.MaterialId, InventoryCount = 10 });
        var patient = await fx.SaveAsync(new Patient { User = SalaryEditsFixture.NewUser("Nima") });
        var doctor = await fx.SaveAsync(new Doctor { User = SalaryEditsFixture.NewUser("Dr"), MedicalSystemCode = "1", Expertise = new Expertise { Title = "e" } });

        using var scope = fx.Scope(officeId: office.Id);
        var sales = scope.ServiceProvider.GetRequiredService<ISaleFactorService>();
        var pharmacy = scope.ServiceProvider.GetRequiredService<IPharmacyFactorService>();
        var owing = new List<int>();
        // The first pass pays 400 of 400 and leaves no debt. The second pays 100, which leaves 300
        // owing on each of its two factors.
        foreach (var paid in new[] { 400L, 100L })
        {
            var sale = await sales.CreateAsync(new AddSaleFactorDto
            {
                WithoutInsurance = true, WareHouseId = store.Id, PatientId = patient.Id, SaleDate = DateTime.Now, Payable = 400, Paid = paid,
                SaleFactorDetails = [new() { MaterialInsuranceAmountId = amount.Id, Count = 1 }]
            });
            var drug = await pharmacy.CreateAsync(new CreatePharmacyFactorDto
            {
                WareHouseId = store.Id, PatientId = patient.Id, PharmacyDoctorId = doctor.Id, SaleDate = DateTime.Now, Payable = 400, Paid = paid, Payments = [],
                SaleFactorDetails = [new() { MaterialInsuranceAmountId = amount.Id, Count = 1 }]
            });
            // Only the underpaid pair is recorded, so the expected list holds exactly two ids.
            if (paid < 400)
                owing.AddRange([sale.Id, drug.Id]);
        }

        // The sale list is read whole, while the pharmacy list is paged, with page 1 of size 10.
        // The ids from both lists are joined before comparison.
        var debtors = (await sales.GetAsync(new SearchFactorParams { DebtMoreThan = 1 })).Select(x => x.Id)
            .Concat((await pharmacy.GetAsync(new GetPharmacyFactorsParams { DebtMoreThan = 1, PageNumber = 1, PageSize = 10 })).List.Select(x => x.Id));
        // Both sides are sorted, so the order the services return does not matter.
        Assert.Equal(owing.Order(), debtors.Order());
    }
}
