namespace VelraNo.Tests.Warehouses;

public sealed class I6Fixture() : GroupFixture("velrano_i6");

[CollectionDefinition("I6")]
public class I6Collection : ICollectionFixture<I6Fixture>;
