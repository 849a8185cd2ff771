using VelraNo.Domain.Entities;

namespace VelraNo.Tests.I4;

public sealed class I4Fixture() : GroupFixture("velrano_i4")
{
    public static User NewUser(string name) =>
        new() { FirstName = name, LastName = "Test", NationalCode = Guid.NewGuid().ToString("N")[..10], UniqueId = Guid.NewGuid() };
}

[CollectionDefinition("I4")]
public class I4Collection : ICollectionFixture<I4Fixture>;
