namespace VelraNo.Tests.Users;

public sealed class I22Fixture() : GroupFixture("velrano_i22");

[CollectionDefinition("I22")]
public class I22Collection : ICollectionFixture<I22Fixture>;
