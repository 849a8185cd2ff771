/*
 * Seeds what a reception needs in a new office, through any GroupFixture, and returns the saved
 * entities with their ids. Each entity is saved by its own call. So the office is saved first, and
 * its id, like the contract's, is set as a foreign key on the later rows.
 */
using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.CenterService;
using VelraNo.Domain.Entities.Departments;
using VelraNo.Domain.Entities.RecentlyAdded;
using VelraNo.Shared.AppEnums;

namespace VelraNo.Tests;

/// <summary>
/// An office of its own for a reception test: its center setting, a patient, a department, a
/// service of the given cost under a free contract, and a bank.
/// </summary>
public record ReceptionCenter(Office Office, Patient Patient, Department Department, CenterServiceDetail Service, Bank Bank)
{
    public static async Task<ReceptionCenter> SaveAsync(GroupFixture fixture, long serviceCost = 1000)
    {
        var office = await fixture.SaveAsync(new Office { Title = "Clinic", City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } } });
        // The setting carries an empty AccountingSetting, so every accounting option stays at its
        // default.
        await fixture.SaveAsync(new CenterSetting { OfficeId = office.Id, Accounting = new AccountingSetting() });
        var patient = await fixture.SaveAsync(new Patient { User = new User { FirstName = "Sara", LastName = "Karimi", UniqueId = Guid.NewGuid() } });
        var department = await fixture.SaveAsync(new Department { Title = "General", Type = DepartmentType.General, OfficeId = office.Id });
        // The contract is valid from today for a year. serviceCost, 1000 unless given, is set on
        // the service below under this contract.
        var contract = await fixture.SaveAsync(new InsuranceContract { MainCenterTariff = new CenterTariff { Title = "Free" }, StartDate = DateTime.Today, EndDate = DateTime.Today.AddYears(1), OfficeId = office.Id });
        var service = await fixture.SaveAsync(new CenterServiceDetail { ServiceDetail = new ServiceDetail { Title = "Visit" }, ServiceCost = serviceCost, InsuranceContractId = contract.Id, OfficeId = office.Id });
        var bank = await fixture.SaveAsync(new Bank { Name = "Melli", AccountNumber = "1", Sheba = "IR1", Branch = "b", OfficeId = office.Id });
        return new ReceptionCenter(office, patient, department, service, bank);
    }
}
