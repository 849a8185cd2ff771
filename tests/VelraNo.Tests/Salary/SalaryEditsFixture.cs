using VelraNo.Domain.Entities;
using VelraNo.Domain.Entities.RecentlyAdded;

namespace VelraNo.Tests.Salary;

public sealed class SalaryEditsFixture() : GroupFixture("velrano_salary_edits")
{
    public static User NewUser(string name) =>
        new() { FirstName = name, LastName = "Test", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() };

    /// <summary>
    /// An office of its own, so a test's center holds only the rows it saves.
    /// </summary>
    public Task<Office> NewOfficeAsync() =>
        SaveAsync(new Office { Title = "Salary " + Guid.NewGuid(), City = new City { Name = "Yazd", State = new State { Name = "Yazd", Organization = new Organization { Name = "Health" } } } });
}

[CollectionDefinition("SalaryEdits")]
public class SalaryEditsCollection : ICollectionFixture<SalaryEditsFixture>;
